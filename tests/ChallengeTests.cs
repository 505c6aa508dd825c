/*
 * Plays Scene_Challenge in each way it is entered (built-in stages, editor test play, stages found
 * by id or from favourites, timed challenges). It checks clear times, records, play counts, retry
 * payment and the heart button against NiftyServer and the saved prefs. The constructor resets the
 * engine, clears the static retry flag and pause level, redirects output and boots. The Enter
 * helpers reach the scene either through menu commands or by setting StageEditDataManager and
 * gsChallengeRetry directly, and PlayToClear then starts and clears the stage. The clear time
 * comes from a real Stopwatch, read through reflection, so some tests sleep in real time between
 * commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// プレイ画面 (Scene_Challenge): 内蔵ステージ、テストプレイ、みんなのステージ、チャレンジ
[Collection("Engine")]
public class ChallengeTests : IDisposable
{
	readonly StringWriter mOut = new StringWriter();
	readonly TextWriter mOldOut = EngineHost.Out;

	public ChallengeTests()
	{
		EngineHost.Reset();
		// RetryFlg and the pause level are statics that outlive a scene. A retry or pause left
		// over from the previous test would change how this one starts.
		Scene_Challenge.RetryFlg = false;
		StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE);
		EngineHost.Out = mOut;
		Program.Boot();
	}

	public void Dispose()
	{
		EngineHost.Out = mOldOut;
	}

	static void Run(params string[] _lines)
	{
		foreach(string line in _lines)
			Program.Run(line);
	}

	/// <summary>
	/// Joins every text under the named object with " | ", so a result reads like "CLEAR!! | ..."
	/// as asserted below.
	/// </summary>
	static string Show(string _name) { return string.Join(" | ", Program.Texts(Program.Find(_name))); }
	static bool Active(string _name) { return GameObject.Find(_name) != null; }

	// タッチ待ちまで進めてタッチで始め、少し (実時間) 後にボールがスイッチに届く
	static void PlayToClear()
	{
		Run("seconds 1.2", "down 320 568", "up 320 568");
		// The clear time is measured by the scene's stopwatch, not by frame time, so some real
		// time must pass before the contact.
		Thread.Sleep(20);
		Run("contact BALL SWITCH", "seconds 1");
	}

	// 内蔵ステージ N へ
	static void EnterBuiltIn(int _no)
	{
		// EDIT_MODE_TYPE 0 is the mode the built-in tests use. The number picks the stage unless
		// the debug field is set (see BuiltInStage_IsBuiltFromTheChosenLine).
		Run("pref PREF_SELECT_CHALLENGE_NO int " + _no, "pref EDIT_MODE_TYPE int 0", "scene CHALLENGE", "frames 2");
	}

	// メニューの代わりにステージを渡して入る (みんなのステージ・テストプレイ)
	static void EnterEditStage(StageEditDataManager.EDHIT_MODE _mode, int _retry)
	{
		// Skips the menu by setting the stage data, its name, id and two record strings directly
		// on StageEditDataManager, then the mode and the retry type.
		StageEditDataManager.SetEditStageData("2.0.0.0.0,7.9.1.0.0|1|1", "Stage", "10002", "40.00", "00:07.40");
		StageEditDataManager.SetEditModeType(_mode);
		Scene_Challenge.gsChallengeRetry = _retry;
		Run("scene CHALLENGE", "frames 2");
	}

	// メニューからチャレンジへ (メニューでハートを 1 つ使う)
	static void EnterChallenge(int _hearts, int _points)
	{
		// Hearts are saved one above the wanted count, so EnterChallenge(1, 0) saves 2 and the
		// scene starts with 1. The two ClickNextPage calls page through the help before Challenge
		// is pressed.
		Run("pref STARTING_CHALLENGE_MODE int 1", "pref CHALLENGE_HEART_NUM int " + (_hearts + 1), "pref SAVE_GAME_POINT int " + _points,
			"scene EDIT_MODE", "frames 5", "button Scene_EditHelp ClickNextPage", "button Scene_EditHelp ClickNextPage",
			"button Scene_EditMode ClickChallenge", "seconds 6");
	}

	static string UserId() { return PlayerPrefs.GetString("NIFTY_USER_ID", string.Empty); }

	[Fact]
	public void BuiltInStage_ClearSavesBestTime_RetrySkipsTouchWait_GiveUpFails_ReturnGoesToSelect()
	{
		EnterBuiltIn(2);
		// With no saved record, the best time shows as dashes.
		Assert.Equal("−−:−−.−−", Show("BestTimeAnchor"));
		Run("seconds 1.2");
		Assert.True(Active("TouchStart"));
		PlayToClear();
		Assert.StartsWith("CLEAR!! | ", Show("Result"));
		Assert.True(Active("Result/NewRecord"));
		// A best below 3599 seconds means a real time was stored in place of the no-record value
		// (3600 in the theory below).
		Assert.True(GameSaveData.GetChallengeBestTime(2) < 3599f);

		// After a retry the touch wait is skipped and play starts at once with the give-up button,
		// showing the best time just saved.
		Run("button Scene_Challenge ClickRetryButton", "seconds 2.5");
		Assert.False(Active("TouchStart"));
		Assert.True(Active("GiveUpButton"));
		Assert.NotEqual("−−:−−.−−", Show("BestTimeAnchor"));

		Run("button Scene_Challenge ClickGiveUpButton", "frames 3");
		Assert.StartsWith("FAILED", Show("Result"));
		Run("button Scene_Challenge ClickReturnButton", "seconds 1");
		Assert.Equal("Scene_ChallengeSelect", EngineHost.CurrentScene);
	}

	[Fact]
	public void TestPlay_ClearOffersUpload_SendsTheStage_NoGoesBackToTheEditor()
	{
		// A backup edit stage is stored, the editor opened and test play pressed, which puts the
		// edit mode at TEST.
		Run("pref EDIT_STAGE_DATABACKUP0 string 3.0.0.0.0,6.9.1.0.0|2|1", "scene STAGE_EDIT", "frames 2",
			"button Scene_StageEdit ClickTestPlay", "seconds 1");
		Assert.True(StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.TEST));
		PlayToClear();
		// A test play clear offers Upload instead of Retry.
		Assert.True(Active("UploadButton"));
		Assert.False(Active("RetryButton"));

		Run("button Scene_Challenge ClickUploadButton", "button Dialog ClickButton 0", "frames 2",
			"type NameEditDialog Slope", "button UploadDialog ClickDecide", "frames 3");
		// NiftyServer stores the upload as stage 10011 named Slope, and No then returns to the
		// editor.
		Assert.Contains("ID[10011]", Show("CompleteDialog"));
		Assert.Equal("Slope", NiftyServer.GetStage(UserId(), "10011").name);
		Run("button UploadDialog ClickNo", "seconds 1");
		Assert.Equal("Scene_StageEdit", EngineHost.CurrentScene);
	}

	[Fact]
	public void CommunityStage_ShowsRecord_BestTimeUpdates_HeartIsSentOnReturn()
	{
		// The menu search for id 10002 loads that stage's name, info and world record before play.
		Run("scene EDIT_MODE", "frames 5", "button Scene_EditHelp ClickNextPage", "button Scene_EditHelp ClickNextPage",
			"button Scene_EditMode ClickSearch", "type StageIDInputField 10002", "frames 2",
			"button Scene_EditMode ClickSearchStart", "seconds 2");
		Assert.Equal("かべのむこう", Show("StageNameAnchor"));
		Assert.Contains("40.00", Show("StageAddInfo"));
		Assert.Equal("00:07.40", Show("WorldRecordAnchor"));

		PlayToClear();
		// A clear under 00:07.40 prints the Best Time dialog. The heart and Return then send the
		// play, clear, best time and favourite.
		Assert.Contains("dialog: Best Time!!", mOut.ToString());
		Run("button Dialog ClickButton 0", "button Scene_Challenge ClickHeartButton", "button Scene_Challenge ClickReturnButton", "seconds 2");
		Assert.Equal("Scene_EditMode", EngineHost.CurrentScene);
		NiftyServer.Stage stage = NiftyServer.GetStage(UserId(), "10002");
		Assert.Equal(31, stage.playNum);
		Assert.Equal(13, stage.clearNum);
		// Both times use the MM:SS.hh form, so an ordinal compare orders them as times.
		Assert.True(string.CompareOrdinal(stage.bestTime, "00:07.40") < 0);
		Assert.Contains("10002", NiftyServer.GetUser(UserId()).favorites);
	}

	[Fact]
	public void TimedChallenge_NewBestSendsTheRank()
	{
		// One heart left and 0 points; in challenge mode StageAddInfo shows the remaining ("残り")
		// text.
		EnterChallenge(1, 0);
		Assert.StartsWith("残り", Show("StageAddInfo"));
		PlayToClear();
		Run("type EntryNameInput Taro", "button RankingEntryDialog ClickEntry", "seconds 2");
		Assert.Equal("Scene_Ranking", EngineHost.CurrentScene);
		// The new best is sent, and this user's rank comes back as 1.
		Assert.Equal(1, NiftyServer.GetRanking(UserId(), true).myRank);
	}

	// マイリストの「次へ」: 遊んだステージの結果 (プレイ数・ハート) を送ってから次のお気に入りへ
	[Fact]
	public void MyListNext_SendsThePlayedStagesResult_ThenOpensTheNextFavourite()
	{
		// These two EndGame calls leave 10004 and 10006 in me's favourites, as the asserts below
		// take for granted.
		NiftyServer.EndGame("me", "10004", 0, false, string.Empty, true);
		NiftyServer.EndGame("me", "10006", 0, false, string.Empty, true);
		int plays = NiftyServer.GetStage("me", "10004").playNum;
		// The heart press removes 10004 from the favourites. The give-up and retry add plays, all
		// sent before ClickMyListNextButton opens 10006 as 2 of 2.
		Run("pref NIFTY_USER_ID string me", "pref STARTING_EDIT_MODE int 1", "scene EDIT_MODE", "frames 5", "button Scene_EditMode ClickMyList", "seconds 2.2",
			"button Scene_Challenge ClickHeartButton", "down 320 568", "up 320 568", "button Scene_Challenge ClickGiveUpButton", "frames 3",
			"button Scene_Challenge ClickRetryButton", "seconds 2.5",
			"button Scene_Challenge ClickMyListNextButton", "seconds 2");
		Assert.Equal("10006", StageEditDataManager.GetEditStageId());
		Assert.Equal("2/2", Show("MyListController"));
		Assert.Equal(plays + 2, NiftyServer.GetStage("me", "10004").playNum);
		Assert.DoesNotContain("10004", NiftyServer.GetUser("me").favorites);
	}

	// ポーズ中は時計もクリアも止まる (2 回目のポーズも同じ)
	[Fact]
	public void Pause_StopsTheClockAndTheClear_EveryTime()
	{
		EnterBuiltIn(2);
		Run("seconds 1.2", "down 320 568", "up 320 568");
		// Runs twice: pause, wait 300 ms of real time and report the contact. Neither pause lets
		// the stage clear.
		for(int i = 0; i < 2; ++i) {
			Run("button Scene_Challenge ClickPauseButton", "frames 1");
			Thread.Sleep(300);
			Run("contact BALL SWITCH", "seconds 1");
			Assert.DoesNotContain("CLEAR", Show("Result"));
			Run("button Pause ClickResumeButton", "frames 1");
		}
		Run("contact BALL SWITCH", "seconds 1");
		Assert.StartsWith("CLEAR!! | ", Show("Result"));
		// A best under 0.3 s shows that the 600 ms (2 x 300) spent paused was not counted.
		Assert.True(GameSaveData.GetChallengeBestTime(2) < 0.3f);
	}

	// 保存するクリアタイムは表示と同じく 1/100 秒で切り捨て (1/1000 の位が 5 以上の時に止める)
	[Fact]
	public void ClearTime_IsCutToHundredths()
	{
		EnterBuiltIn(0);
		Run("seconds 1.2", "down 320 568", "up 320 568");
		// The scene's private stopwatch is read by reflection.
		var watch = (System.Diagnostics.Stopwatch)typeof(Scene_Challenge).GetField("m_StopWatch", BindingFlags.Instance | BindingFlags.NonPublic)
			.GetValue(UnityEngine.Object.FindObjectOfType<Scene_Challenge>());
		// Spins until at least 20 ms have passed and the last millisecond digit is 5 to 8, where
		// rounding and cutting differ. For example, 1234.6 ms cuts to 1.23 s but would round to
		// 1.24.
		while(watch.Elapsed.TotalMilliseconds < 20 || watch.Elapsed.TotalMilliseconds % 10 < 5 || watch.Elapsed.TotalMilliseconds % 10 > 8)
			Thread.Sleep(0);
		Run("contact BALL SWITCH", "seconds 1");
		string shown = Show("Result/ResultTime");
		// The watch is read after the clear, so it has to hold the cleared time for the saved and
		// shown values to match this.
		float cut = (float)Math.Floor(watch.Elapsed.TotalSeconds * 100) / 100;
		Assert.Equal(cut, GameSaveData.GetChallengeBestTime(0));
		// Substring(3) drops the "MM:" part, so "00:01.23" becomes "01.23", which parses to 1.23.
		Assert.Equal(cut, float.Parse(shown.Substring(3), CultureInfo.InvariantCulture), 3);
	}

	// ベストタイム: 記録なしは -- 表示、速い時だけ新記録で保存
	[Theory]
	[InlineData(3600f, "−−:−−.−−", true)]
	[InlineData(75.5f, "01:15.50", true)]
	[InlineData(0f, "00:00.00", false)]
	public void BestTime_IsShownAndReplacedOnlyByAFasterClear(float _saved, string _shown, bool _newRecord)
	{
		// Cases: 3600 shows dashes and any clear beats it; 75.5 shows "01:15.50"; 0 cannot be
		// beaten, so no new record is made and the value stays.
		GameSaveData.SetChallengeBestTime(4, _saved);
		EnterBuiltIn(4);
		Assert.Equal(_shown, Show("BestTimeAnchor"));
		PlayToClear();
		Assert.Equal(_newRecord, Active("Result/NewRecord"));
		Assert.Equal(_newRecord, GameSaveData.GetChallengeBestTime(4) != _saved);
	}

	// クリア時のプレイ回数: ステージ (StageEditDataManager) と全体 (Challenge_Data)
	[Theory]
	[InlineData(StageEditDataManager.EDHIT_MODE.RANDOM, 0, 1, 1)]
	[InlineData(StageEditDataManager.EDHIT_MODE.SEARCH, 1, 1, 0)]
	[InlineData(StageEditDataManager.EDHIT_MODE.EASY, 2, 0, 0)]
	[InlineData(StageEditDataManager.EDHIT_MODE.MYLIST, 0, 1, 0)]
	[InlineData(StageEditDataManager.EDHIT_MODE.TEST, 0, 0, 0)]
	[InlineData(StageEditDataManager.EDHIT_MODE.NONE, 2, 0, 1)]
	public void PlayCount_OnClear_FollowsModeAndRetryType(StageEditDataManager.EDHIT_MODE _mode, int _retry, int _stageAdd, int _allAdd)
	{
		// Per mode and retry type, a clear adds to the stage count, the overall count, both or
		// neither. For example, RANDOM with retry 0 adds 1 to each, while EASY with retry 2 adds
		// nothing.
		int stageCount = StageEditDataManager.GetPlayCount();
		if(_mode == StageEditDataManager.EDHIT_MODE.NONE) {
			Scene_Challenge.gsChallengeRetry = _retry;
			EnterBuiltIn(0);
		} else {
			EnterEditStage(_mode, _retry);
		}
		PlayToClear();
		Assert.Equal(_stageAdd, StageEditDataManager.GetPlayCount() - stageCount);
		Assert.Equal(_allAdd, PlayerPrefs.GetInt("PREF_CHALLENGE_PLAY_COUNT", 0));
	}

	// リトライの記録: クリア後は CLEAR、失敗後は GAME_OVER、ただし CLEAR は失敗で戻らない
	[Fact]
	public void RetryType_IsRecordedOnRetry_AndClearIsKept()
	{
		EnterEditStage(StageEditDataManager.EDHIT_MODE.RANDOM, 0);
		// A give-up followed by a retry records GAME_OVER. A clear followed by a retry records
		// CLEAR, and a later give-up does not turn it back.
		Run("seconds 1.2", "down 320 568", "up 320 568", "button Scene_Challenge ClickGiveUpButton", "frames 3",
			"button Scene_Challenge ClickRetryButton", "seconds 2");
		Assert.Equal((int)Challenge_Data.RETRY_TYPE.GAME_OVER, Scene_Challenge.gsChallengeRetry);
		Run("contact BALL SWITCH", "seconds 1", "button Dialog ClickButton 0", "button Scene_Challenge ClickRetryButton", "seconds 2");
		Assert.Equal((int)Challenge_Data.RETRY_TYPE.CLEAR, Scene_Challenge.gsChallengeRetry);
		Run("button Scene_Challenge ClickGiveUpButton", "frames 3", "button Scene_Challenge ClickRetryButton", "seconds 2");
		Assert.Equal((int)Challenge_Data.RETRY_TYPE.CLEAR, Scene_Challenge.gsChallengeRetry);
	}

	// チャレンジのリトライ: ハート、無ければポイント (動画は断る)、通信失敗で払った分を返す
	[Theory]
	[InlineData(1, 0, false, 0, 0, true)]
	[InlineData(1, 0, true, 1, 0, false)]
	[InlineData(0, 150, false, 0, 50, true)]
	[InlineData(0, 150, true, 0, 150, false)]
	[InlineData(0, 50, false, 0, 50, false)]
	public void ChallengeRetry_PaysHeartOrPoints_AndRefundsOnServerFailure(int _hearts, int _points, bool _fail, int _heartsAfter, int _pointsAfter, bool _reload)
	{
		// With one heart the retry spends it (0 left) unless the server fails, which refunds it
		// (1). With no heart, 150 points pay 100 and leave 50, refunded to 150 on failure. 50
		// points are too few, so nothing is paid and nothing reloads.
		EnterChallenge(_hearts, _points);
		Run("seconds 1.2", "down 320 568", "up 320 568", "button Scene_Challenge ClickGiveUpButton", "frames 3");
		if(_fail)
			NiftyServer.FailFlg = true;
		Run("button Scene_Challenge ClickRetryButton", "frames 2");
		if(_hearts == 0)
			Run("button Dialog ClickButton 1", "frames 2", "button Dialog ClickButton 0", "frames 3");
		Run("frames 3");
		Assert.Equal(_heartsAfter, StageEditDataManager.GetHeartNum());
		Assert.Equal(_pointsAfter, GameSaveData.GetGamePoint());
		Run("seconds 3");
		// Each load of the scene prints "scene: Scene_Challenge". Two loads (entry and reload)
		// split the output into 3 pieces.
		Assert.Equal(_reload, mOut.ToString().Split("scene: Scene_Challenge").Length == 3);
	}

	// ハート (お気に入り): いっぱいの時と自分のステージは付けられない
	[Theory]
	[InlineData("free", "Button_Heart_On", null)]
	[InlineData("full", "Button_Heart_Off", "お気に入り")]
	[InlineData("own", "Button_Heart_Off", "自分")]
	public void HeartButton_RefusesWhenFavouritesAreFullOrTheStageIsOwn(string _case, string _texture, string _dialog)
	{
		EnterEditStage(StageEditDataManager.EDHIT_MODE.RANDOM, 0);
		// The private favourite list of the NiftyNetwork instance is fetched by reflection so the
		// test can fill it.
		var favorites = (List<string>)typeof(NiftyNetwork).GetField("mFavoriteList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(NiftyNetwork.Instance);
		if(_case == "full")
			for(int i = 0; i < NiftyNetwork.RECOMMEND_MAX_NUM; ++i)
				favorites.Add("2000" + i);
		if(_case == "own")
			NiftyNetwork.Instance.myStageData.stageList[3].stageId = "10002";
		Run("seconds 1.2", "button Scene_Challenge ClickHeartButton", "frames 1");
		// Only an accepted heart switches the sprite to Button_Heart_On. A refusal shows a dialog
		// naming the reason.
		Assert.Equal(_texture, Program.Find("HeartButton").GetComponent<tk2dSprite>().GetTextureName());
		if(_dialog != null)
			Assert.Contains(_dialog, Show("Dialog/Text"));
	}

	// 内蔵ステージは選んだ番号 (デバッグ番号が 0 以上ならそちら) の行から作る
	[Theory]
	[InlineData(3, 7, 7)]
	[InlineData(19, -1, 19)]
	public void BuiltInStage_IsBuiltFromTheChosenLine(int _select, int _debug, int _line)
	{
		EnterBuiltIn(_select);
		// The debug field is written before the 1.2 seconds pass and the stage is built. -1 leaves
		// the chosen number in use.
		Program.Set(UnityEngine.Object.FindObjectOfType<Scene_Challenge>(), "STAGE_LIST_DEBUG", _debug);
		Run("seconds 1.2");
		string data = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "ChallengeStageData.txt"))[_line];
		foreach(StageEditDataManager.EditStageObjData obj in StageEditDataManager.ConvertEditStageData(data).objData) {
			// Only objects up to SWITCH are checked: number 0 is the ball and the other is the
			// switch.
			if(obj.objNo > (int)StageEdit_Obj.OBJ_TYPE.SWITCH) continue;
			GameObject go = Program.Find(obj.objNo == 0 ? "BALL" : "SWITCH");
			// Cells are 56 units apart, with v going down. For example, h=2, v=1 gives
			// (GRID_LEFT+112, GRID_TOP-56, 0).
			Assert.Equal(new Vector3(ChallengeScene.GRID_LEFT + 56 * obj.h, ChallengeScene.GRID_TOP - 56 * obj.v, 0), go.transform.position);
		}
	}
}
