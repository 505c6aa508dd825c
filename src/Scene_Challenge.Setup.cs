/*
 * Prepares the challenge scene: selection settings kept in PlayerPrefs (stage number, ball name,
 * trail flag, background color), the inspector references, Init, stage creation and the per-frame
 * updates. Init picks the BGM, creates the stopwatch and lays out the UI by edit mode. NONE gets
 * the saved best time and a new random background, TEST is a creator's test play, CHALLENGE shows
 * hearts and a countdown, and the other modes show clear rate, world record, the heart button and
 * the my-list controls. Init sets StateCreateStage as the state; that method loads the stage data
 * and chooses either the touch wait or, on a retry, the game-end check. Update maps Escape to
 * return, resume or pause and refreshes the countdown, and FixedUpdate redraws the elapsed time.
 */
using UnityEngine;
using System.Text;
using System;

public partial class Scene_Challenge : StateBaseClass
{
    #region const変数
    #endregion

    /// <summary>別のステージをお試しでやるとき</summary>
    [SerializeField, HeaderAttribute("全ステージを一覧で表示")]
    private int STAGE_LIST_DEBUG = -1;
    #region static変数
    /// <summary>
    /// PlayerPrefs keys for the selection settings below; values saved under these names are read
    /// back in later sessions.
    /// </summary>
    public static readonly string PREF_SELECT_CHALLENGE_NO = @"PREF_SELECT_CHALLENGE_NO";
    public static string PREF_SELECT_BALL_NAME = @"PREF_SELECT_BALL_NAME";
    static string PREF_TRAIL_FLAG = @"PREF_TRAIL_FLG";
    static string PREF_BACK_COLOR = @"PREF_BACK_COLOR";
    #endregion

