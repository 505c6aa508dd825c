// "Scene_Challenge": the play scene, built as its scene file would be.
using UnityEngine;

public static class ChallengeScene
{
	// 左上のマス (0,0) の中心。マス (h,v) は x = GRID_LEFT + 56h, y = GRID_TOP - 56v
	public const float GRID_LEFT = 68.0f;
	public const float GRID_TOP = 852.0f;

	public static void Build()
	{
		ChallengeDialogs.Build();

		var sceneObj = new GameObject("Scene_Challenge");
		var scene = sceneObj.AddComponent<Scene_Challenge>();
		Program.Set(scene, "START_ANI_SPEED", 4.0f);

		// 背景
		var back = Child(sceneObj, "BackGround", 320, 568).AddComponent<tk2dSprite>();
		Program.Set(scene, "mBackGroud", back);

		// ステージ: "Stage" の下のアンカーが左上のマス。シェア用は別に置く
		var stage = new GameObject("Stage");
		var anchor = Child(stage, "ObjectAnchor", GRID_LEFT, GRID_TOP);
		var share = new GameObject("ShareStage");
		share.transform.position = anchor.transform.position;
		share.SetActive(false);

		// 内蔵ステージのボール (ステージ生成で置かれて出る)
		var ball = new GameObject("BALL");
		ball.AddComponent<Rigidbody2D>();
		ball.AddComponent<CircleCollider2D>();
		var challengeBall = ball.AddComponent<Challenge_Ball>();
		ball.SetActive(false);
		Program.Set(scene, "m_Ball", challengeBall);

		// エディットのプレハブ: ボールの本体はプレイ用のボール
		StageEdit_ObjList prefabs = EditPrefabs.Build();
		GameObject editBall = prefabs.GetEditStageObjList()[(int)StageEdit_Obj.OBJ_TYPE.BALL].GetObj()[0];
		editBall.AddComponent<Rigidbody2D>();
		editBall.AddComponent<CircleCollider2D>();
		editBall.AddComponent<Challenge_Ball>();

		var managers = new GameObject("StageManager");
		var stageManager = managers.AddComponent<Challenge_StageManager>();
		Program.Set(stageManager, "mBall", challengeBall);
		Program.Set(stageManager, "mObjectAnchor", anchor);
		var editManager = managers.AddComponent<Challenge_EditStageManager>();
		Program.Set(editManager, "mStageObjPref", prefabs);
		Program.Set(editManager, "mObjectAnchor", anchor);
		Program.Set(editManager, "mShareAnchor", share);
		Program.Set(editManager, "mBackGround", back);

		// タイム: [0] ベストタイム、[1] 今のタイム
		var bestAnchor = Child(sceneObj, "BestTimeAnchor", 440, 1080);
		var timeAnchor = Child(sceneObj, "TimeAnchor", 440, 1030);
		Program.Set(scene, "mTimeTextAnchor", new GameObject[] { bestAnchor, timeAnchor });
		Program.Set(scene, "m_BestTimeMesh", Text(bestAnchor, "BestTime", 0, 0, string.Empty));
		Program.Set(scene, "m_TimeCountMesh", Text(timeAnchor, "Time", 0, 0, "00:00.00"));

		// ステージ番号・ステージ名・追加情報・ワールドレコード
		var stageNumAnchor = Child(sceneObj, "StageNumAnchor", 120, 1080);
		Program.Set(scene, "stageNoDisplay", Number(stageNumAnchor, "StageNo", 0, 0));
		var stageNameAnchor = Child(sceneObj, "StageNameAnchor", 160, 1080);
		stageNameAnchor.SetActive(false);
		Program.Set(scene, "mStageNameAnchor", stageNameAnchor);
		Program.Set(scene, "mStageNumAnchor", stageNumAnchor);
		Program.Set(scene, "mStageName", Text(stageNameAnchor, "StageName", 0, 0, string.Empty));
		var addInfo = Text(sceneObj, "StageAddInfo", 160, 1030, string.Empty);
		addInfo.gameObject.SetActive(false);
		Program.Set(scene, "mStageAddInfo", addInfo);
		var worldAnchor = Child(sceneObj, "WorldRecordAnchor", 440, 980);
		worldAnchor.SetActive(false);
		Program.Set(scene, "mWorldRecordAnchor", worldAnchor);
		Program.Set(scene, "mWorldRecord", Text(worldAnchor, "WorldRecord", 0, 0, string.Empty));

		// ポイント (内蔵ステージ用とチャレンジ用)
		var pointView = Child(sceneObj, "PointView", 520, 180);
		var challengePointView = Child(sceneObj, "ChallengePointView", 520, 180);
		challengePointView.SetActive(false);
		Program.Set(scene, "m_PointView", pointView);
		Program.Set(scene, "mChallengePointView", challengePointView);
		Program.Set(scene, "mPointDisplay", new NumberSpriteManager[] { Number(pointView, "Point", 0, 0), Number(challengePointView, "ChallengePoint", 0, 0) });

		// ハート (チャレンジ)
		var hearts = Child(sceneObj, "HeartList", 320, 980);
		var heartList = hearts.AddComponent<HeartListManager>();
		var heartObjs = new GameObject[StageEditDataManager.CHALLENGE_HEART_MAX];
		var effects = new HeartHealEffect[heartObjs.Length];
		for(int i = 0; i < heartObjs.Length; ++i) {
			heartObjs[i] = Child(hearts, "Heart" + i, -120 + 60 * i, 0);
			heartObjs[i].AddComponent<tk2dSprite>().spriteNames.Add("heart");
			effects[i] = HealEffect(hearts, i);
		}
		Program.Set(heartList, "mHeart", heartObjs);
		Program.Set(heartList, "mHealEffect", effects);
		hearts.SetActive(false);
		Program.Set(scene, "mHeartListManager", heartList);

		// ボタン (押すのは Scene_Challenge へ: button Scene_Challenge ClickXxx)
		Program.Set(scene, "mPauseButton", Button(sceneObj, "PauseButton", 580, 1080).GetComponent<tk2dButton>());
		Program.Set(scene, "mScreenShotButton", Button(sceneObj, "ScreenShotButton", 500, 1080).GetComponent<tk2dButton>());
		var challengeShot = Button(sceneObj, "ChallengeScreenShotButton", 500, 1080);
		challengeShot.SetActive(false);
		Program.Set(scene, "mChallengeScreenShotButton", challengeShot.GetComponent<tk2dButton>());
		// 下のボタン (テストプレイではギブアップが戻るの反対側に移る)
		var bottom = Child(sceneObj, "BottomButtons", 320, 80);
		var retry = Button(bottom, "RetryButton", 160, 0);
		var upload = Button(bottom, "UploadButton", 160, 0);
		var giveUp = Button(bottom, "GiveUpButton", 160, 0);
		Program.Set(scene, "mRetryButton", retry);
		Program.Set(scene, "mUploadButton", upload);
		Program.Set(scene, "mGiveUpButton", giveUp);
		Program.Set(scene, "mReturnButton", Button(bottom, "ReturnButton", -160, 0));
		retry.SetActive(false);
		upload.SetActive(false);
		giveUp.SetActive(false);
		var heartButton = Button(sceneObj, "HeartButton", 580, 980);
		heartButton.GetComponent<tk2dSprite>().spriteNames.AddRange(new[] {
			"Button_Heart_Off", "Button_Heart_On", "Button_Heart_Off_English", "Button_Heart_On_English" });
		Program.Set(scene, "mHeartButton", heartButton.AddComponent<tk2dButtonController>());
		heartButton.SetActive(false);

		// マイリスト (何番目か、次へ)
		var myList = Child(sceneObj, "MyListController", 320, 180);
		Program.Set(scene, "mMyListNum", Text(myList, "MyListNum", 0, 0, string.Empty));
		Program.Set(scene, "mMyListNextButton", Button(myList, "MyListNextButton", 100, 0).GetComponent<tk2dButton>());
		myList.SetActive(false);
		Program.Set(scene, "mMyListController", myList);

		// タッチスタート: 文字とステージ全体のタッチ範囲
		var touchStart = Text(Child(sceneObj, "TouchStartAnchor", 320, 568), "TouchStart", 0, 0, "TOUCH START");
		touchStart.gameObject.SetActive(false);
		Program.Set(scene, "mTouchStart", touchStart);
		var touchArea = Child(sceneObj, "TouchStartArea", 320, 568);
		touchArea.AddComponent<BoxCollider2D>().size = new Vector2(640, 640);
		Program.Set(scene, "mTouchStartArea", touchArea);

		// ポーズ画面 (再開: button Pause ClickResumeButton)
		var pauseObj = Child(sceneObj, "Pause", 320, 568);
		var pause = pauseObj.AddComponent<Challenge_Pause>();
		Text(pauseObj, "PauseText", 0, 100, "PAUSE");
		Button(pauseObj, "ResumeButton", 0, -100);
		Program.Set(pause, "mSceneChallenge", scene);
		Program.Set(pause, "mHeart", Child(pauseObj, "PauseHeart", 0, 0));
		pauseObj.SetActive(false);
		Program.Set(scene, "mPauseObject", pause);

		// リザルト画面
		var resultObj = Child(sceneObj, "Result", 320, 568);
		var result = resultObj.AddComponent<Challenge_Result>();
		Program.Set(result, "mResultText", Text(resultObj, "ResultText", 0, 120, string.Empty));
		Program.Set(result, "mTimeText", Text(resultObj, "ResultTime", 0, 40, string.Empty));
		Program.Set(result, "mNewRecord", Text(resultObj, "NewRecord", 0, -40, "NEW RECORD!").gameObject);
		Program.Set(result, "mHeart", Child(resultObj, "ResultHeart", 0, -120));
		resultObj.SetActive(false);
		Program.Set(scene, "mResultObject", result);

		// ランキングのエントリーダイアログ (ChallengeDialogs が作ったもの)
		Program.Set(scene, "mRankingEntryManager", UnityEngine.Object.FindObjectOfType<RankingEntryManager>());
	}

