/*
 * Drives the community menu scene with text commands sent to Program.Run, and checks its dialogs,
 * points, hearts, chosen stage and scene changes against the save data, NiftyNetwork and
 * NiftyServer. The constructor gives each test a fresh engine: it resets the host, routes output
 * into mOut and boots. Dispose puts the old writer back and resets NiftyServer. The shared
 * "Engine" collection keeps these tests from running in parallel with other engine tests. Most
 * tests call Enter, press buttons, advance frames or seconds, and answer dialogs through Yes and
 * No.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// コミュニティメニュー (Scene_EditMode)、サーバーとの通信 (NiftyNetwork)、ハートとポイント
[Collection("Engine")]
public class EditModeTests : IDisposable
{
	/// <summary>
	/// Collects the engine's output for the test. Challenge_Notice searches it for "OpenURL".
	/// </summary>
	readonly StringWriter mOut = new StringWriter();
	/// <summary>
	/// Read while the field is initialised, before the constructor replaces EngineHost.Out, so
	/// Dispose can restore the writer that was active before this test.
	/// </summary>
	readonly TextWriter mOldOut = EngineHost.Out;

	public EditModeTests()
	{
		EngineHost.Reset();
		// Output is redirected before Boot, so messages written during start-up also land in mOut.
		EngineHost.Out = mOut;
		Program.Boot();
	}

	public void Dispose()
	{
		EngineHost.Out = mOldOut;
		// Tests change the server through "server" commands and NiftyServer.EndGame. Resetting it
		// here stops those settings carrying into the next test.
		NiftyServer.Reset();
	}

	/// <summary>
	/// Sends each line to Program.Run in the order given.
	/// </summary>
	static void Run(params string[] _lines) { foreach(string line in _lines) Program.Run(line); }

	// ヘルプ済みで入る
	static void Enter(params string[] _before)
	{
		Run("pref STARTING_EDIT_MODE int 1");
		// The caller's lines run before the scene loads, so their prefs and server settings are
		// already in place when the menu starts. The three frames after loading give the menu time
		// to show its entry dialog or balloon.
		Run(_before);
		Run("scene EDIT_MODE", "frames 3");
	}

	static string Dialog()
	{
		GameObject text = GameObject.Find("Dialog/Text");
		// Returns null when no dialog text object exists. Tests use this to assert that no dialog
		// opened.
		return text == null ? null : text.GetComponent<TextMesh>().text;
	}

	static string Text(TextData.DIALOG_TEXT_TYPE _type) { return TextData.GetDialogText(_type); }
	static void Yes() { Run("button Dialog ClickButton 0", "frames 2"); }
	static void No() { Run("button Dialog ClickButton 1", "frames 2"); }

	static string Sprites(string _name)
	{
		// Joins the texture names of every tk2d sprite under the object, in child order. For
		// example, 1000 points read as "number_1 number_0 number_0 number_0".
		return string.Join(" ", GameObject.Find(_name).GetComponentsInChildren<tk2dBaseSprite>().Select(_s => _s.GetTextureName()));
	}

	/// <summary>
	/// Counts the heart sprites shown in HeartList, so the display can be compared with the stored
	/// heart count.
	/// </summary>
	static int Hearts() { return GameObject.Find("HeartList").GetComponentsInChildren<tk2dBaseSprite>().Length; }

	// お知らせを読み、昨日 1〜100 位なら 1000 ポイントを一度だけ、ポイント表示、日が変わると吹き出し
	[Fact]
	public void Entering_PaysYesterdayRankOnce_ShowsPointsAndBalloon()
	{
		// Rank 5 lies inside 1 to 100, so the first entry shows the reward dialog, pays 1000
		// points and shows the balloon.
		Enter("server rank 5");
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.RANKIN_REWARD), Dialog());
		Assert.Equal(1000, GameSaveData.GetGamePoint());
		Assert.Equal("number_1 number_0 number_0 number_0", Sprites("HavePoint"));
		Assert.NotNull(GameObject.Find("BattleBallon"));
		Yes();

		// Entering again on the same day shows no dialog and leaves the points at 1000, so the
		// reward is paid only once.
		Run("scene TITLE", "scene EDIT_MODE", "frames 3");
		Assert.Null(Dialog());
		Assert.Equal(1000, GameSaveData.GetGamePoint());

		// 今日チャレンジを選んだ後は吹き出しなし、日が変わると出る
		Run("pref PREF_SAVE_SELECT_CHALLENGE int 1", "scene TITLE", "scene EDIT_MODE");
		Assert.Null(GameObject.Find("BattleBallon"));
		// (Day % 28) + 1 is always a valid day of the month and never equals today's day. For
		// example, day 28 gives 1 and day 31 gives 4, so the scene sees a changed day.
		Run("pref SAVE_DAY int " + (DateTime.Now.Day % 28 + 1), "scene TITLE", "scene EDIT_MODE");
		Assert.NotNull(GameObject.Find("BattleBallon"));
	}

	// ランダム・おすすめ・かんたん・むずかしい・新作でステージを見つけ、保存してプレイへ
	[Fact]
	public void FindButtons_StoreTheStageAndOpenThePlayScene()
	{
		var buttons = new Dictionary<string, StageEditDataManager.EDHIT_MODE> {
			{ "ClickRandom", StageEditDataManager.EDHIT_MODE.RANDOM }, { "ClickRecommended", StageEditDataManager.EDHIT_MODE.RECOMMENDED },
			{ "ClickEasy", StageEditDataManager.EDHIT_MODE.EASY }, { "ClickHard", StageEditDataManager.EDHIT_MODE.HARD },
			{ "ClickNew", StageEditDataManager.EDHIT_MODE.NEW } };
		foreach(var b in buttons) {
			// Each button gets a fresh entry and a cleared stage id, so the id checked below can
			// only come from this click.
			Enter();
			StageEditDataManager.SetEditStageId(string.Empty);
			Run("button Scene_EditMode " + b.Key);
			// Checked right after the click, before any time passes, to show that a request is in
			// flight.
			Assert.True(NiftyNetwork.Instance.GetAccessFlg());
			Run("seconds 2");
			Assert.Equal("Scene_Challenge", EngineHost.CurrentScene);
			Assert.Equal(b.Value, StageEditDataManager.GetEditModeType());
			// Looks up the stored id with GetStage("t", ...). The stored data and name must match
			// that stage.
			NiftyServer.Stage stage = NiftyServer.GetStage("t", StageEditDataManager.GetEditStageId());
			Assert.Equal(stage.data, StageEditDataManager.GetEditStageData());
			Assert.Equal(stage.name, StageEditDataManager.GetEditStageName());
		}
	}

	// マイリスト: 空なら NO_MYLIST、あれば最初のステージ
	[Fact]
	public void MyList_EmptyTellsSo_ElsePlaysTheFirstFavourite()
	{
		// The user id "me" ties the EndGame calls below to this player.
		Enter("pref NIFTY_USER_ID string me");
		Run("button Scene_EditMode ClickMyList");
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.NO_MYLIST), Dialog());
		Yes();

		// Gives "me" two favourites, 10006 and then 10002. After re-entering, the menu should play
		// 10006, report a list size of 2, and leave the recommend index at 1.
		NiftyServer.EndGame("me", "10006", 1, false, string.Empty, true);
		NiftyServer.EndGame("me", "10002", 1, false, string.Empty, true);
		Run("scene TITLE", "scene EDIT_MODE", "frames 3", "button Scene_EditMode ClickMyList", "seconds 2");
		Assert.Equal("Scene_Challenge", EngineHost.CurrentScene);
		Assert.Equal(StageEditDataManager.EDHIT_MODE.MYLIST, StageEditDataManager.GetEditModeType());
		Assert.Equal("10006", StageEditDataManager.GetEditStageId());
		Assert.Equal(1, NiftyNetwork.Instance.GetRecommendIndex());
		Assert.Equal(2, NiftyNetwork.Instance.GetmyListNum());
	}

	// ID で探す: 未入力、知らない ID、新しいバージョン、見つかる
	[Fact]
	public void SearchById_TellsEmptyUnknownAndNewer_OpensAKnownStage()
	{
		Enter();
		// Starting a search with an empty field only asks for input.
		Run("button Scene_EditMode ClickSearch", "button Scene_EditMode ClickSearchStart");
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.PLEASE_ENTER_CHARACTER), Dialog());
		Yes();
		// An unknown id gives ID_DIFFERENT. 10009 gives NOT_CORRESPOND_STAGE. 10004 opens the
		// stage "迷路", whose clear rate is formatted with two decimals as "10.00".
		Run("type StageIDInputField 99999", "frames 1", "button Scene_EditMode ClickSearchStart", "frames 2");
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.ID_DIFFERENT), Dialog());
		Yes();
		Run("type StageIDInputField 10009", "frames 1", "button Scene_EditMode ClickSearchStart", "frames 2");
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.NOT_CORRESPOND_STAGE), Dialog());
		Yes();
		Run("type StageIDInputField 10004", "frames 1", "button Scene_EditMode ClickSearchStart", "seconds 2");
		Assert.Equal("Scene_Challenge", EngineHost.CurrentScene);
		Assert.Equal(StageEditDataManager.EDHIT_MODE.SEARCH, StageEditDataManager.GetEditModeType());
		Assert.Equal("迷路", StageEditDataManager.GetEditStageName());
		Assert.Equal("10.00", StageEditDataManager.GetEditClearPercent());
	}

	// チャレンジ: 初回はヘルプ、次はハートを 1 つ使って今期のチャレンジステージへ
	[Fact]
	public void Challenge_FirstShowsHelp_ThenTakesAHeartAndOpensTodaysStage()
	{
		Enter();
		Run("button Scene_EditMode ClickChallenge");
		// The first press shows help and spends no heart, so the count is still 5.
		Assert.True(Scene_EditHelp.Instance.IsShow());
		Assert.Equal(5, StageEditDataManager.GetHeartNum());
		Run("button Scene_EditHelp ClickNextPage", "button Scene_EditHelp ClickNextPage");

		Run("button Scene_EditMode ClickChallenge");
		Assert.Equal(4, StageEditDataManager.GetHeartNum());
		Assert.Equal(4, Hearts());
		// 見つかった後の演出の待ちに押しても、もうハートは減らない
		Run("seconds 1.5", "button Scene_EditMode ClickChallenge");
		Assert.Equal(4, StageEditDataManager.GetHeartNum());
		// After six seconds the challenge scene is open on stage 10003, with time left in the
		// current period.
		Run("seconds 6");
		Assert.Equal("Scene_Challenge", EngineHost.CurrentScene);
		Assert.Equal(StageEditDataManager.EDHIT_MODE.CHALLENGE, StageEditDataManager.GetEditModeType());
		Assert.Equal("10003", StageEditDataManager.GetEditStageId());
		Assert.True(NiftyNetwork.Instance.GetTimeLeft() > TimeSpan.Zero);
	}

	// ハートがない: 動画で全回復 (100 ポイント)
	[Fact]
	public void Challenge_NoHearts_VideoRestoresAllForAHundredPoints()
	{
		// STARTING_CHALLENGE_MODE 1 skips the challenge help. Zero hearts and 300 points set up
		// the shortage case.
		Enter("pref STARTING_CHALLENGE_MODE int 1", "pref CHALLENGE_HEART_NUM int 0", "pref SAVE_GAME_POINT int 300");
		Assert.Equal(0, Hearts());
		Run("button Scene_EditMode ClickChallenge");
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.HEART_SHORTAGE_VIDEO_AD), Dialog());
		// Accepting the video restores every heart for 100 points, so 300 drops to 200.
		Yes();
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.FULL_RECOVERY_HEART), Dialog());
		Assert.Equal(200, GameSaveData.GetGamePoint());
		Yes();
		Assert.Equal(5, Hearts());
		Assert.Equal(5, StageEditDataManager.GetHeartNum());
	}

	// ポイント払い: ちょうど 100 で足り、99 では足りない
	[Theory]
	[InlineData(100, true)]
	[InlineData(99, false)]
	public void Challenge_NoHearts_PointPaymentAndShortage(int _points, bool _paid)
	{
		Enter("pref STARTING_CHALLENGE_MODE int 1", "pref CHALLENGE_HEART_NUM int 0", "pref SAVE_GAME_POINT int " + _points);
		Run("button Scene_EditMode ClickChallenge");
		// Refusing the video offer leads to the point payment offer.
		No();
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.HEART_SHORTAGE_POINT), Dialog());
		Yes();
		// Exactly 100 points pays, leaves 0 and opens the challenge. 99 points shows
		// POINT_SHORTAGE, keeps all 99 points and stays on the menu.
		Assert.Equal(_paid ? null : Text(TextData.DIALOG_TEXT_TYPE.POINT_SHORTAGE), Dialog());
		Assert.Equal(_paid ? 0 : _points, GameSaveData.GetGamePoint());
		// Removing "number_" and the spaces rebuilds the shown number from the sprite names. For
		// example, "number_9 number_9" becomes "99".
		Assert.Equal((_paid ? 0 : _points).ToString(), Sprites("HavePoint").Replace("number_", "").Replace(" ", ""));
		Run("seconds 6");
		Assert.Equal(_paid ? "Scene_Challenge" : "Scene_EditMode", EngineHost.CurrentScene);
	}

	// お知らせ: 1 はメッセージの後チャレンジ、2 はメッセージだけ、古いアプリは更新を促す
	[Theory]
	[InlineData("server notice 1 予告", "予告", "Scene_Challenge")]
	[InlineData("server notice 2 メンテナンス中", "メンテナンス中", "Scene_EditMode")]
	[InlineData("server version 2", null, "Scene_EditMode")]
	public void Challenge_Notice(string _setting, string _message, string _scene)
	{
		Enter("pref STARTING_CHALLENGE_MODE int 1", _setting);
		Run("button Scene_EditMode ClickChallenge");
		// Notice 1 shows its message and then goes on to the challenge, spending one heart. Notice
		// 2 shows its message only. Server version 2 asks for an app update instead.
		Assert.Equal(_message ?? Text(TextData.DIALOG_TEXT_TYPE.PLEASE_APP_UPDATE), Dialog());
		Yes();
		Run("seconds 6");
		Assert.Equal(_scene, EngineHost.CurrentScene);
		Assert.Equal(_scene == "Scene_Challenge" ? 4 : 5, StageEditDataManager.GetHeartNum());
		// "OpenURL" appears in the output only in the update case, which is the case where
		// _message is null.
		Assert.Equal(_message == null, mOut.ToString().Contains("OpenURL"));
	}

	// チャレンジマークはランキング、他のボタンはその先へ
	[Theory]
	[InlineData("ClickChallengeMark", "Scene_Ranking")]
	[InlineData("ClickBallSelect", "Scene_BallRelease")]
	[InlineData("ClickEditSelect", "Scene_EditSelect")]
	[InlineData("ClickTitle", "Scene_Title")]
	public void Buttons_MoveToTheirScenes(string _button, string _scene)
	{
		Enter("pref STARTING_CHALLENGE_MODE int 1");
		// After 1.5 seconds each button has reached its scene, and no heart has been spent.
		Run("button Scene_EditMode " + _button, "seconds 1.5");
		Assert.Equal(_scene, EngineHost.CurrentScene);
		Assert.Equal(5, StageEditDataManager.GetHeartNum());
	}

	[Fact]
	public void Help_ShowsAllPages()
	{
		Enter();
		Run("button Scene_EditMode ClickHelp");
		Assert.True(Scene_EditHelp.Instance.IsShow());
		// Four page turns close the help opened from the menu button.
		for(int i = 0; i < 4; ++i)
			Run("button Scene_EditHelp ClickNextPage");
		Assert.False(Scene_EditHelp.Instance.IsShow());
	}

	// 通信失敗: もう一度聞く / タイトルへ戻るか聞く
	[Fact]
	public void FailedCall_RetriesOrOffersTheTitle()
	{
		// With failures on, the entry request fails and shows the retry dialog. Failures are
		// switched off before Yes, so the retry succeeds and no dialog is left.
		Enter("server fail on");
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT_RETRY), Dialog());
		Run("server fail off");
		Yes();
		Assert.Null(Dialog());

		Run("server fail on", "scene TITLE", "scene EDIT_MODE", "frames 3");
		// Refusing the retry asks whether to return to the title. Yes returns there after 1.5
		// seconds.
		No();
		Assert.Equal(Text(TextData.DIALOG_TEXT_TYPE.RETURN_TITLE), Dialog());
		Yes();
		Run("seconds 1.5");
		Assert.Equal("Scene_Title", EngineHost.CurrentScene);
	}

	// 報酬は 1〜100 位だけ
	[Theory]
	[InlineData(100, 1000)]
	[InlineData(101, 0)]
	public void RankReward_OnlyForRanksOneToHundred(int _rank, int _points)
	{
		// Rank 100 is the last rank that is paid. Rank 101 gets nothing.
		Enter("server rank " + _rank);
		Assert.Equal(_points, GameSaveData.GetGamePoint());
	}

	// 表示と保存のハートは 0〜5
	[Fact]
	public void Hearts_StayWithinZeroToFive()
	{
		Enter("pref CHALLENGE_HEART_NUM int 2");
		HeartListManager hearts = GameObject.Find("HeartList").GetComponent<HeartListManager>();
		// Taking 3 from 2 hearts stops at 0. Adding 7 stops at 5. Both the stored count and the
		// shown sprites follow these limits.
		hearts.ReduceHeart(3, true);
		Assert.Equal(0, StageEditDataManager.GetHeartNum());
		Assert.Equal(0, Hearts());
		hearts.AddHeart(7, true);
		Assert.Equal(5, StageEditDataManager.GetHeartNum());
		Assert.Equal(5, Hearts());
		Run("frames 2");
		// The two extra frames let the heart display update. No engine error may be logged during
		// them.
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}
