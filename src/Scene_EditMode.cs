/*
 * Runs the stage-select menu screen. OnEnable resets the page, asks the server for status into
 * CallbackServer and refreshes the point display. Button handlers pass through IsButtonActive, and
 * each stage search records a mode in StageEditDataManager before asking NiftyNetwork for a stage.
 * CallbackGetStage reads that mode back to choose the transition. The challenge path checks server
 * state, then spends a heart, a video ad or points, fetches a stage and holds the scene change for
 * a minimum connecting time. Dialog buttons call back into this object by method-name strings, so
 * those names must stay in step with the methods.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Scene_EditMode : MonoBehaviour
{

	/// <summary>
	/// Which page is visible. It is always written together with SetActive on both pages, so one of
	/// the two pages is active. Update reads it to decide what Escape does.
	/// </summary>
	bool mShowSearchPage = false;

	[SerializeField][Header("メインページ")]
	GameObject mMainPage;

	[SerializeField][Header("検索ページ")]
	GameObject mSearchPage;

	[SerializeField][Header("ステージID")]
	TextMesh mStageID;

	[SerializeField][Header("ステージ名(インプット)")]
	Text mStageIDInput;

	[SerializeField][Header("ステージ名(インプット)")]
	InputField mInputField;

	[SerializeField][Header("ハートリスト")]
	HeartListManager mHeartListManager;

	[SerializeField][Header("所持ポイント")]
	NumberSpriteManager mHavePoint;

	[SerializeField][Header("バトル吹き出し")]
	tk2dSprite mBattleBallon;

	#region MsgString

	/// <summary>
	/// PlayerPrefs key. A value of 0 means no challenge stage has been fetched today, which shows
	/// the battle balloon. CallbackGetStage sets it to 1, and OnEnable resets it to 0 when the
	/// saved day differs.
	/// </summary>
	readonly string PREF_SAVE_SELECT_CHALLENGE = "PREF_SAVE_SELECT_CHALLENGE";

	#endregion

	#region ChallengeModeFlag
	/// <summary>
	/// Set once a challenge is paid for with a heart or points. While it is set, IsButtonActive
	/// refuses every tap. Only a failed fetch in CallbackGetStage clears it on this screen.
	/// </summary>
	bool mMoveChallengeStage = false;
	/// <summary>
	/// Records which button started the challenge flow: ClickChallenge clears it and
	/// ClickChallengeMark sets it. When it is set, MoveChallenge goes to the ranking at no cost.
	/// </summary>
	bool mMoveChallengeRank = false;
	#endregion

	#region Play

	/// <summary>
	/// Minimum seconds from the start of the challenge fetch to the scene change. For example, with
	/// a start at 10.0 and a reply at 11.2, _NextChallenge keeps yielding until realtime passes
	/// 13.0.
	/// </summary>
	float MIN_CONNECTING_TIME = 3.0f;
	float mConnectStartTime = 0;

	#endregion

	bool mSelectChallengeMode = false;

	/// <summary>
	/// Start runs once per object while OnEnable runs on each activation. The first ever visit
	/// opens the help, marks edit mode as opened and unlocks stage indices 0 to
	/// EDIT_STAGE_LOCK_NO-1. Later visits show a load interstitial instead.
	/// </summary>
	void Start()
	{
		Debug.Log(System.DateTime.Now.Day);

		if(StageEditDataManager.IsOpenEditMode() == false)
		{
			Scene_EditHelp.Instance.OpenHelp(Scene_EditHelp.HELP_TYPE.EDIT_SELECT_ONLY);

			StageEditDataManager.OpenEditMode(true);

			for(int i=0;i<StageEditDataManager.EDIT_STAGE_LOCK_NO;i++){
				StageEditDataManager.UnlockEditStage(i,true);
			}
		}
		else
		{
			AdManager.Instance.ShowInterstitial(AdManager.MOVIE_AD_TYPE.LOAD);
		}

		mMoveChallengeStage = false;
	}

	void OnEnable()
	{
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);

		// The menu BGM restarts only when this screen is entered from the challenge scene.
		if(SceneManager.Instance.CheckPrevScene(SceneManager.SCENE_TYPE.CHALLENGE))
		{
			Debug.Log("BGM");
			//BGM
			AudioManager.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM);
			AudioManager.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU,true);
		}

		mSearchPage.SetActive(mShowSearchPage = false);
		mMainPage.SetActive(!mShowSearchPage);

		//InputField 設定
		mInputField.text = mStageIDInput.text = mStageID.text = string.Empty;

		//通信スタート
		StartCallServer();

		//所持ポイント
		mHavePoint.SetNumber(GameSaveData.GetGamePoint().ToString(),-1);

		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);

		//日付変わっていたら
		if(GameSaveData.GetDay() != System.DateTime.Now.Day)
		{
			GameSaveData.SetDay(System.DateTime.Now.Day);
			PlayerPrefs.SetInt(PREF_SAVE_SELECT_CHALLENGE,0);
			PlayerPrefs.Save();
			Debug.Log("フラグ初期化");
		}

		if(PlayerPrefs.GetInt(PREF_SAVE_SELECT_CHALLENGE,0) == 0)
		{
			mBattleBallon.gameObject.SetActive(true);
			Debug.Log("フラグ立っていない");
		}	
		else
		{
			mBattleBallon.gameObject.SetActive(false);
		}	
	}

	void StartCallServer()
	{
		// The reply arrives in CallbackServer. The retry dialog there also calls this method by
		// name.
		NiftyNetwork.Instance.CallServer(true, CallbackServer);
	}

	void ClickEditSelect()
	{
		if(!IsButtonActive()) return;

		SceneManager.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_SELECT, LoadingManager.FADE_TYPE.OUT, false);
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	void ClickRandom()
	{
		if(!IsButtonActive()) return;

		FindRandomStage();
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	void ClickSearch()
	{
		// Opens only the search page. The actual query is sent from ClickSearchStart.
		if(!IsButtonActive()) return; 

		mSearchPage.SetActive(mShowSearchPage = true);
		mMainPage.SetActive(!mShowSearchPage);
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	void ClickSearchStart()
	{
		if(!IsButtonActive()) return;

		//何も入力していなかったら
		if(mStageID.text == string.Empty)
		{
			// An empty ID opens a prompt instead of a query. The button sound plays in both
			// branches.
			Tk2dDialogManager.Instance.OpenDialog(
				TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.PLEASE_ENTER_CHARACTER),null,string.Empty);
		}
		else
		{
			ChooseStage();
		}

		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	void ClickRecommended()
	{
		if(!IsButtonActive()) return;

		FindRecommendStage();
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	void ClickEasy()
	{
		if(!IsButtonActive()) return;

		FindEasyStage();
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	void ClickHard()
	{
		if(!IsButtonActive()) return;

		FindHardStage();
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	void ClickChallenge()
	{
		if(!IsButtonActive()) return;

		// The sound plays before the availability check, so it is heard even when
		// IsActiveChallenge refuses with a dialog.
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		mMoveChallengeRank = false;

		// When the server state is the notice state, IsActiveChallenge opens a dialog whose button
		// calls MoveChallengeStage, which resumes the flow from there.
		if(!IsActiveChallenge()) return;

		//ヘルプの表示
		MoveChallenge();
	}

	void MoveChallengeStage()
	{
		StartCoroutine(_MoveChallenge());
	}

	IEnumerator _MoveChallenge()
	{
		// Polls once per frame until no dialog is open, so MoveChallenge never opens its own
		// dialog or help while the notice is still open.
		while(Tk2dDialogManager.Instance.IsOpenDialog())
		{
			yield return null;
		}

		MoveChallenge();
	}


	/// <summary>
	/// The checks run in order: ranking, first-time help, heart, then the video-ad or point offer.
	/// The first-time branch only shows help and marks challenge mode opened without any cost, so a
	/// second tap is needed to play.
	/// </summary>
	void MoveChallenge()
	{
		if(mMoveChallengeRank)
		{
			SceneManager.Instance.NextScene(SceneManager.SCENE_TYPE.RANKING, LoadingManager.FADE_TYPE.OUT, false);
			return;
		}

		if(StageEditDataManager.IsOpenChallengeMode() == false)
		{
			Scene_EditHelp.Instance.OpenHelp(Scene_EditHelp.HELP_TYPE.CHALLENGE_ONLY);

			StageEditDataManager.OpenChallengeMode(true);
			return;
		}

		//ハートが入っていたら
		if(StageEditDataManager.GetHeartNum() >= 1)
		{
			//ハートを減らして表示
			mHeartListManager.ReduceHeart(1,true);

			//チャレンジをする
			mMoveChallengeStage = true;
			StartCoroutine(_ChallengeStage());
			return;
		}

		// The video-ad offer needs both checks to pass. Its No button leads to the point offer
		// through VideoAdAddHeartNo, so declining the ad still gives a way to pay.
		if(StageEditDataManager.IsHsVideoAdConfi() && AdManager.Instance.IsCanPlayVideoAd(true))
		{
			//ハートMAXにする->ゲームポイント決済
			Tk2dDialogManager.Instance.OpenDialog(
				TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.HEART_SHORTAGE_VIDEO_AD),
				new GameObject[]{gameObject,gameObject},
				new string[]{"VideoAdAddHeartYes","VideoAdAddHeartNo"},
				new string[]{"yes","no"},
				-1f, 0f, 650f, 450f
			);
		}
		else
		{
			//ハート不足
			Tk2dDialogManager.Instance.OpenDialog(
				TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.HEART_SHORTAGE_POINT),
				new GameObject[]{gameObject,null},
				new string[]{"PlayPointReduse",string.Empty},
				new string[]{"yes","no"},
				-1f, 0f, 650f, 450f
			);
		}
	}

	void VideoAdAddHeartYes()
	{
		AdManager.Instance.PlayVideoAd(VideoAdAddHeartCallBack, true);
	}

	/// <summary>
	/// Runs after the ad finishes. The saved heart count is set to CHALLENGE_HEART_MAX here, but
	/// the on-screen list updates only when the dialog's button calls FullRecoveryHeart.
	/// </summary>
	void VideoAdAddHeartCallBack()
	{
		GameSaveData.ReduceGamePoint(100);
		StageEditDataManager.SetHeartNum(StageEditDataManager.CHALLENGE_HEART_MAX);

		Tk2dDialogManager.Instance.OpenDialog(
			TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.FULL_RECOVERY_HEART),
			gameObject,"FullRecoveryHeart",
			-1f, 0f, !Define.IsEnglishLanguage() ? 625f : 600f, -1f);
	}

	void FullRecoveryHeart()
	{
		mHeartListManager.AddHeart(StageEditDataManager.CHALLENGE_HEART_MAX,true);
	}

	void VideoAdAddHeartNo()
	{
		StartCoroutine(_VideoAdAddHeartNo());
	}

	IEnumerator _VideoAdAddHeartNo()
	{
		// Waits for the ad dialog to close before opening the point offer. It then counts the
		// declined ad through AddHsVideoAdConfiCnt.
		while(Tk2dDialogManager.Instance.IsOpenDialog())
		{
			yield return null;
		}

		//ハート -> ポイント消費
		Tk2dDialogManager.Instance.OpenDialog(
			TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.HEART_SHORTAGE_POINT),
			new GameObject[]{gameObject,null},
			new string[]{"PlayPointReduse",string.Empty},
			new string[]{"yes","no"},
			-1f, 0f, 650f, 450f
		);

		StageEditDataManager.AddHsVideoAdConfiCnt();
	}

	void PlayPointReduse()
	{
		StartCoroutine(_PlayPointReduse());
	}

	/// <summary>
	/// Checks the balance before deducting, so points never go below zero. The
	/// on-screen number is refreshed right after the deduction.
	/// </summary>
	IEnumerator _PlayPointReduse()
	{
		while(Tk2dDialogManager.Instance.IsOpenDialog())
		{
			yield return null;
		}

		//所持ポイントが足りていたら
		if(GameSaveData.GetGamePoint() >= StageEditDataManager.RETRY_NEED_POINT)
		{
			//ポイント決済
			GameSaveData.ReduceGamePoint(StageEditDataManager.RETRY_NEED_POINT);
			mHavePoint.SetNumber(GameSaveData.GetGamePoint().ToString(),-1);

			//チャレンジする
			mMoveChallengeStage = true;
			StartCoroutine(_ChallengeStage());
		}
		else
		{
			//ポイントがたりない
			Tk2dDialogManager.Instance.OpenDialog(
				TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.POINT_SHORTAGE),null,string.Empty,
				-1f, 0f, !Define.IsEnglishLanguage() ? 600f : 625f, -1f);
		}
	}

	void ClickChallengeMark()
	{
		if(!IsButtonActive()) return;

		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		// Same gate as ClickChallenge, but MoveChallenge then goes to the ranking.
		mMoveChallengeRank = true;

		if(!IsActiveChallenge()) return;

		//ヘルプの表示
		MoveChallenge();
	}

	void ClickBallSelect()
	{
		if(!IsButtonActive()) return;

		SceneManager.Instance.NextScene(SceneManager.SCENE_TYPE.BALLRELEASE, LoadingManager.FADE_TYPE.OUT, false);
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}



	void ClickNew()
	{
		if(!IsButtonActive()) return;
		FindNewStage();
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	void ClickMyList()
	{
		if(!IsButtonActive()) return;
		FindMyListtage();
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	void ClickOk()
	{
		if(!IsButtonActive()) return;

		StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.SEARCH);
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	void ClickReturn()
	{
		if(!IsButtonActive()) return;

		mSearchPage.SetActive(mShowSearchPage = false);
		mMainPage.SetActive(!mShowSearchPage);
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	void ClickTitle()
	{
		if(!IsButtonActive()) return;
		SceneManager.Instance.NextScene(SceneManager.SCENE_TYPE.TITLE, LoadingManager.FADE_TYPE.OUT, false);
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	void Update()
	{
		//バックキー
		if(Input.GetKeyDown(KeyCode.Escape) && IsButtonActive())
		{
			// Escape acts only when taps are allowed. On the search page it goes back to the main
			// page; otherwise it goes to the title unless the help is showing.
			if(mShowSearchPage)
			{
				ClickReturn();
			}
			else
			{
				if(Scene_EditHelp.Instance.IsShow() == false)
				{
					ClickTitle();
				}
			}
		}


		// Copies the typed text into mStageID every frame. The caret is reset only when the text
		// changed.
		if(mStageID.text != mStageIDInput.text){

			//IE固有挙動の回避
			mInputField.caretPosition = 0;
		}
		mStageID.text = mStageIDInput.text;
	}

	#region FindStage

	/// <summary>
	/// Every Find method follows the same order: set the mode, hide the banner, then send the
	/// request. The mode has to be set first, because CallbackGetStage reads it to pick the
	/// transition.
	/// </summary>
	public void FindRandomStage()
	{
		Debug.Log("ランダムでステージを探しています...");

		StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.RANDOM);
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);

		NiftyNetwork.Instance.CallFindStage(NiftyNetwork.FIND_MODE.RANDOM, false, CallbackGetStage);
	}

	public void FindRecommendStage()
	{
		Debug.Log("おすすめのステージを探しています...");

		StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.RECOMMENDED);
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);

		NiftyNetwork.Instance.CallFindStage(NiftyNetwork.FIND_MODE.RECOMMEND, false, CallbackGetStage);
	}

	public void FindEasyStage()
	{
		Debug.Log("かんたんのステージを探しています...");

		StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.EASY);
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);

		NiftyNetwork.Instance.CallFindStage(NiftyNetwork.FIND_MODE.EASY, false, CallbackGetStage);
	}

	public void FindHardStage()
	{
		Debug.Log("難しいのステージを探しています...");

		StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.HARD);
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);

		//Niftyクラウドサーバーからハードのデータを探してくる
		NiftyNetwork.Instance.CallFindStage(NiftyNetwork.FIND_MODE.HARD, false, CallbackGetStage);
	}

	public void FindNewStage()
	{
		Debug.Log("新作のステージを探しています...");

		StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.NEW);
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);

		NiftyNetwork.Instance.CallFindStage(NiftyNetwork.FIND_MODE.NEW, false, CallbackGetStage);
	}

	public void FindMyListtage()
	{
		//マイリストが空だったら
		if(NiftyNetwork.Instance.GetRecommendNum() <= 0)
		{
			Tk2dDialogManager.Instance.OpenDialog(
				TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.NO_MYLIST),null,string.Empty,
				-1f, 0f, !Define.IsEnglishLanguage() ? 600f : -1f, -1f);
			return;
		}

		Debug.Log("マイリストのステージを探しています...");

		StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.MYLIST);
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);

		NiftyNetwork.Instance.CallFindStage(NiftyNetwork.FIND_MODE.FAVORITE, false, CallbackGetStage);
	}

	public void ChooseStage()
	{
		Debug.Log("指定してステージを探しています...");

		StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.SEARCH);
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);

		NiftyNetwork.Instance.CallChooseStage(mStageID.text, false, CallbackGetStage);
	}

	IEnumerator _ChallengeStage()
	{
		//演出のための wait
		yield return new WaitForSeconds(1.0f);

		Debug.Log("チャレンジのステージを探しています...");

		StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.CHALLENGE);
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);

		// The start time is stamped after the one-second wait, so that wait is not counted toward
		// MIN_CONNECTING_TIME.
		mConnectStartTime = Time.realtimeSinceStartup;

		NiftyNetwork.Instance.CallChallengeStage(false, CallbackGetStage);
	}

	/// <summary>
	/// Shared reply handler for every stage request. On failure it shows the banner again and opens
	/// one dialog, with mismatch checked before unsupport and a timeout message for anything else.
	/// On success it stores the stage, resets the play count and the retry counter, then branches
	/// on the saved mode.
	/// </summary>
	public void CallbackGetStage(NiftyNetwork.StageData value)
	{
		//結果
		if (value.success)
		{
			Debug.Log("ステージが見つかりました");
		}
		else
		{
			Debug.Log("通信に失敗しました");

			// Cleared only on failure, so IsButtonActive lets the buttons respond again; a found
			// challenge keeps them locked through the wait before the scene change.
			mMoveChallengeStage = false;

			AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);

			//フラグに応じて違うメッセージを出す
			if(value.mismatch)
			{
				Tk2dDialogManager.Instance.OpenDialog(
					TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.ID_DIFFERENT));
			}
			else if(value.unsupport)
			{
				Tk2dDialogManager.Instance.OpenDialog(
					TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.NOT_CORRESPOND_STAGE),null,string.Empty,
					-1f, 0f, !Define.IsEnglishLanguage() ? -1f : 600f, -1f);
			}
			else
			{
				Tk2dDialogManager.Instance.OpenDialog(
					TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT));
			}

			return;
		}

		//取得されたデータを保存しておく
		StageEditDataManager.SetEditStageData(value.stageData, value.stageName, value.stageId, 
			NiftyNetwork.CheckClearRate(value.playNum,value.clearNum).ToString("F2"),value.bestTime);

		StageEditDataManager.ResetEditStagePlayNum();

		//タイムアタックのリトライ確認をリセットしておく
		Scene_Challenge.gsChallengeRetry = 0;

		// A challenge fetch sets the daily flag, which hides the balloon on the next OnEnable, and
		// waits in _NextChallenge. Every other mode changes scene at once with an OUT fade.
		if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.CHALLENGE)
		{
			PlayerPrefs.SetInt(PREF_SAVE_SELECT_CHALLENGE,1);
			PlayerPrefs.Save();
			Debug.Log("フラグ設立");
			StartCoroutine(_NextChallenge());
		}
		else
		{
			SceneManager.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE, LoadingManager.FADE_TYPE.OUT, false);
		}
	}

	IEnumerator _NextChallenge()
	{
		//演出
		do
		{
			yield return null;
		}
		while(Time.realtimeSinceStartup - mConnectStartTime <= MIN_CONNECTING_TIME);

		//要求数をリセットして
		SceneManager.Instance.DestroyScene(SceneManager.SCENE_TYPE.MAX);

		//遷移
		SceneManager.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE,LoadingManager.FADE_TYPE.IN,false);
	}

	#endregion

	void ClickHelp()
	{
		if(!IsButtonActive())return;

		Scene_EditHelp.Instance.OpenHelp(Scene_EditHelp.HELP_TYPE.ALL);
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	/// <summary>
	/// On failure it offers a retry (StartCallServer) or a cancel (CancelConnect), and the method
	/// ends there. On success it logs the returned fields, then pays the reward once the ranking
	/// check passes.
	/// </summary>
	public void CallbackServer(NiftyNetwork.ReturnServer value)
	{
		//結果
		if (value.success)
		{
			Debug.Log("サーバーデータを受信しました");
		}
		else
		{
			Debug.Log("通信に失敗しました");

			Tk2dDialogManager.Instance.OpenDialog(
				TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT_RETRY),
				new GameObject[]{gameObject,gameObject},
				new string[]{"StartCallServer","CancelConnect"},
				new string[]{"yes","no"}
			);

			return;
		}

		//取得されたデータを保存しておく
		Debug.Log("android:"+value.android + "iOS:"+value.ios + "message:" + value.message + "state:" + value.state+
			"maxRanking:"+value.maxRanking + "yesterdayRankNum:"+value.yesterdayRankNum);

		// The reward needs a rank from 1 to RANKING_BOADER inclusive. A rank of 0 or anything
		// above the border gives nothing.
		if(0 < value.yesterdayRankNum && value.yesterdayRankNum <= StageEditDataManager.RANKING_BOADER)
		{
			GameSaveData.AddGamePoint(StageEditDataManager.RANKING_REWARD_POINT);
			mHavePoint.SetNumber(GameSaveData.GetGamePoint().ToString(),-1);
			NiftyNetwork.Instance.SetRewardFlg();

			Tk2dDialogManager.Instance.OpenDialog(
				TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.RANKIN_REWARD),null,string.Empty,
				-1f, 0f, !Define.IsEnglishLanguage() ? 650f : -1f, -1f);
		}
	}

	/// <summary>
	/// Reads the returnServer data that CallServer filled in. The version check comes first and
	/// ends with an update prompt. State 0 proceeds, state 1 shows the server message with a button
	/// that continues the flow, and state 2 shows the message only. Any other state value falls
	/// through to true.
	/// </summary>
	bool IsActiveChallenge()
	{
		//自分のバージョンが古かったら
		//最低限j動作しないとだめだったらアプリアップデートを促す
		if(Define.APP_VERSION_NO_ANDROID < NiftyNetwork.Instance.returnServer.android)
		{
			RequestAppUpdate();
			return false;
		}

		switch(NiftyNetwork.Instance.returnServer.state)
		{
			//チャレンジモード可動中
		case 0:
			break;
			//案内中
		case 1:
			Tk2dDialogManager.Instance.OpenDialog(
				NiftyNetwork.Instance.returnServer.message,
				gameObject,"MoveChallengeStage",
				-1f, 0f, 600f, 500f);
			return false;
			//メンテナンス中
		case 2:
			Tk2dDialogManager.Instance.OpenDialog(
				NiftyNetwork.Instance.returnServer.message,null,string.Empty,
				-1f, 0f, 600f, 500f);
			return false;
		}

		return true;
	}

	void RequestAppUpdate()
	{
		Tk2dDialogManager.Instance.OpenDialog(
			TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.PLEASE_APP_UPDATE),
			gameObject, "AppUpdate", -1f, 0f, 650f, -1f
		);
	}

	void AppUpdate()
	{
		Application.OpenURL(TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.MARKET_URL));
	}

	void CancelConnect()
	{
		StartCoroutine(_CancelConnect());
	}

	/// <summary>
	/// Waits for the retry dialog to close, then asks whether to return to the title. Confirming
	/// calls ReturnTitle by name.
	/// </summary>
	IEnumerator _CancelConnect()
	{
		while(Tk2dDialogManager.Instance.IsOpenDialog())
		{
			yield return null;
		}

		Tk2dDialogManager.Instance.OpenDialog(
			TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.RETURN_TITLE),
			gameObject,"ReturnTitle");
	}

	void ReturnTitle()
	{
		SceneManager.Instance.NextScene(SceneManager.SCENE_TYPE.TITLE, LoadingManager.FADE_TYPE.OUT, false);
	}

	//ボタンをタップできるかどうか
	bool IsButtonActive()
	{
		// Taps are refused during server access, a scene fade, open help, an open dialog or a paid
		// challenge in progress. Every click handler starts with this check.
		if(NiftyNetwork.Instance.GetAccessFlg())return false;
		if(SceneManager.Instance.GetFadeFlg())return false;
		if(Scene_EditHelp.Instance.IsShow())return false;
		if(Tk2dDialogManager.Instance.IsOpenDialog())return false;
		if(mMoveChallengeStage)return false;
		

		return true;
	}
}
