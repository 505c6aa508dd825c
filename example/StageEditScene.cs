// "Scene_StageEdit": the stage editor, built as its scene file would be.
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the stage editor's scene objects in code and prints the editing state for the show
/// command.
/// </summary>
public static class StageEditScene
{
	// マス (h, v) の中心は (GRID_X + 56h, GRID_Y - 56v)
	public const float GRID_X = 70.0f;
	/// <summary>
	/// By the formula above, cell (9, 9) is centered at (70 + 504, 900 - 504) = (574, 396).
	/// </summary>
	public const float GRID_Y = 900.0f;
	/// <summary>
	/// Number of background colour buttons. Build lays the buttons out from it and also sizes the
	/// scroll range with it.
	/// </summary>
	public const int COLOR_NUM = 12;

	public static void Build()
	{
		// ステージ (削除モードの終わりをパレットより先に見るので先に置く)、パレット
		var stageObj = new GameObject("StageEdit");
		var stage = stageObj.AddComponent<StageEdit_Stage>();
		var palette = new GameObject("ObjManager");

		// 背景パネル (グリッドの後ろ)
		var back = Sprite("BackGround", null, GRID_X + 252, GRID_Y - 252, 10, "edit_back");
		// Placed at (GRID_X + 252, GRID_Y - 252) = (322, 648), which is 4.5 cells from cell (0,
		// 0): the midpoint of cells 0 to 9 in each direction. Its colour starts at BACK_COLOR[0].
		back.GetComponent<tk2dSprite>().color = StageEditDataManager.BACK_COLOR[0];
		Program.Set(stage, "mBackGround", back.AddComponent<tk2dSpriteController>());

		// グリッドのアンカー (マス (0,0) の中心)
		var anchor = new GameObject("GridAnchor");
		// The anchor sits on the center of cell (0, 0), so cell offsets measured from it land on
		// cell centers.
		anchor.transform.position = new Vector3(GRID_X, GRID_Y, 0);
		Program.Set(stage, "mObjectAnchor", anchor);
		Program.Set(stage, "mStageObjPref", EditPrefabs.Build());

		// 選択フレーム
		var frame = Sliced("SelectFrame", null, GRID_X, GRID_Y, -20);
		// z -20 puts the frame in front of the grid. It stays hidden until something is selected.
		Program.Set(stage, "mSelectFrame", frame.AddComponent<StageEdit_SelectFrame>());
		Program.Set(frame.GetComponent<StageEdit_SelectFrame>(), "mFrame", frame.GetComponent<tk2dSlicedController>());
		frame.SetActive(false);

		// オブジェクトボタン (2 段 x 10、OBJ_TYPE の順) と選択フレーム
		var objManager = palette.AddComponent<StageEdit_ObjManager>();
		// One button per OBJ_TYPE value below MAX, in order of type value.
		var buttons = new StageEdit_ObjButton[(int)StageEdit_Obj.OBJ_TYPE.MAX];
		// Ten buttons per row. For example, i = 13 gives x = 50 + 60·3 = 230 and y = 300 - 60·1 =
		// 240.
		for(int i = 0; i < buttons.Length; ++i)
			buttons[i] = Button(string.Format("ObjButton{0:00}", i), palette.transform, 50 + 60 * (i % 10), 300 - 60 * (i / 10), 56).AddComponent<StageEdit_ObjButton>();
		Program.Set(objManager, "mStage", stage);
		Program.Set(objManager, "mObjButton", buttons);
		// The palette's select frame starts on the first button's spot (50, 300), at z -5 in front
		// of it.
		Program.Set(objManager, "mSelectFrame", Sprite("ObjSelectFrame", palette.transform, 50, 300, -5, "button_frame"));

		// 背景色ボタン (横スクロールする帯)
		var scroll = new GameObject("ColorScroll");
		scroll.transform.position = new Vector3(0, 150, 0);
		// The collider covers x 0 to 640 (center 320, width 640) and is 80 high around y 150. This
		// is the area that takes scroll touches.
		var strip = scroll.AddComponent<BoxCollider>();
		strip.size = new Vector3(640, 80, 1);
		strip.center = new Vector3(320, 0, 0);
		var scrollManager = scroll.AddComponent<ScrollManager>();
		var content = new GameObject("ColorContent");
		content.transform.SetParent(scroll.transform, false);
		Program.Set(scrollManager, "mContent", content.transform);
		// The content is 120 + 80·11 = 1000 wide (first button at 60, last at 940, with a 60
		// margin on each side). It may therefore move left by up to 640 - 1000 = -360 and no
		// further right than 0.
		Program.Set(scrollManager, "mMinX", 640.0f - (120 + 80 * (COLOR_NUM - 1)));
		Program.Set(scrollManager, "mMaxX", 0.0f);
		Program.Set(stage, "mColorButtonScroll", scrollManager);
		var colors = new StageEdit_BackColor[COLOR_NUM];
		for(int i = 0; i < COLOR_NUM; ++i) {
			// Button i is centered at 60 + 80i inside the scrolling content, with a touch square
			// 70 wide.
			var button = Button(string.Format("BackColor{0:00}", i), content.transform, 60 + 80 * i, 0, 70);
			Sprite(button, "color_panel");
			colors[i] = button.AddComponent<StageEdit_BackColor>();
			Program.Set(colors[i], "mColorPanel", button.AddComponent<tk2dSpriteController>());
		}
		Program.Set(stage, "mBackGroundColor", colors);

		// 編集ボタン (削除モードの間はボタンフレームが出る)
		Button("RotateButton", null, 140, 1000, 80);
		Button("ExpandButton", null, 260, 1000, 80);
		Button("ReduceButton", null, 380, 1000, 80);
		Program.Set(stage, "mDeleteButton", Button("DeleteButton", null, 500, 1000, 80));
		// Placed at the same position as the delete button and starts hidden.
		var buttonFrame = Sprite("ButtonFrame", null, 500, 1000, -5, "button_frame");
		buttonFrame.SetActive(false);
		Program.Set(stage, "mButtonFrame", buttonFrame);

		// シーン (もどる、テストプレイ)
		var scene = new GameObject("Scene_StageEdit").AddComponent<Scene_StageEdit>();
		Program.Set(scene, "mEditStage", stage);
		Button("ReturnButton", null, 50, 1080, 80);
		Button("TestPlayButton", null, 590, 1080, 80);
	}

