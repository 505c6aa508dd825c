// The 20 StageEdit_Obj prefabs (StageEdit_Obj.OBJ_TYPE order) and the StageEdit_ObjList holding
// them, built as the prefab assets would be. The editor's and the play scene's builders share them.
using UnityEngine;

public static class EditPrefabs
{
	// エディットオブジェクトのスプライトコレクション (色替えの判定は番号で行われる)
	//  2, 29: 白なら "_white" 版に替えてブロック色 / 4, 6, 8, 9, 22, 31, 32: 灰色ならブロック色
	public static readonly string[] SPRITE_NAMES = {
		"ball", "switch_button", "switch_base", "move_line", "box", "cross", "triangle", "piston_head",
		"box_light", "piston_base", "ball_light", "fan", "spring", "falling_bar", "under_line", "circle",
		"baloon", "half_circle", "move_line_up", "rot_stick_axis", "spring_base", "fan_wind", "l_block", "baloon_string",
		"ball_light_glow", "cross_axis", "move_line_rail", "falling_bar_base", "under_line_base", "fan_base", "rot_stick", "curve",
		"half_circle_block", "switch_base_white", "fan_base_white",
	};

	// 灰色 (StageEdit_Obj の AnotherColor)
	static readonly Color GRAY = new Color(0.612f, 0.612f, 0.612f, 1.0f);

	// 型ごとの本体: スプライト名 (PISTON は 2 つ、ROT_STICK はスライス)
	static readonly string[][] OBJ_SPRITES = {
		new[] { "ball" },                       // BALL
		new[] { "switch_base" },                // SWITCH
		new[] { "box" },                        // BOX
		new[] { "triangle" },                   // TRIANGLE
		new[] { "move_line" },                  // MOVE_LINE
		new[] { "cross" },                      // CROSS
		new[] { "piston_head", "piston_base" }, // PISTON
		new[] { "ball_light" },                 // BALL_LIGHT
		new[] { "fan_base" },                   // FAN
		new[] { "spring" },                     // SPRING
		new[] { "falling_bar" },                // FALLING_BAR
		new[] { "box_light" },                  // BOX_LIGHT
		new[] { "under_line" },                 // UNDER_LINE
		new[] { "l_block" },                    // L
		new[] { "circle" },                     // CIRCLE
		new[] { "curve" },                      // CURVE
		new[] { "rot_stick" },                  // ROT_STICK
		new[] { "baloon" },                     // BALOON
		new[] { "half_circle_block" },          // HALF_CIRCLE
		new[] { "move_line_up" },               // MOVE_LINE_UP
	};

	// プレハブリスト (シーンを組み立てるたびに作る)
	public static StageEdit_ObjList Build()
	{
		var prefabs = new StageEdit_Obj[(int)StageEdit_Obj.OBJ_TYPE.MAX];
		for(int i = 0; i < prefabs.Length; ++i)
			prefabs[i] = BuildObj((StageEdit_Obj.OBJ_TYPE)i);
		var list = EngineHost.NewPrefab("EditObjList").AddComponent<StageEdit_ObjList>();
		Program.Set(list, "mEditStageObjList", prefabs);
		return list;
	}

	static StageEdit_Obj BuildObj(StageEdit_Obj.OBJ_TYPE _type)
	{
		float grid = StageEdit_Stage.GRID_SIZE.x;
		var root = EngineHost.NewPrefab("EditObj_" + _type);
		var obj = root.AddComponent<StageEdit_Obj>();
		Program.Set(obj, "mObjType", _type);

		// オブジェクトアンカー (拡大するとグリッド数の倍率になる)
		var anchor = new GameObject("ObjAnchor");
		anchor.transform.SetParent(root.transform, false);
		Program.Set(obj, "mObjAnchor", anchor);

		// 本体: 1 マスの大きさ、左下のマスが原点 (2 マスの物はずらす)
		string[] sprites = OBJ_SPRITES[(int)_type];
		var objs = new GameObject[sprites.Length];
		for(int i = 0; i < sprites.Length; ++i) {
			objs[i] = new GameObject(sprites.Length == 1 ? _type.ToString() : _type + "_" + i);
			objs[i].transform.SetParent(anchor.transform, false);
			if(_type == StageEdit_Obj.OBJ_TYPE.ROT_STICK) {
				// 回転棒: 3 マスの棒のスライススプライトとコライダー
				objs[i].AddComponent<tk2dSlicedSprite>().spriteNames.AddRange(SPRITE_NAMES);
				objs[i].GetComponent<tk2dSlicedSprite>().SetSprite("rot_stick");
				var stick = objs[i].AddComponent<tk2dSlicedController>();
				stick.DimensionsX = grid * 3;
				stick.DimensionsY = 16.0f;
				objs[i].AddComponent<BoxCollider2D>().size = new Vector2(grid * 3, 16.0f);
				continue;
			}
			Sprite(objs[i], sprites[i]);
		}
		switch(_type) {
		case StageEdit_Obj.OBJ_TYPE.MOVE_LINE:
			objs[0].transform.localPosition = new Vector3(grid * 0.5f, 0, 0);
			break;
		case StageEdit_Obj.OBJ_TYPE.FAN:
		case StageEdit_Obj.OBJ_TYPE.MOVE_LINE_UP:
			objs[0].transform.localPosition = new Vector3(0, grid * 0.5f, 0);
			break;
		case StageEdit_Obj.OBJ_TYPE.PISTON:
			// ピストンの頭は拡縮後に土台の位置へ合わせられる
			objs[0].transform.SetParent(root.transform, false);
			objs[1].transform.localPosition = new Vector3(0, grid * 0.5f, 0);
			break;
		}
		Program.Set(obj, "mObj", objs);

		// 重なりフレーム (スライススプライト) とタッチ判定のコライダー
		var frame = new GameObject("OverlapFrame");
		frame.transform.SetParent(root.transform, false);
		frame.AddComponent<tk2dSlicedSprite>().spriteNames.Add("overlap_frame");
		frame.AddComponent<tk2dSlicedController>();
		var col = frame.AddComponent<BoxCollider>();
		Program.Set(obj, "mOverlapFrame", frame.GetComponent<tk2dSlicedController>());
		Program.Set(obj, "mCollider", col);
		return obj;
	}

	// スプライト (灰色・白の部品は色替えの対象)
	static void Sprite(GameObject _obj, string _name)
	{
		var sprite = _obj.AddComponent<tk2dSprite>();
		sprite.spriteNames.AddRange(SPRITE_NAMES);
		sprite.SetSprite(_name);
		switch(_name) {
		case "switch_base":
		case "fan_base":
			sprite.color = Color.white;
			break;
		case "box": case "triangle": case "box_light": case "piston_base":
		case "l_block": case "curve": case "half_circle_block":
			sprite.color = GRAY;
			break;
		}
	}
}
