// "Scene_EditMode": the community-stage menu, built as its scene file would be.
using UnityEngine;
using UnityEngine.UI;

public static class EditModeScene
{
	// メインページのボタン (名前, 位置)
	static readonly (string name, float x, float y)[] MAIN_BUTTONS = {
		("RandomButton", -150, 250), ("RecommendedButton", 150, 250), ("EasyButton", -150, 100), ("HardButton", 150, 100),
		("NewButton", -150, -50), ("MyListButton", 150, -50), ("SearchButton", 0, -200), ("ChallengeButton", 0, 420),
		("ChallengeMarkButton", 230, 480), ("EditSelectButton", -200, -400), ("BallSelectButton", 200, -400),
		("HelpButton", 280, 580), ("TitleButton", -280, 580),
	};

	public static void Build()
	{
		GameObject root = new GameObject("Scene_EditMode");

		// メインページ : ボタン、ハート、所持ポイント、バトル吹き出し
		GameObject main = Program.Child(root, "MainPage");
		foreach(var b in MAIN_BUTTONS)
			Button(main, b.name, b.x, b.y);

		GameObject heartList = Program.Child(main, "HeartList");
		heartList.transform.localPosition = new Vector3(-120, 520, 0);
		ParticleSystem particlePref = EngineHost.NewPrefab("HealParticle").AddComponent<ParticleSystem>();
		GameObject[] hearts = new GameObject[StageEditDataManager.CHALLENGE_HEART_MAX];
		HeartHealEffect[] effects = new HeartHealEffect[hearts.Length];
		for(int i = 0; i < hearts.Length; ++i) {
			hearts[i] = Program.Child(heartList, "Heart" + i);
			hearts[i].transform.localPosition = new Vector3(60 * i, 0, 0);
			hearts[i].AddComponent<tk2dSprite>().spriteNames.Add("heart");
			GameObject effect = Program.Child(heartList, "HealEffect" + i);
			effect.transform.localPosition = hearts[i].transform.localPosition;
			effects[i] = effect.AddComponent<HeartHealEffect>();
			Program.Set(effects[i], "mHealEffectPref", particlePref);
			Program.Set(effects[i], "mHealEffectAnchor", Program.Child(effect, "Anchor").transform);
			Program.Set(effects[i], "mWaveEffect", Program.Child(effect, "Wave").AddComponent<ParticleSystem>());
			Program.Set(effects[i], "mMoveLength", 40.0f);
			Program.Set(effects[i], "mRotSpeed", 180.0f);
			Program.Set(effects[i], "PLAY_TIME", 0.5f);
			effect.SetActive(false);
		}
		HeartListManager heartManager = heartList.AddComponent<HeartListManager>();
		Program.Set(heartManager, "mHeart", hearts);
		Program.Set(heartManager, "mHealEffect", effects);

		GameObject point = Program.Child(main, "HavePoint");
		point.transform.localPosition = new Vector3(200, 520, 0);
		tk2dSprite number = EngineHost.NewPrefab("Number").AddComponent<tk2dSprite>();
		for(int i = 0; i < 10; ++i)
			number.spriteNames.Add("number_" + i);
		NumberSpriteManager havePoint = point.AddComponent<NumberSpriteManager>();
		Program.Set(havePoint, "mNumberPref", number);

		tk2dSprite ballon = Program.Child(main, "BattleBallon").AddComponent<tk2dSprite>();
		ballon.transform.localPosition = new Vector3(120, 500, 0);
		ballon.spriteNames.Add("battle_ballon");

		// 検索ページ : ステージID の入力
		GameObject search = Program.Child(root, "SearchPage");
		TextMesh stageId = Program.Child(search, "StageID").AddComponent<TextMesh>();
		GameObject input = Program.Child(search, "StageIDInputField");
		input.transform.localPosition = new Vector3(0, 200, 0);
		input.AddComponent<RectTransform>();
		InputField field = input.AddComponent<InputField>();
		Text inputText = Program.Child(input, "Text").AddComponent<Text>();
		field.textComponent = inputText;
		Button(search, "SearchStartButton", 0, 0);
		Button(search, "OkButton", 150, 0);
		Button(search, "ReturnButton", -280, 580);

		// ヘルプ (エディットセレクト 2 枚、チャレンジ 2 枚)
		GameObject help = new GameObject("Scene_EditHelp");
		Scene_EditHelp editHelp = help.AddComponent<Scene_EditHelp>();
		Program.Set(editHelp, "mEditSelectHelp", HelpPages(help, "EditSelectHelp"));
		Program.Set(editHelp, "mChallengeHelp", HelpPages(help, "ChallengeHelp"));

		Scene_EditMode scene = root.AddComponent<Scene_EditMode>();
		Program.Set(scene, "mMainPage", main);
		Program.Set(scene, "mSearchPage", search);
		Program.Set(scene, "mStageID", stageId);
		Program.Set(scene, "mStageIDInput", inputText);
		Program.Set(scene, "mInputField", field);
		Program.Set(scene, "mHeartListManager", heartManager);
		Program.Set(scene, "mHavePoint", havePoint);
		Program.Set(scene, "mBattleBallon", ballon);
	}

	// 押すとシーンの Click... を呼ぶボタン (押す操作はスタートの button コマンド)
	static void Button(GameObject _parent, string _name, float _x, float _y)
	{
		GameObject button = Program.Child(_parent, _name);
		button.transform.localPosition = new Vector3(_x, _y, 0);
		button.AddComponent<tk2dSprite>().spriteNames.Add(_name);
		button.AddComponent<tk2dButton>();
		button.AddComponent<BoxCollider>();
	}

	static HelpManager HelpPages(GameObject _help, string _name)
	{
		GameObject helpSet = Program.Child(_help, _name);
		GameObject[] pages = new GameObject[2];
		for(int i = 0; i < pages.Length; ++i) {
			pages[i] = Program.Child(helpSet, _name + "Page" + i);
			Program.Child(pages[i], "Text").AddComponent<TextMesh>().text = _name + " " + (i + 1) + "/" + pages.Length;
			pages[i].SetActive(false);
		}
		HelpManager manager = helpSet.AddComponent<HelpManager>();
		manager.mHelpList = pages;
		return manager;
	}
}