	// タッチ判定付きのボタン
	static GameObject Button(string _name, Transform _parent, float _x, float _y, float _size)
	{
		// The touch area is a square collider _size wide, centered on the position. SetParent with
		// false and a null parent leaves the button at the root.
		var go = new GameObject(_name);
		go.transform.SetParent(_parent, false);
		go.transform.localPosition = new Vector3(_x, _y, 0);
		go.AddComponent<BoxCollider>().size = new Vector3(_size, _size, 1);
		go.AddComponent<tk2dButton>();
		return go;
	}

	static GameObject Sprite(string _name, Transform _parent, float _x, float _y, float _z, string _sprite)
	{
		var go = new GameObject(_name);
		go.transform.SetParent(_parent, false);
		go.transform.localPosition = new Vector3(_x, _y, _z);
		Sprite(go, _sprite);
		return go;
	}

	static void Sprite(GameObject _go, string _sprite)
	{
		// Both Sprite overloads end here: each object gets one tk2dSprite, with the one given name
		// added to its name list.
		var sprite = _go.AddComponent<tk2dSprite>();
		sprite.spriteNames.Add(_sprite);
	}

	static GameObject Sliced(string _name, Transform _parent, float _x, float _y, float _z)
	{
		var go = new GameObject(_name);
		go.transform.SetParent(_parent, false);
		go.transform.localPosition = new Vector3(_x, _y, _z);
		// Sliced frames always use the sprite named frame. The controller goes on the same object,
		// so callers can take it from there.
		go.AddComponent<tk2dSlicedSprite>().spriteNames.Add("frame");
		go.AddComponent<tk2dSlicedController>();
		return go;
	}

	// 編集中のステージの文字列、保存されたステージ、色を表示する
	public static void Show(string[] _args)
	{
		// The lines about the live editor print only when a StageEdit_Stage exists. The backup and
		// test-play lines always print for the current edit stage number.
		int no = StageEditDataManager.GetEditStageNo();
		var stage = Object.FindObjectOfType<StageEdit_Stage>();
		if(stage != null) {
			EngineHost.Out.WriteLine("editing: " + stage.GetEditStageData());
			// mStageObjList is private, so it is read through reflection. For each object, the
			// line that follows gives its type, the colour of its hit-check frame, and every child
			// sprite with its colour.
			var objs = (System.Collections.Generic.List<StageEdit_Obj>)typeof(StageEdit_Stage).GetField("mStageObjList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(stage);
			EngineHost.Out.WriteLine("colours: back " + Rgb(EngineHost.FindAny("BackGround").GetComponent<tk2dSprite>().color)
				+ string.Concat(objs.Select(o => " | " + (StageEdit_Obj.OBJ_TYPE)o.GetObjType() + " frame" + Rgb(o.GetHitCheck().GetComponent<tk2dSlicedSprite>().color) + " " + string.Join(" ", o.GetComponentsInChildren<tk2dSprite>().Select(s => s.GetTextureName() + Rgb(s.color))))));
		}
		// " (uploaded)" is appended only when IsSameUploadStage returns true for this number.
		EngineHost.Out.WriteLine("backup " + no + ": " + StageEditDataManager.GetEditStageDataBackUp(no) + (StageEditDataManager.IsSameUploadStage(no) ? " (uploaded)" : ""));
		EngineHost.Out.WriteLine("test play: " + StageEditDataManager.GetEditStageData() + " name " + StageEditDataManager.GetEditStageName() + " mode " + StageEditDataManager.GetEditModeType());
	}

	static string Rgb(Color _c)
	{
		// Two decimals per channel, with alpha left out. For example, (1, 0.5, 0) prints as
		// (1.00,0.50,0.00).
		return string.Format("({0:0.00},{1:0.00},{2:0.00})", _c.r, _c.g, _c.b);
	}
}
