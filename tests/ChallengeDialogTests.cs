/*
 * Drives the challenge play scene's dialogs through text commands given to Program.Run: pausing,
 * screenshots behind the storage permission, ranking entry and stage upload. Each test gets a
 * fresh engine from the constructor, which resets EngineHost, sets the permission helper back to
 * granting, clears its request log and the last shared text, sends EngineHost output into a
 * StringWriter and boots. Tests then look in that output for the "dialog: ..." lines the game
 * prints. Dispose restores the earlier writer and the grant mode, because these are statics shared
 * with other test classes. The helpers StartBuiltInStage, ClearChallengeStage and UploadTestStage
 * bring the scene to the point each test checks.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Scene_Challenge のダイアログ: ポーズと再開、スクリーンショットと許可、ランキング登録、アップロード
[Collection("Engine")]
public class ChallengeDialogTests : IDisposable
{
	/// <summary>
	/// Collects everything written through EngineHost.Out, so asserts can search the printed dialog
	/// texts.
	/// </summary>
	readonly StringWriter mOut = new StringWriter();
	/// <summary>
	/// Captured by the field initializer, which runs before the constructor swaps in mOut, so
	/// Dispose can put the earlier writer back.
	/// </summary>
	readonly TextWriter mOldOut = EngineHost.Out;

	public ChallengeDialogTests()
	{
		EngineHost.Reset();
		// The permission mode, its request log and the last share are static and would carry over
		// from the previous test, so they are cleared before booting.
		RuntimePermissionHelper.Mode = RuntimePermissionHelper.MODE.GRANT;
		RuntimePermissionHelper.Requested.Clear();
		ShareSheet.LastText = null;
		EngineHost.Out = mOut;
		Program.Boot();
	}

	public void Dispose()
	{
		EngineHost.Out = mOldOut;
		RuntimePermissionHelper.Mode = RuntimePermissionHelper.MODE.GRANT;
	}

	/// <summary>
	/// Each line is one command, run in the order given.
	/// </summary>
	static void Run(params string[] _lines)
	{
		foreach(string line in _lines)
			Program.Run(line);
	}

	// 内蔵ステージに入ってタッチで始める
	static void StartBuiltInStage()
	{
		// 320,568 is the centre of the 640x1136 screen (640/2, 1136/2). The frames before the
		// touch let the scene reach its wait for a touch.
		Run("scene CHALLENGE", "frames 5", "down 320 568", "up 320 568", "frames 2");
	}

	static bool Active(string _name) { return GameObject.Find(_name) != null; }

	[Fact]
	public void Pause_ByButtonAndEscape_StopsAndResumesTheGame()
	{
		StartBuiltInStage();
		// Starting state is unpaused, so the pause flag seen below comes from the button.
		Assert.False(StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME));

		Run("button Scene_Challenge ClickPauseButton", "frames 1");
		Assert.True(Active("Scene_Challenge/Pause"));
		Assert.True(StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME));
		Run("button Pause ClickResumeButton", "frames 1");
		Assert.False(Active("Scene_Challenge/Pause"));
		Assert.False(StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME));

		// Escape works as the same toggle: the first press opens the pause and the second closes
		// it and clears the flag.
		Run("key Escape");
		Assert.True(Active("Scene_Challenge/Pause"));
		Run("key Escape");
		Assert.False(Active("Scene_Challenge/Pause"));
		Assert.False(StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME));
	}

	[Fact]
	public void ScreenShot_Granted_ShowsThePictureAndShares()
	{
		StartBuiltInStage();
		// With GRANT mode set in the constructor, the shot is taken straight away and its dialog
		// is up within two frames.
		Run("button Scene_Challenge ClickScreenShotButton", "frames 2");
		Assert.True(ScreenShotManager.Instance.IsShowDialog());

		Run("button ScreenShotManager ClickShare", "frames 1");
		Assert.False(ScreenShotManager.Instance.IsShowDialog());
		// Sharing closes the dialog and gives the share sheet the localized share text, the store
		// URL and a picture as wide as the screen.
		Assert.Equal(TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.SHARE_MAIN), ShareSheet.LastText);
		Assert.Equal(TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.STORE_URL), ShareSheet.LastUrl);
		Assert.Equal(Screen.width, ShareSheet.LastPicture.width);
	}

	[Fact]
	public void ScreenShot_Asked_RequestsThenShootsWhenGrantedOnReturn()
	{
		StartBuiltInStage();
		// In ask mode the button only records one storage permission request, and no shot is taken
		// yet.
		Run("permission ask", "button Scene_Challenge ClickScreenShotButton", "frames 2");
		Assert.Equal(new[] { "android.permission.WRITE_EXTERNAL_STORAGE" }, RuntimePermissionHelper.Requested);
		Assert.False(ScreenShotManager.Instance.IsShowDialog());

		// 端末の確認で許可してアプリに戻る
		Run("permission grant", "resume", "frames 2");
		// On resume with the permission now granted, the deferred shot is taken.
		Assert.True(ScreenShotManager.Instance.IsShowDialog());
	}

	[Fact]
	public void ScreenShot_RefusedForGood_OffersTheSettings()
	{
		StartBuiltInStage();
		// In never mode nothing is requested. A dialog offering the settings screen is printed
		// instead.
		Run("permission never", "button Scene_Challenge ClickScreenShotButton", "frames 1");
		Assert.Empty(RuntimePermissionHelper.Requested);
		Assert.Contains("dialog: " + TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.SCREENSHOT_PERMISSION_OPEN_SETTINGS), mOut.ToString());

		// Button 0 of that dialog prints the device line for opening the app settings, and no
		// screenshot dialog follows.
		Run("button Dialog ClickButton 0", "frames 1");
		Assert.Contains("[端末] アプリの設定画面を開く", mOut.ToString());
		Assert.False(ScreenShotManager.Instance.IsShowDialog());
	}

	// 今期のチャレンジステージ (ボールとスイッチ) を遊んでクリアする: 記録が無いので登録ダイアログが出る
	static void ClearChallengeStage()
	{
		// メニューがするように今期のステージを受け取る
		SingletonCustom<NiftyNetwork>.Instance.CallChallengeStage(false, _v => { });
		// The stage is entered in CHALLENGE edit mode with this stage data. After the touch, the
		// contact command reports the ball on the switch.
		Run("frames 2", "pref EDIT_MODE_TYPE int " + (int)StageEditDataManager.EDHIT_MODE.CHALLENGE,
			"pref EDIT_STAGE_DATA string 4.0.0.0.0,4.9.1.0.0|0|1",
			"scene CHALLENGE", "seconds 2", "down 320 568", "up 320 568", "frames 2",
			"contact Stage/ObjectAnchor/BALL SWITCH", "seconds 1");
	}

	static NiftyServer.RankRow MyRow()
	{
		// The ranking is read as the saved NIFTY_USER_ID. myRow is null while that user has sent
		// no rank, which SendRankFailed checks.
		return NiftyServer.GetRanking(PlayerPrefs.GetString("NIFTY_USER_ID", string.Empty), true).myRow;
	}

	[Fact]
	public void Entry_EmptyNameIsAskedAgain_ThenTheRankIsSent()
	{
		ClearChallengeStage();
		Assert.True(Active("RankingEntryDialog/EntryDialog"));

		// The name after EntryNameInput is blank. Entry refuses it with PLEASE_ENTER_CHARACTER and
		// hides the entry dialog until that dialog's button 0 brings it back.
		Run("type EntryNameInput  ", "button RankingEntryDialog ClickEntry", "frames 1");
		Assert.Contains("dialog: " + TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.PLEASE_ENTER_CHARACTER), mOut.ToString());
		Assert.False(Active("RankingEntryDialog/EntryDialog"));
		Run("button Dialog ClickButton 0", "frames 1");
		Assert.True(Active("RankingEntryDialog/EntryDialog"));

		// One step back from the starting flag gives the last one, NATIONAL_FLAG_NUM - 1, which is
		// the country the assert below expects.
		Run("type EntryNameInput Taro", "button RankingEntryDialog ClickFlagPrev", "button RankingEntryDialog ClickEntry", "seconds 1");
		Assert.Equal("Taro", MyRow().userName);
		Assert.Equal(StageEditDataManager.NATIONAL_FLAG_NUM - 1, MyRow().country);
		Assert.Equal("Taro", StageEditDataManager.GetUserName());
		// After the rank is sent, the scene moves on to the ranking within two more seconds.
		Run("seconds 2");
		Assert.Equal("Scene_Ranking", EngineHost.CurrentScene);
	}

	[Fact]
	public void SendRankFailed_YesSendsItAgain()
	{
		ClearChallengeStage();
		// Server failure is on only for the entry. The retry dialog's newlines are printed as " /
		// ".
		Run("type EntryNameInput Taro", "server fail on", "button RankingEntryDialog ClickEntry", "seconds 1");
		Assert.Contains("dialog: " + TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT_RETRY).Replace("\n", " / "), mOut.ToString());
		Run("server fail off");
		// While failing, nothing reached the server.
		Assert.Null(MyRow());

		// Button 0 of the retry dialog sends the same name again, and with the server back it
		// arrives.
		Run("button Dialog ClickButton 0", "seconds 1");
		Assert.Equal("Taro", MyRow().userName);
	}

	// エディタのテストプレイ (TEST) からアップロードする
	static void UploadTestStage()
	{
		// TEST mode with the saved name Mine. Upload asks for confirmation first; its button 0
		// opens the name field filled with the saved name.
		Run("pref EDIT_MODE_TYPE int " + (int)StageEditDataManager.EDHIT_MODE.TEST, "pref EDIT_STAGE_NAME string Mine",
			"pref EDIT_STAGE_DATA string 4.0.0.0.0,4.9.1.0.0|0|1",
			"scene CHALLENGE", "seconds 2", "down 320 568", "up 320 568", "frames 2",
			"button Scene_Challenge ClickUploadButton", "button Dialog ClickButton 0", "frames 1");
		Assert.Equal("Mine", Program.Find("StageNameInput").GetComponent<UnityEngine.UI.InputField>().text);
		// The stage is renamed to Slope before deciding, and the shared text later has to contain
		// this name.
		Run("type StageNameInput Slope", "button UploadDialog ClickDecide", "seconds 1");
	}

	[Fact]
	public void Upload_TakesTheName_ShowsTheStageId_YesShares()
	{
		UploadTestStage();
		// The id from the server is kept in the player's own stage list at the edit stage number.
		// The upload dialog returns the same id and shows it as ID[...].
		string id = SingletonCustom<NiftyNetwork>.Instance.myStageData.stageList[StageEditDataManager.GetEditStageNo()].stageId;
		Assert.NotEqual(string.Empty, id);
		Assert.Equal(id, SingletonCustom<UploadDialogManager>.Instance.GetStageID());
		Assert.Contains("ID[" + id + "]", string.Join(" ", Program.Texts(Program.Find("UploadDialog"))));

		// Yes on the completion dialog leads to the screenshot share. The text carries the new
		// name and the bracketed id, and the game is left unpaused.
		Run("button UploadDialog ClickYes", "frames 2", "button ScreenShotManager ClickShare", "frames 2");
		Assert.Contains("Slope", ShareSheet.LastText);
		Assert.Contains("[" + id + "]", ShareSheet.LastText);
		Assert.False(StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME));
	}

	// シェアの前の許可: 確認して許可 / 確認して拒否 / 今後表示しない (設定画面へのダイアログ)
	[Theory]
	[InlineData("ask", "grant", true)]
	[InlineData("ask", "ask", false)]
	[InlineData("never", "never", false)]
	public void UploadShare_WaitsForThePermission(string _mode, string _answer, bool _shot)
	{
		UploadTestStage();
		// Cases: ask then grant takes the shot; ask answered by ask again takes none; never only
		// offers the settings.
		Run("permission " + _mode, "button UploadDialog ClickYes", "frames 2");
		Assert.False(ScreenShotManager.Instance.IsShowDialog());
		// The game stays paused only while a permission question is pending, that is in ask mode.
		Assert.Equal(_mode == "ask", StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME));

		Run("permission " + _answer, "resume", "frames 2");
		Assert.Equal(_shot, ScreenShotManager.Instance.IsShowDialog());
		// Only never mode prints the settings dialog.
		Assert.Equal(_mode == "never", mOut.ToString().Contains("dialog: " + TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.SCREENSHOT_PERMISSION_OPEN_SETTINGS)));
	}
}