    /// <summary>
    /// 選択したステージ番号をセーブする
    /// </summary>
    public static void SetSelectChallengeNo(int _no)
    {
        PlayerPrefs.SetInt(Scene_Challenge.PREF_SELECT_CHALLENGE_NO, _no);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 選択したステージ番号を得る
    /// </summary>
    public static int GetSelectChallengeNo()
    {
        return PlayerPrefs.GetInt(Scene_Challenge.PREF_SELECT_CHALLENGE_NO, 0);
    }
    /// <summary>
    /// 選択したボールの名前をセーブする
    /// </summary>
    public static void SetSelectBallName(string _name)
    {
        PlayerPrefs.SetString(Scene_Challenge.PREF_SELECT_BALL_NAME, _name);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 選択したボールの名前を得る
    /// </summary>
    public static string GetSelectBallName()
    {
        // Falls back to "WhiteBall" when no ball has been saved.
        return PlayerPrefs.GetString(Scene_Challenge.PREF_SELECT_BALL_NAME, @"WhiteBall");
    }

    /// <summary>
    /// 選択したボールの名前をセーブする
    /// </summary>
    public static void SetTrailFlg(bool _flg)
    {
        // Stored as 1 or -1 with -1 as the read default, so only an explicit true reads back as
        // true.
        int _flag = _flg ? 1 : -1;
        PlayerPrefs.SetInt(Scene_Challenge.PREF_TRAIL_FLAG, _flag);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 選択したボールの名前を得る
    /// </summary>
    public static bool GetTrailFlg()
    {
        return (PlayerPrefs.GetInt(Scene_Challenge.PREF_TRAIL_FLAG, -1) == 1);
    }

    /// <summary>
    /// 選択した背景色の保存
    /// </summary>
    public static void SetBackColor(int _colorNo)
    {
        PlayerPrefs.SetInt(Scene_Challenge.PREF_BACK_COLOR, _colorNo);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 選択した背景色の取得
    /// </summary>
    public static int GetBackColor()
    {
        // Falls back to color index 0 when none has been saved.
        return PlayerPrefs.GetInt(Scene_Challenge.PREF_BACK_COLOR, 0);
    }

    #region Variable

    #region Inspecter設定

    [SerializeField, HeaderAttribute("チャレンジ用ポイント表示")]
    private GameObject mChallengePointView;

    #endregion

    #region 内部制御

    /// <summary>最小通信時間</summary>
    private readonly float MIN_CONNECTING_TIME = 2f;

    /// <summary>残り時間の更新間隔の初期値</summary>
    private float TIME_LEFT_UPDATE_INTERVAL = 1f;

    /// <summary>タイマー計測クラス</summary>
    private System.Diagnostics.Stopwatch m_StopWatch;

    /// <summary>ボール</summary>
    [SerializeField]
    private Challenge_Ball m_Ball;

    /// <summary>現在のステージのデータのテンポラリ</summary>
    string mStageDataTemp;

    /// <summary>ゲームが終了したかどうか</summary>
    bool mGameEndFlg;

    /// <summary>スクリーンショット用</summary>
    private Texture2D mScreenShotTex;

	#endregion

	#region UIの参照

	/// <summary>スクリーンショットボタン</summary>
	public tk2dButtonController mEveryPlayRecordButton;

    /// <summary>ポーズボタン</summary>
    [SerializeField, HeaderAttribute("ポーズボタン")]
    private tk2dButton mPauseButton;
    /// <summary>ポーズオブジェクト</summary>
    public Challenge_Pause mPauseObject;

    /// <summary>スクリーンショットボタン</summary>
    [SerializeField, HeaderAttribute("スクリーンショットボタン")]
    private tk2dButton mScreenShotButton;

    /// <summary>
    /// Shown instead of mScreenShotButton in TEST and CHALLENGE modes.
    /// </summary>
    [SerializeField, HeaderAttribute("チャレンジ用スクリーンショットボタン")]
    private tk2dButton mChallengeScreenShotButton;

    /// <summary>リトライボタン</summary>
    [SerializeField, HeaderAttribute("リトライボタン")]
    private GameObject mRetryButton;

    /// <summary>結果表示オブジェクト</summary>
    public Challenge_Result mResultObject;

    /// <summary>ギブアップボタン</summary>
    [SerializeField, HeaderAttribute("ギブアップボタン")]
    private GameObject mGiveUpButton;

    /// <summary>
    /// Shows the selected stage number, one-based.
    /// </summary>
    [SerializeField]
    private NumberSpriteManager stageNoDisplay;

    /// <summary>ポイント表示</summary>
    [SerializeField, HeaderAttribute("所持ポイント")]
    private NumberSpriteManager[] mPointDisplay;

    /// <summary>ポイント表示</summary>
    public GameObject m_PointView;

    /// <summary>アップロードボタン</summary>
    [SerializeField, HeaderAttribute("アップロードボタン")]
    private GameObject mUploadButton;

    /// <summary>戻るボタン</summary>
    [SerializeField, HeaderAttribute("戻るボタン")]
    private GameObject mReturnButton;

    /// <summary>最高記録の描画オブジェクト</summary>
    [SerializeField]
    private TextMesh m_BestTimeMesh;

    /// <summary>現在記録の描画オブジェクト</summary>
    [SerializeField]
    private TextMesh m_TimeCountMesh;

    /// <summary>タイムテキストのアンカー</summary>
    [SerializeField, HeaderAttribute("タイム表示アンカー")]
    private GameObject[] mTimeTextAnchor;

    /// <summary>ステージ数表示のアンカー</summary>
    [SerializeField, HeaderAttribute("ステージ数アンカー")]
    private GameObject mStageNumAnchor;
    /// <summary>ステージ名表示のアンカー</summary>
    [SerializeField, HeaderAttribute("ステージ名アンカー")]
    private GameObject mStageNameAnchor;
    /// <summary>ステージ名表示オブジェクト</summary>
    [SerializeField, HeaderAttribute("ステージ名")]
    private TextMesh mStageName;

    /// <summary>ステージの追加情報</summary>
    [SerializeField, HeaderAttribute("ステージ追加情報")]
    private TextMesh mStageAddInfo;

    /// <summary>ハートフラグのON・OFF</summary>
    [SerializeField, HeaderAttribute("ハート")]
    private tk2dButtonController mHeartButton;

    /// <summary>マイリスト操作用ボタンオブジェクト</summary>
    [SerializeField, HeaderAttribute("マイリスト操作用")]
    private GameObject mMyListController;
    /// <summary>マイリストの表示ページ数</summary>
    [SerializeField, HeaderAttribute("マイリストのページ数(?/?)")]
    private TextMesh mMyListNum;
    /// <summary>マイリストの次へボタン</summary>
    [SerializeField, HeaderAttribute("マイリスト次へボタン")]
    private tk2dButton mMyListNextButton;
    /// <summary>ハートリストマネージャ</summary>
    [SerializeField, HeaderAttribute("ハートリスト")]
    private HeartListManager mHeartListManager;

    /// <summary>ランキング投稿画面マネージャ</summary>
	[SerializeField, HeaderAttribute("エントリーダイアログ")]
    private RankingEntryManager mRankingEntryManager;

    /// <summary>残り時間の更新間隔</summary>
    float mTimeLeftUpdateInterval;
    /// <summary>残り時間を表示する時用</summary>
    string[] mTimeLeftStr;

    #endregion

    #region タッチスタート関連

    /// <summary>タッチスタートテキスト</summary>
    [SerializeField, HeaderAttribute("Touch Start文字")]
    private TextMesh mTouchStart;

    /// <summary>タッチスタートテキスト</summary>
    [SerializeField, HeaderAttribute("TouchStartエリア")]
    private GameObject mTouchStartArea;

    /// <summary>タッチスタートの色</summary>
    private Color mTouchStartColor;

    /// <summary>タッチスタートのアニメーション速度</summary>
    [SerializeField, HeaderAttribute("Touch Start演出速度")]
    private float START_ANI_SPEED;

    /// <summary>タッチスタートのアニメーション時間</summary>
    private float mTouchStartAniTime;

    /// <summary>通信開始の時間</summary>
    private float mConnectStartTime;

    #endregion

    /// <summary>ワールドレコードの描画オブジェクトのアンカー</summary>
    [SerializeField, HeaderAttribute("World Recordアンカー")]
    private GameObject mWorldRecordAnchor;

    /// <summary>ワールドレコードの描画オブジェクト</summary>
    [SerializeField, HeaderAttribute("World Record")]
    private TextMesh mWorldRecord;

    /// <summary>背景</summary>
    [SerializeField, HeaderAttribute("背景")]
    private tk2dSprite mBackGroud;
    #endregion

    #region プロパティ

    /// <summary>ゲーム開始フラグ。タイマーのアニメーションなどで使用。</summary>
    public bool GameStartFlg
    {
        get { return gameStartFlg; }
        set { gameStartFlg = value; }
    }

    #endregion
    /// <summary>ゲーム開始フラグ。タイマーのアニメーションなどで使用。</summary>
    private bool gameStartFlg;

    //=============================================

    /// <summary>
    /// ゲームの初期化設定
    /// </summary>
    public override void Init()
    {
        SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM);

        //新方式
        SetState(StateCreateStage, true);

        // The saved number is zero-based, so stage 0 is shown as "1".
        stageNoDisplay.SetNumber((GetSelectChallengeNo() + 1).ToString());
        // Every point display shows the same saved point total.
        for (int i = 0; i < mPointDisplay.Length; i++)
            mPointDisplay[i].SetNumber(GameSaveData.GetGamePoint().ToString());

        //ベストタイム表示更新！
        if (StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.NONE))
        {
            float _bestTime = GameSaveData.GetChallengeBestTime(GetSelectChallengeNo());
            // 3599 s is 59:59, the largest time mm:ss can show, so any larger best time shows
            // dashes; without this check 3600 s would format as "00:00.00".
            if (_bestTime > 3599f)
            {
                m_BestTimeMesh.text = "−−:−−.−−";
                // The dash text gets a smaller character size, 71.4 / 8 = 8.925.
                m_BestTimeMesh.characterSize = 71.4f / 8;
            }
            else
            {
                DateTime _dt = new DateTime(0);
                // A best time of 75.5 s becomes "01:15.50".
                _dt = _dt.AddSeconds(GameSaveData.GetChallengeBestTime(GetSelectChallengeNo()));
                m_BestTimeMesh.text = _dt.ToString("mm:ss.ff");
            }
        }

        //チャレンジの場合は二種類のBGMを交互にかける
        AudioManager.BGM_INDEX _bgmIndex = Challenge_Data.GetBgmIndexNext();

        SingletonCustom<AudioManager>.Instance.BgmPlay(_bgmIndex);

        mGameEndFlg = false;
        // A new stopwatch on each Init; pause, resume and all game states use this one instance.
        m_StopWatch = new System.Diagnostics.Stopwatch();
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
        mScreenShotTex = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);

        // Every edit mode hides the point view and stage number and moves the time label; NONE
        // skips this whole block.
        if (!StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.NONE))
        {
            //ステージ側でポイントを使用するので非表示
            m_PointView.SetActive(false);
            mStageNumAnchor.SetActive(false);

            //「BESTタイム：」表示を「現在のTIME：」の位置に表示する
            mTimeTextAnchor[1].transform.position = mTimeTextAnchor[0].transform.position;
            // Element 1 has already been moved onto element 0's position, so the array needs at
            // least two entries.
            mTimeTextAnchor[0].SetActive(false);

            mStageName.text = StageEditDataManager.GetEditStageName();
            mStageNameAnchor.SetActive(true);

            if (StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.TEST))
            {
				mPauseButton.gameObject.SetActive(false);
				mScreenShotButton.gameObject.SetActive(false);
                mChallengeScreenShotButton.gameObject.SetActive(true);
                mGiveUpButton.SetActive(false);
                mReturnButton.SetActive(false);

                for (int i = 0; i < mTimeTextAnchor.Length; i++)
                {
                    //タイマーの下に参加しているステージのIDを表示する。
                    mTimeTextAnchor[i].SetActive(false);
                }
                // Reads the id from the player's own stage list using GetEditStageNo as an index,
                // so that number must fall within myStageData.stageList.
                mStageAddInfo.text = "ID: " + SingletonCustom<NiftyNetwork>.Instance.myStageData.stageList[StageEditDataManager.GetEditStageNo()].stageId;
                mStageAddInfo.color = Color.white;
                mStageAddInfo.gameObject.SetActive(true);

                //リトライボタンとギブアップボタンの座標を入れ替える
                mGiveUpButton.transform.SetLocalPositionX(-mReturnButton.transform.localPosition.x);
                mGiveUpButton.transform.SetLocalPositionY(mReturnButton.transform.localPosition.y);
            }
            else if (StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.CHALLENGE))
            {

                mPauseButton.gameObject.SetActive(false);
                mScreenShotButton.gameObject.SetActive(false);
                mChallengeScreenShotButton.gameObject.SetActive(true);
                mGiveUpButton.SetActive(false);

                mStageName.text = TextData.GetGameText(TextData.GAME_TEXT_TYPE.THIS_TIME_CHALLENGE_STAGE);
                if (Define.IsEnglishLanguage())
                    mStageName.characterSize = 8f;
                mHeartListManager.gameObject.SetActive(true);
                // Fills the countdown immediately; after that Update refreshes it every
                // TIME_LEFT_UPDATE_INTERVAL.
                UpdateTimeLeft();
                mStageAddInfo.gameObject.SetActive(true);

                // 更新間隔初期化
                //リトライ隈得る様になり、即応性が低下したため、0.5秒⇒１秒に変更
                mTimeLeftUpdateInterval = TIME_LEFT_UPDATE_INTERVAL;

                mChallengePointView.SetActive(true);
            }
            else
            {
                mPauseButton.gameObject.SetActive(true);
                mScreenShotButton.gameObject.SetActive(true);
                mChallengeScreenShotButton.gameObject.SetActive(false);
                mGiveUpButton.SetActive(false);

                if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.MYLIST)
                {
                    Debug.Log("マイリストプレイ");
                    mMyListController.SetActive(true);
                    // Page text is "index/count"; when the index equals the count, the entry is
                    // the last one and the next button is hidden.
                    mMyListNum.text = SingletonCustom<NiftyNetwork>.Instance.GetRecommendIndex() + "/" + SingletonCustom<NiftyNetwork>.Instance.GetmyListNum();

                    //末尾の時、次へボタンを無効
                    if (SingletonCustom<NiftyNetwork>.Instance.GetRecommendIndex() == SingletonCustom<NiftyNetwork>.Instance.GetmyListNum())
                    {
                        mMyListNextButton.gameObject.SetActive(false);
                    }
                }

