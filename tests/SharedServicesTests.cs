using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// 共通サービス: 起動 (Scene_Loading -> Scene_Main -> Scene_Title)、シーン遷移、ダイアログ、テキスト、タッチ、計算、状態遷移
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

	static void StepSeconds(float _s) { Program.Frames((int)Math.Ceiling(_s / EngineHost.FrameTime)); }

	// ダイアログのボタンの送り先
	public class Receiver : MonoBehaviour
	{
		public int mYesNum;
		void Yes() { mYesNum++; }
		void OpenNext() { SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog("next"); }
	}

	[Fact]
	public void StartReachesTitleThroughLoadingAndMainWithWeightedPicture()
	{
		string log = mOut.ToString();
		int loading = log.IndexOf("scene: Scene_Loading"), main = log.IndexOf("scene: Scene_Main"), title = log.IndexOf("scene: Scene_Title");
		Assert.True(0 <= loading && loading < main && main < title, log);

		// LoadingObject の重み: 0..70 -> 0, ..80 -> 1, ..85 -> 2, ..88 -> 3, ..100 -> 4
		int rand = int.Parse(log.Split('\n').First(_l => _l.StartsWith("mCreateRand = ")).Substring(14).Trim());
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

	[Theory]
	[InlineData(0, 1)]	// 送り先のメソッドが呼ばれる
	[InlineData(1, 0)]	// 送り先が null なら何も送らない
	public void DialogButtonClosesAndSendsItsMethod(int _button, int _yesNum)
	{
		Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
		Dialogs.OpenDialog("text", new GameObject[] { receiver.gameObject, null }, new string[] { "Yes", "Yes" }, new string[] { "yes", "no" });
		Program.Run("frames 1");
		Assert.Contains("dialog: text [yes] [no]", mOut.ToString());

		Program.Run("button Dialog ClickButton " + _button);
		Assert.False(Dialogs.IsOpenDialog());
		Assert.Equal(_yesNum, receiver.mYesNum);
		Assert.DoesNotContain("no receiver", mOut.ToString());
	}

	[Fact]
	public void OneButtonDialogShowsOkAndNewDialogFromItsMethodStaysOpen()
	{
		Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
		Dialogs.OpenDialog("first", receiver.gameObject, "OpenNext");
		Program.Run("frames 1");
		Assert.Contains("dialog: first [OK]", mOut.ToString());
		Assert.False(GameObject.Find("Dialog/Button1") != null);

		// 閉じてから送るので、送り先が開いたダイアログは残る
		Program.Run("button Dialog ClickButton 0");
		Assert.True(Dialogs.IsOpenDialog());
		Assert.Contains("dialog: next [OK]", mOut.ToString());
	}

	[Theory]
	[InlineData(0, "残り05時間04分03秒")]
	[InlineData(1, "05:04:03 left")]
	public void TimeLimitTextFollowsLanguage(int _language, string _expected)
	{
		PlayerPrefs.SetInt("LanguageNo", _language);
		string text = TextData.GetGameText(TextData.GAME_TEXT_TYPE.TIME_LIMIT);
		string shown;
		if(_language == 0) {
			// 日本語は '|' で4つに分けて 時・分・秒 を挟む (Scene_Challenge.UpdateTimeLeft)
			string[] part = text.Split('|');
			shown = part[0] + "05" + part[1] + "04" + part[2] + "03" + part[3];
		} else {
			shown = "05:04:03" + text;
		}
		Assert.Equal(_expected, shown);
	}

	[Fact]
	public void EveryTextHasJapaneseAndEnglish()
	{
		foreach(int language in new[] { 0, 1 }) {
			PlayerPrefs.SetInt("LanguageNo", language);
			foreach(TextData.GAME_TEXT_TYPE t in Enum.GetValues(typeof(TextData.GAME_TEXT_TYPE)))
				Assert.False(string.IsNullOrEmpty(TextData.GetGameText(t)), t.ToString());
			foreach(TextData.DIALOG_TEXT_TYPE t in Enum.GetValues(typeof(TextData.DIALOG_TEXT_TYPE)))
				Assert.False(string.IsNullOrEmpty(TextData.GetDialogText(t)), t.ToString());
			foreach(TextData.OTHER_TEXT_TYPE t in Enum.GetValues(typeof(TextData.OTHER_TEXT_TYPE)))
				Assert.False(string.IsNullOrEmpty(TextData.GetOtherText(t)), t.ToString());
		}
		PlayerPrefs.SetInt("LanguageNo", 0);
		string ja = TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.RETURN_TITLE);
		PlayerPrefs.SetInt("LanguageNo", 1);
		Assert.NotEqual(ja, TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.RETURN_TITLE));
	}

	[Fact]
	public void RequestsWhilePendingAreRefusedAndDestroySceneDropsThem()
	{
		Scenes.NextScene(SceneManager.SCENE_TYPE.EDIT_SELECT, LoadingManager.FADE_TYPE.OUT);
		Scenes.NextScene(SceneManager.SCENE_TYPE.RANKING, LoadingManager.FADE_TYPE.OUT);
		Scenes.DestroyScene(SceneManager.SCENE_TYPE.MAX);
		Assert.False(Scenes.GetFadeFlg());
		StepSeconds(2.0f);
		Assert.Equal("Scene_Title", EngineHost.CurrentScene);

		// 取り消した後の要求は通り、前のシーンは遷移元
		Scenes.NextScene(SceneManager.SCENE_TYPE.CHALLENGE_SELECT, LoadingManager.FADE_TYPE.IN);
		Scenes.NextScene(SceneManager.SCENE_TYPE.EDIT_SELECT, LoadingManager.FADE_TYPE.OUT);
		StepSeconds(2.0f);
		Assert.Equal("Scene_ChallengeSelect", EngineHost.CurrentScene);
		Assert.True(Scenes.CheckPrevScene(SceneManager.SCENE_TYPE.TITLE));
		Scenes.NextScene(SceneManager.SCENE_TYPE.EDIT_SELECT, LoadingManager.FADE_TYPE.OUT);
		StepSeconds(2.0f);
		Assert.True(Scenes.CheckPrevScene(SceneManager.SCENE_TYPE.CHALLENGE_SELECT));
	}

	[Theory]
	[InlineData(0f, 1f, 0f, 0f, -90f, 1f, 0f)]
	[InlineData(0f, 1f, 0f, 0f, -72f, 0.9511f, 0.3090f)]
	[InlineData(2f, 1f, 1f, 1f, 90f, 1f, 2f)]
	[InlineData(3f, 1f, 1f, 1f, 180f, -1f, 1f)]
	public void PosRotation2DTurnsAboutTheCentre(float _x, float _y, float _cx, float _cy, float _deg, float _ex, float _ey)
	{
		Vector3 pos = CalcManager.PosRotation2D(new Vector3(_x, _y, 5f), new Vector3(_cx, _cy, 0f), _deg, CalcManager.AXIS.Z);
		Assert.Equal(_ex, pos.x, 3);
		Assert.Equal(_ey, pos.y, 3);
		Assert.Equal(5f, pos.z, 3);
	}

	[Theory]
	[InlineData(240f, 320f, true)]
	[InlineData(160f, 280f, true)]
	[InlineData(260f, 300f, false)]
	[InlineData(200f, 330f, false)]
	public void TouchHitsOnlyInsideTheCollider(float _x, float _y, bool _hit)
	{
		GameObject box = new GameObject("Box");
		box.transform.position = new Vector3(200f, 300f, 0f);
		box.AddComponent<BoxCollider2D>().size = new Vector2(100f, 50f);
		EngineHost.TouchDown(_x, _y);
		EngineHost.Step(1);
		TouchManager touch = SingletonCustom<TouchManager>.Instance;
		Assert.Equal(_hit, touch.CheckHitObject(box, 0));
		Assert.Equal(new Vector3(_x, _y, 0f), touch.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0));
	}

	// 状態遷移: 初期化は1回、待ち時間の間は止まる、時間のリセット
	public class StateProbe : StateBaseClass
	{
		public int mInitNum, mUpdateNum;
		public float mTimeAtSecond = -1f;
		public override void Init() { SetState(First, FirstUpdate, true); mIntervalTime = 0.5f; }
		void First() { mInitNum++; }
		void FirstUpdate() { if(++mUpdateNum == 3) SetState(Second, true); }
		void Second() { mTimeAtSecond = mStateTime; SetState(null, false); }
	}

	[Fact]
	public void StateRunsInitOnceAfterTheIntervalAndResetsItsTime()
	{
		StateProbe probe = new GameObject("Probe").AddComponent<StateProbe>();
		StepSeconds(0.4f);
		Assert.Equal(0, probe.mInitNum);
		StepSeconds(0.2f);
		Assert.Equal(1, probe.mInitNum);
		StepSeconds(0.2f);
		Assert.Equal(1, probe.mInitNum);
		Assert.Equal(3, probe.mUpdateNum);
		Assert.Equal(EngineHost.FrameTime, probe.mTimeAtSecond, 4);
	}

	[Fact]
	public void SaveDataKeepsPointsAndBestTimePerStage()
	{
		Assert.True(GameSaveData.GetChallengeBestTime(3) > 3599f);
		GameSaveData.SetChallengeBestTime(3, 12.34f);
		Assert.Equal(12.34f, GameSaveData.GetChallengeBestTime(3));
		Assert.True(GameSaveData.GetChallengeBestTime(4) > 3599f);

		GameSaveData.AddGamePoint(1000);
		GameSaveData.ReduceGamePoint(100);
		Assert.Equal(900, GameSaveData.GetGamePoint());
	}
}
