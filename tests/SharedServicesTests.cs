/*
 * Checks start-up order, scene changes with fade and loading screen, dialog button dispatch, and
 * refusal of scene requests while another is pending. The tests call the SceneManager and
 * Tk2dDialogManager singletons directly. The constructor boots a fresh engine into mOut, so the
 * start-up log is already there when a test reads it. StepSeconds advances time in whole frames,
 * and Receiver is a component whose methods dialog buttons call by name.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// 共通サービス: 起動 (Scene_Loading -> Scene_Main -> Scene_Title)、シーン遷移、ダイアログ
[Collection("Engine")]
public class SharedServicesTests
{
	StringWriter mOut = new StringWriter();

	public SharedServicesTests()
	{
		EngineHost.Reset();
		EngineHost.Out = mOut;
		Program.Boot();
	}

	static SceneManager Scenes { get { return SingletonCustom<SceneManager>.Instance; } }
	static Tk2dDialogManager Dialogs { get { return SingletonCustom<Tk2dDialogManager>.Instance; } }

	/// <summary>
	/// Rounds up, so at least _s seconds of frames always pass.
	/// </summary>
	static void StepSeconds(float _s) { Program.Frames((int)Math.Ceiling(_s / EngineHost.FrameTime)); }

	// ダイアログのボタンの送り先
	public class Receiver : MonoBehaviour
	{
		/// <summary>
		/// Counts calls to Yes, so a test can prove that a button with a null target sent nothing.
		/// </summary>
		public int mYesNum;
		void Yes() { mYesNum++; }
		/// <summary>
		/// Opens another dialog from inside a button's method.
		/// </summary>
		void OpenNext() { SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog("next"); }
	}

	[Fact]
	public void StartReachesTitleThroughLoadingAndMainWithWeightedPicture()
	{
		string log = mOut.ToString();
		int loading = log.IndexOf("scene: Scene_Loading"), main = log.IndexOf("scene: Scene_Main"), title = log.IndexOf("scene: Scene_Title");
		// The three scene lines must appear in the log in this order.
		Assert.True(0 <= loading && loading < main && main < title, log);

		// LoadingObject の重み: 0..70 -> 0, ..80 -> 1, ..85 -> 2, ..88 -> 3, ..100 -> 4
		int rand = int.Parse(log.Split('\n').First(_l => _l.StartsWith("mCreateRand = ")).Substring(14).Trim());
		// Takes the index of the first threshold at or above rand. For example, rand 82 passes 70
		// and 80 and stops at 85, which is index 2.
		int expected = Array.FindIndex(new[] { 70, 80, 85, 88, 100 }, _p => rand <= _p);
		Assert.Contains("Create No = " + expected, log);
		GameObject picture = EngineHost.FindAny("LoadingManager/Loading");
		Assert.Equal("loading_obj_" + expected, picture.GetComponent<tk2dSpriteController>().TextureName);

		// タイトルに着いたらロード画面は消え、管理クラスは残る
		Assert.False(picture.activeSelf);
		Assert.True(Scenes.CheckNowScene(SceneManager.SCENE_TYPE.TITLE));
		Assert.False(Scenes.GetFadeFlg());
		Assert.NotNull(GameObject.Find("Tk2dDialogManager"));
	}

	[Fact]
	public void SceneChangeFadesOutShowsLoadingThenLoads()
	{
		Scenes.NextScene(SceneManager.SCENE_TYPE.EDIT_SELECT, LoadingManager.FADE_TYPE.OUT);
		Assert.True(Scenes.GetFadeFlg());
		// Just before FADE_TIME the title is still loaded. 0.2 seconds later EditSelect has loaded
		// with the loading picture shown, and it disappears after LOADING_TIME.
		StepSeconds(SceneManager.FADE_TIME - 0.1f);
		Assert.Equal("Scene_Title", EngineHost.CurrentScene);

		StepSeconds(0.2f);
		Assert.Equal("Scene_EditSelect", EngineHost.CurrentScene);
		Assert.True(EngineHost.FindAny("LoadingManager/Loading").activeSelf);
		Assert.True(Scenes.CheckNowScene(SceneManager.SCENE_TYPE.EDIT_SELECT));
		Assert.True(Scenes.CheckPrevScene(SceneManager.SCENE_TYPE.TITLE));
		// 読み込んだシーンは Start から操作できる
		Assert.False(Scenes.GetFadeFlg());

		StepSeconds(SceneManager.LOADING_TIME + 0.1f);
		Assert.False(EngineHost.FindAny("LoadingManager/Loading").activeSelf);
	}

	// 送り先が null のボタンは閉じるだけで何も送らない
	[Fact]
	public void DialogButtonWithNoTargetOnlyCloses()
	{
		Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
		// The second button has a null target, and its label is "no".
		Dialogs.OpenDialog("text", new GameObject[] { receiver.gameObject, null }, new string[] { "Yes", "Yes" }, new string[] { "yes", "no" });
		Program.Run("frames 1");
		Assert.Contains("dialog: text [yes] [no]", mOut.ToString());

		Program.Run("button Dialog ClickButton 1");
		Assert.False(Dialogs.IsOpenDialog());
		Assert.Equal(0, receiver.mYesNum);
		Assert.DoesNotContain("no receiver", mOut.ToString());
	}

	[Fact]
	public void OneButtonDialogShowsOkAndNewDialogFromItsMethodStaysOpen()
	{
		Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
		// A dialog with a single target shows only an OK button.
		Dialogs.OpenDialog("first", receiver.gameObject, "OpenNext");
		Program.Run("frames 1");
		Assert.Contains("dialog: first [OK]", mOut.ToString());
		Assert.False(GameObject.Find("Dialog/Button1") != null);

		// 閉じてから送るので、送り先が開いたダイアログは残る
		Program.Run("button Dialog ClickButton 0");
		Assert.True(Dialogs.IsOpenDialog());
		Assert.Contains("dialog: next [OK]", mOut.ToString());
	}

	[Fact]
	public void RequestsWhilePendingAreRefusedAndDestroySceneDropsThem()
	{
		Scenes.NextScene(SceneManager.SCENE_TYPE.EDIT_SELECT, LoadingManager.FADE_TYPE.OUT);
		// The second request arrives while the first is pending and is refused. DestroyScene(MAX)
		// then drops the pending one, so the title stays.
		Scenes.NextScene(SceneManager.SCENE_TYPE.RANKING, LoadingManager.FADE_TYPE.OUT);
		Scenes.DestroyScene(SceneManager.SCENE_TYPE.MAX);
		Assert.False(Scenes.GetFadeFlg());
		StepSeconds(2.0f);
		Assert.Equal("Scene_Title", EngineHost.CurrentScene);

		// 取り消した後の要求は通り、前のシーンは遷移元
		Scenes.NextScene(SceneManager.SCENE_TYPE.CHALLENGE_SELECT, LoadingManager.FADE_TYPE.IN);
		// This request is refused in the same way. The previous scene follows each completed
		// change.
		Scenes.NextScene(SceneManager.SCENE_TYPE.EDIT_SELECT, LoadingManager.FADE_TYPE.OUT);
		StepSeconds(2.0f);
		Assert.Equal("Scene_ChallengeSelect", EngineHost.CurrentScene);
		Assert.True(Scenes.CheckPrevScene(SceneManager.SCENE_TYPE.TITLE));
		Scenes.NextScene(SceneManager.SCENE_TYPE.EDIT_SELECT, LoadingManager.FADE_TYPE.OUT);
		StepSeconds(2.0f);
		Assert.True(Scenes.CheckPrevScene(SceneManager.SCENE_TYPE.CHALLENGE_SELECT));
	}
}