                if (Define.IsEnglishLanguage())
                {
                    mStageAddInfo.text = "Clear %      " + StageEditDataManager.GetEditClearPercent() + "％";
                }
                else
                {
                    mStageAddInfo.text = "クリア率      " + StageEditDataManager.GetEditClearPercent() + "％";
                }

                mStageAddInfo.gameObject.SetActive(true);

                mHeartButton.gameObject.SetActive(true);

                // The heart state is taken from the server only on a first play (retry state
                // INIT); on a retry the PlayerPrefs value written by ClickHeartButton is kept, so
                // a toggle made before the reload survives it.
                if (gsChallengeRetry == (int)Challenge_Data.RETRY_TYPE.INIT)
                {
                    gsIsHeart = SingletonCustom<NiftyNetwork>.Instance.isRecommendedCheck();
                }

                // The texture is chosen from gsIsHeart, and IsHeart then reads the state back from
                // that texture for the panels.
                if (Define.IsEnglishLanguage())
                {
                    if (gsIsHeart)
                    {
                        mHeartButton.TextureName = "Button_Heart_On_English";
                    }
                    else
                    {
                        mHeartButton.TextureName = "Button_Heart_Off_English";
                    }
                }
                else
                {
                    if (gsIsHeart)
                    {
                        mHeartButton.TextureName = "Button_Heart_On";
                    }
                    else
                    {
                        mHeartButton.TextureName = "Button_Heart_Off";
                    }
                }



