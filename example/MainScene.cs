// "Scene_Loading", "Scene_Main" and "Scene_Title", built as their scene files would be.
// Scene_Main holds the shared managers (kept across scenes) and the loading screen, then moves on
// to the title; the title's own scripts are not in src/, so Scene_Title is empty.
using UnityEngine;

public static class MainScene
{
	// ダイアログのボタンの数 (2 つまで使われる)
	public const int DIALOG_BUTTON_NUM = 2;

	// Scene_Loading: 起きるとすぐに Scene_Main を読む
	public static void BuildLoading()
	{
		new GameObject("Scene_Loading").AddComponent<Scene_Loading>();
	}

	// Scene_Main: 管理クラスとロード画面
	public static void BuildMain()
	{
		new GameObject("DebugManager").AddComponent<DebugManager>();
		new GameObject("SceneManager").AddComponent<SceneManager>();
		// 音はないので名前だけの音
		AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
		Program.Set(audio, "mBgmClip", new[] { AudioClip.Create("bgm_menu"), AudioClip.Create("bgm_challenge_1"), AudioClip.Create("bgm_challenge_2") });
		Program.Set(audio, "mSeClip", new[] { AudioClip.Create("se_button"), AudioClip.Create("se_switch"), AudioClip.Create("se_camera") });
		new GameObject("TouchManager").AddComponent<TouchManager>();

		// ロード画面 (表示されたときに LoadingObject が絵を選ぶ)
		GameObject loadingManager = new GameObject("LoadingManager");
		GameObject loading = Program.Child(loadingManager, "Loading");
		tk2dSprite loadingSprite = loading.AddComponent<tk2dSprite>();
		for(int i = 0; i < 5; ++i)
			loadingSprite.spriteNames.Add("loading_obj_" + i);
		Program.Set(loading.AddComponent<LoadingObject>(), "mSprite", loading.AddComponent<tk2dSpriteController>());
		Program.Set(loadingManager.AddComponent<LoadingManager>(), "mLoadingObject", loading);

		// ダイアログ: "Dialog" の下に 枠、文章 "Text"、ボタン "Button0", "Button1" (文字 "Label")、背景の板
		GameObject dialogManager = new GameObject("Tk2dDialogManager");
		GameObject dialogObj = Program.Child(dialogManager, "Dialog");
		Tk2dDialog dialog = dialogObj.AddComponent<Tk2dDialog>();
		GameObject backFade = Program.Child(dialogObj, "BackFade");
		backFade.AddComponent<tk2dSprite>();
		GameObject frame = Program.Child(dialogObj, "Frame");
		frame.AddComponent<tk2dSlicedSprite>();
		Program.Set(dialog, "mFrame", frame.AddComponent<tk2dSlicedController>());
		Program.Set(dialog, "mText", Program.Child(dialogObj, "Text").AddComponent<TextMesh>());
		GameObject[] buttons = new GameObject[DIALOG_BUTTON_NUM];
		TextMesh[] labels = new TextMesh[DIALOG_BUTTON_NUM];
		for(int i = 0; i < DIALOG_BUTTON_NUM; ++i) {
			buttons[i] = Program.Child(dialogObj, "Button" + i);
			buttons[i].transform.localPosition = new Vector3(-130.0f + 260.0f * i, -100.0f, 0.0f);
			buttons[i].AddComponent<tk2dSprite>();
			buttons[i].AddComponent<tk2dButton>();
			labels[i] = Program.Child(buttons[i], "Label").AddComponent<TextMesh>();
		}
		Program.Set(dialog, "mButton", buttons);
		Program.Set(dialog, "mButtonText", labels);
		Program.Set(dialog, "mBackFade", backFade);
		Program.Set(dialogManager.AddComponent<Tk2dDialogManager>(), "mDialog", dialog);
		backFade.SetActive(false);
		dialogObj.SetActive(false);

		// 起動が済んだらタイトルへ
		new GameObject("Scene_Main").AddComponent<MainSceneStart>();
	}

	// Scene_Title: タイトルのスクリプトは src/ に無いので空
	public static void BuildTitle()
	{
	}
}

// Scene_Main のスクリプト (src/ に無い部分の代わり): 最初のフレームでタイトルへ進む
public class MainSceneStart : MonoBehaviour
{
	void Start()
	{
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.TITLE, LoadingManager.FADE_TYPE.OUT);
	}
}