	// sleep S: 実時間を S 秒待つ (プレイのタイムは実時間のストップウォッチで測る)
	public static void RegisterCommands()
	{
		Program.Commands["sleep"] = _w => System.Threading.Thread.Sleep((int)(float.Parse(_w[1], System.Globalization.CultureInfo.InvariantCulture) * 1000));
	}

	static GameObject Child(GameObject _parent, string _name, float _x, float _y)
	{
		var obj = Program.Child(_parent, _name);
		obj.transform.localPosition = new Vector3(_x, _y, 0);
		return obj;
	}

	static TextMesh Text(GameObject _parent, string _name, float _x, float _y, string _text)
	{
		var text = Child(_parent, _name, _x, _y).AddComponent<TextMesh>();
		text.text = _text;
		return text;
	}

	static GameObject Button(GameObject _parent, string _name, float _x, float _y)
	{
		var obj = Child(_parent, _name, _x, _y);
		obj.AddComponent<tk2dSprite>();
		obj.AddComponent<tk2dButton>();
		return obj;
	}

	// 数字スプライト (数字の絵のプレハブ)
	static NumberSpriteManager Number(GameObject _parent, string _name, float _x, float _y)
	{
		var number = Child(_parent, _name, _x, _y).AddComponent<NumberSpriteManager>();
		var pref = EngineHost.NewPrefab("Number").AddComponent<tk2dSprite>();
		for(int i = 0; i < 10; ++i)
			pref.spriteNames.Add("number_" + i);
		Program.Set(number, "mNumberPref", pref);
		return number;
	}

	// ハートごとの回復エフェクト
	static HeartHealEffect HealEffect(GameObject _parent, int _no)
	{
		var obj = Child(_parent, "HealEffect" + _no, -120 + 60 * _no, 0);
		var effect = obj.AddComponent<HeartHealEffect>();
		Program.Set(effect, "mHealEffectPref", EngineHost.NewPrefab("HealParticle").AddComponent<ParticleSystem>());
		Program.Set(effect, "mHealEffectAnchor", Child(obj, "Anchor", 0, 0).transform);
		Program.Set(effect, "mWaveEffect", Child(obj, "Wave", 0, 0).AddComponent<ParticleSystem>());
		Program.Set(effect, "mMoveLength", 40.0f);
		Program.Set(effect, "mRotSpeed", 180.0f);
		Program.Set(effect, "PLAY_TIME", 0.5f);
		effect.mEffectNo = _no;
		obj.SetActive(false);
		return effect;
	}
}