                mPauseObject.SetHeartFlg(IsHeart());
                mResultObject.SetHeartFlg(IsHeart());

                // A clear rate of "0.00" or a world record equal to the default time is shown as
                // dashes with a smaller character size, 69.4 / 8 = 8.675.
                if (StageEditDataManager.GetEditClearPercent() == "0.00" || StageEditDataManager.GetEditWorldRecord() == Challenge_Data.DEFAULT_TIME)
                {
                    mWorldRecord.text = "−−:−−.−−";
                    mWorldRecord.characterSize = 69.4f / 8;
                }
                else
                {
                    mWorldRecord.text = StageEditDataManager.GetEditWorldRecord();
                }

                mWorldRecordAnchor.SetActive(true);
            }
        }
        else
        {
            mPauseButton.gameObject.SetActive(true);
            mScreenShotButton.gameObject.SetActive(true);
            mChallengeScreenShotButton.gameObject.SetActive(false);
            mGiveUpButton.SetActive(false);

            // NONE mode picks a new background only on a first play; a retry reuses the saved
            // index at the end of Init.
            if (!RetryFlg)
            {
                //ステージクリア時にリトライしない場合のみ背景色を変更する//4対7は単色で背景色がかぶるので
                int[] _colorNo = new int[StageEditDataManager.BLOCK_COLOR.Length - 3];
                // The pool skips every color equal to the current saved color or to the colors at
                // indices 4 and 5, and it has Length - 3 slots. With 8 colors and current index 2,
                // the pool is {0, 1, 3, 6, 7}.
                int _count = 0;//個数制限のある背景色を除外して、背景色選択の抽選を行う
                for (int i = 0; i < StageEditDataManager.BLOCK_COLOR.Length; i++)
                {
                    if (StageEditDataManager.BLOCK_COLOR[i] == StageEditDataManager.BLOCK_COLOR[GetBackColor()])
                    {
                        continue;
                    }
                    if (StageEditDataManager.BLOCK_COLOR[i] == StageEditDataManager.BLOCK_COLOR[4])
                    {
                        continue;
                    }
                    if (StageEditDataManager.BLOCK_COLOR[i] == StageEditDataManager.BLOCK_COLOR[5])
                    {
                        continue;
                    }
                    _colorNo[_count] = i;
                    _count++;
                }
                // The int overload of Random.Range excludes its upper bound, so any pool slot can
                // be drawn; the result is saved, so the new color is never the previous one.
                SetBackColor(_colorNo[UnityEngine.Random.Range(0, _colorNo.Length)]);
            }

            // Read back from the saved index, which keeps the same background across a retry that
            // skips the draw above.
            mBackGroud.color = StageEditDataManager.BACK_COLOR[GetBackColor()];
        }
    }

    //ステージ生成
    public void StateCreateStage()
    {
        // NONE uses no edit data; the edit modes load the edited stage string and fall back to
        // DEF_EDIT_STAGE when it is empty.
        switch (StageEditDataManager.GetEditModeType())
        {
            //チャレンジの時
            case StageEditDataManager.EDHIT_MODE.NONE:
                {
                    mStageDataTemp = string.Empty;
                }
                break;
            //クリエイターの時
            case StageEditDataManager.EDHIT_MODE.TEST:
            case StageEditDataManager.EDHIT_MODE.RANDOM:
            case StageEditDataManager.EDHIT_MODE.RECOMMENDED:
            case StageEditDataManager.EDHIT_MODE.EASY:
            case StageEditDataManager.EDHIT_MODE.HARD:
            case StageEditDataManager.EDHIT_MODE.NEW:
            case StageEditDataManager.EDHIT_MODE.MYLIST:
            case StageEditDataManager.EDHIT_MODE.SEARCH:
            case StageEditDataManager.EDHIT_MODE.CHALLENGE:
                {
                    mStageDataTemp = StageEditDataManager.GetEditStageData();
                    if (mStageDataTemp == string.Empty)
                    {
                        mStageDataTemp = StageEditDataManager.DEF_EDIT_STAGE;
                    }
                    Debug.Log(string.Empty + mStageDataTemp);
                }
                break;
        }
        // Only edit modes hand data to Challenge_EditStageManager; the NONE stage is built later
        // by Challenge_StageManager.CreateStage in StateCheckGameEndInit.
        if (StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.NONE)
        {
            SingletonCustom<Challenge_EditStageManager>.Instance.SetStageData(mStageDataTemp);
        }

        // The play count is incremented on every stage creation, retries included.
        StageEditDataManager.AddEditStagePlayNum();
        Debug.Log("プレイ回数" + StageEditDataManager.GetEditStagePlayNum());
        Debug.Log("EDIT_TYPE -> " + StageEditDataManager.GetEditModeType());

        // In the challenge scene with NONE mode, a first play waits for a touch and a retry goes
        // straight to StateCheckGameEndInit. Outside that case, TEST and CHALLENGE always wait for
        // a touch, and the other modes follow the same first-play and retry rule.
        if (SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SCENE_TYPE.CHALLENGE)
            && StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE)
        {
            if (!RetryFlg)
            {
                this.m_StopWatch.Stop();
                SetState(StateTouchWaitInit, StateTouchWait, false);
            }
            else
            {
                SetState(StateCheckGameEndInit, StateCheckGameEnd, false);
            }
        }
        else
        {
            if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.TEST)
            {
                SetState(StateTouchWaitInit, StateTouchWait, false);
            }
            else if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.CHALLENGE)
            {
                SetState(StateTouchWaitInit, StateTouchWait, false);
            }
            else if (!RetryFlg)
            {
                this.m_StopWatch.Stop();
                SetState(StateTouchWaitInit, StateTouchWait, false);
            }
            else
            {
                SetState(StateCheckGameEndInit, StateCheckGameEnd, false);
            }
        }

        // mIntervalTime is set to 1 once the state is chosen.
        mIntervalTime = 1f;

    }

    /// <summary>ゲームの更新設定</summary>
    private void Update()
    {
        base.Update();

        // Escape acts only when no network access, fade, upload dialog, share dialog, dialog or
        // ranking entry is showing, the same conditions that block the screenshot button plus the
        // entry dialog.
        if (Input.GetKeyDown(KeyCode.Escape)
        && !SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()
        && !SingletonCustom<SceneManager>.Instance.GetFadeFlg()
        && !SingletonCustom<UploadDialogManager>.Instance.IsShow()
        && !ScreenShotManager.Instance.IsShowDialog()
        && !SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog()
        && !(this.mRankingEntryManager.IsShow()))
        {
            //ゲーム終了時→戻る
            if (mGameEndFlg)
            {
                // After the game has ended, Escape behaves like the return button, including its
                // own IsButtonActive check.
                this.ClickReturnButton();
            }
            else
            {
                //ポーズ後→再開
                if (this.mPauseObject.gameObject.activeSelf)
                {
                    // While help is open over the pause panel, Escape does not resume.
                    if (!SingletonCustom<Scene_Help>.Instance.IsShowHelp())
                        this.mPauseObject.ClickResumeButton();
                }
                else//通常時→ポーズ
                {
                    ClickPauseButton();
                }
            }
        }

        // Runs only in CHALLENGE mode, where mStageAddInfo holds the countdown.
        if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.CHALLENGE)
        {
            // The text is rebuilt once per TIME_LEFT_UPDATE_INTERVAL of unscaled time.
            mTimeLeftUpdateInterval -= Time.unscaledDeltaTime;
            if (mTimeLeftUpdateInterval <= 0f)
            {
                // 経過時間表示を更新
                UpdateTimeLeft();
                // 更新間隔初期化
                mTimeLeftUpdateInterval = TIME_LEFT_UPDATE_INTERVAL;
            }
        }
    }

    /// <summary>
	/// タイム描画系を更新する
	/// </summary>
	private void FixedUpdate()
    {
        if (!SingletonCustom<Challenge_StageManager>.Instance.IsGameFailed() || !SingletonCustom<Challenge_StageManager>.Instance.IsGameClear())
        {
            // Redrawn on every physics step from the stopwatch, so the text stops changing once
            // the stopwatch is stopped.
            this.m_TimeCountMesh.text = (new DateTime(0)).Add(this.m_StopWatch.Elapsed).ToString("mm:ss.ff");
        }
    }

    /// <summary> 残り時間の更新 </summary>
    void UpdateTimeLeft()
    {
        // English layout is hours:minutes:seconds, two digits each, followed by the TIME_LIMIT
        // text; 1 h 5 min 9 s gives "01:05:09" and then the suffix.
        if (Define.IsEnglishLanguage())
        {
            mStageAddInfo.text = SingletonCustom<NiftyNetwork>.Instance.GetTimeLeft().Hours.ToString("D2") + ":"
                + SingletonCustom<NiftyNetwork>.Instance.GetTimeLeft().Minutes.ToString("D2") + ":"
                + SingletonCustom<NiftyNetwork>.Instance.GetTimeLeft().Seconds.ToString("D2")
                + TextData.GetGameText(TextData.GAME_TEXT_TYPE.TIME_LIMIT);
        }
        else
        {
            // The Japanese TIME_LIMIT text is split once on '|' and cached, and the numbers are
            // placed between its pieces, so it must have at least four pieces.
            if (mTimeLeftStr == null || mTimeLeftStr.Length == 0)
            {
                mTimeLeftStr = TextData.GetGameText(TextData.GAME_TEXT_TYPE.TIME_LIMIT).Split('|');
            }

            mStageAddInfo.text = mTimeLeftStr[0] + SingletonCustom<NiftyNetwork>.Instance.GetTimeLeft().Hours.ToString("D2")
                + mTimeLeftStr[1] + SingletonCustom<NiftyNetwork>.Instance.GetTimeLeft().Minutes.ToString("D2")
                + mTimeLeftStr[2] + SingletonCustom<NiftyNetwork>.Instance.GetTimeLeft().Seconds.ToString("D2")
                + mTimeLeftStr[3];
        }
    }
}
