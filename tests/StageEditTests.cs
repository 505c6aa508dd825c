using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// ステージエディット: 開く、配置、移動、回転・拡縮・削除・背景色、もどる、テストプレイ
[Collection("Engine")]
public class StageEditTests : IDisposable
{
	readonly StringWriter mOut = new StringWriter();
	/// <summary>
	/// The writer is captured at field initialisation so that Dispose can restore it.
	/// </summary>
	readonly TextWriter mOldOut = EngineHost.Out;

	public StageEditTests()
	{
		EngineHost.Reset();
		// The edit flag is static, so it is cleared to keep one test's state out of the next.
		StageEdit_Stage.SetStageEditFlg(false);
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

	// マス (h, v) の中心
	static string Cell(int _h, int _v) { return (StageEditScene.GRID_X + 56 * _h) + " " + (StageEditScene.GRID_Y - 56 * _v); }

	// 選択画面がするようにステージ番号とバックアップを置いて開く
	static void Open(string _backup, int _no = 0)
	{
		StageEditDataManager.SetEditStageNo(_no);
		StageEditDataManager.SetEditStageDataBackUp(_no, _backup);
		Run("scene STAGE_EDIT");
	}

	static StageEdit_Stage Stage() { return UnityEngine.Object.FindObjectOfType<StageEdit_Stage>(); }
	static string Data() { return Stage().GetEditStageData(); }

	// パレットのボタン (OBJ_TYPE の番号) からマスへスライドする
	static void Slide(int _button, int _h, int _v) { Slide(_button, Cell(_h, _v)); }
	static void Slide(int _button, string _pos)
	{
		// The palette has ten buttons per row, 60 apart. For example, button 16 sits at 410, 240.
		string button = (50 + 60 * (_button % 10)) + " " + (300 - 60 * (_button / 10));
		// The drag passes through 320 345 on its way to the target, and 20 frames let the
		// placement settle.
		Run("down " + button, "move 320 345", "move " + _pos, "up " + _pos, "frames 20");
	}

	static void Tap(int _h, int _v) { Run("down " + Cell(_h, _v), "up " + Cell(_h, _v), "frames 5"); }

	static StageEdit_Obj[] Objs()
	{
		return GameObject.Find("GridAnchor").GetComponentsInChildren<StageEdit_Obj>();
	}

	[Fact]
	public void Open_LoadsTheBackup_AndAfterTestPlayTheTestedStage()
	{
		// Each object is written as h.v.objNo.scaling.rot, and the stage string is
		// objects|backColor|version.
		Open("2.3.0.0.0,5.7.1.0.0,4.4.2.1.0|2|1", 3);
		Assert.Equal("2.3.0.0.0,5.7.1.0.0,4.4.2.1.0|2|1", Data());
		Assert.Equal(StageEditDataManager.BACK_COLOR[2], GameObject.Find("BackGround").GetComponent<tk2dSprite>().color);

		Slide(5, 7, 1);
		Run("button Scene_StageEdit ClickTestPlay", "seconds 2");
		Assert.Equal("Scene_Challenge", EngineHost.CurrentScene);
		Run("button Scene_Challenge ClickReturnButton", "seconds 2");
		Assert.Equal("Scene_StageEdit", EngineHost.CurrentScene);
		// The tested stage, including the new 7.1.5.0.0, is what the editor holds after returning.
		Assert.Equal("2.3.0.0.0,5.7.1.0.0,4.4.2.1.0,7.1.5.0.0|2|1", Data());
	}

	[Fact]
	public void Place_LandsOnTheCell_RemovedWhenOccupiedOrOff_StampsAcross_OneBall()
	{
		Open("");
		Slide(2, 3, 2);
		// An empty backup yields background colour 0 and version 1.
		Assert.Equal("3.2.2.0.0|0|1", Data());
		Slide(3, 3, 2);
		// 620 600 is off the grid. Both this slide and the one onto the occupied (3, 2) leave no
		// object behind.
		Slide(3, "620 600");
		Assert.Equal("3.2.2.0.0|0|1", Data());
		Assert.Single(Objs());

		// Dragging from an empty cell stamps the last palette type, 3, on each cell the drag
		// crosses.
		Run("down " + Cell(5, 5), "move " + Cell(5, 5), "move " + Cell(6, 5), "move " + Cell(7, 5), "up " + Cell(7, 5), "frames 20");
		Assert.Equal("3.2.2.0.0,5.5.3.0.0,6.5.3.0.0,7.5.3.0.0|0|1", Data());

		Slide(0, 0, 0);
		Slide(0, 1, 0);
		// Type 0 is the ball. A second ball or a stamped ball is not added, so only the one at (0,
		// 0) remains.
		Run("down " + Cell(2, 0), "move " + Cell(3, 0), "up " + Cell(3, 0), "frames 20");
		Assert.Equal("3.2.2.0.0,5.5.3.0.0,6.5.3.0.0,7.5.3.0.0,0.0.0.0.0|0|1", Data());
		Assert.Equal(5, Objs().Length);
	}

	[Fact]
	public void Move_SecondTapDrags_ToAFreeCell_BackFromAnOccupiedOne()
	{
		Open("2.3.2.0.0,5.7.1.0.0|0|1");
		// The first tap selects the object, and only the next press drags it.
		Tap(2, 3);
		Run("down " + Cell(2, 3), "move " + Cell(3, 4), "move " + Cell(4, 6), "up " + Cell(4, 6), "frames 10");
		Assert.Equal("4.6.2.0.0,5.7.1.0.0|0|1", Data());
		Assert.Equal(new Vector3(StageEditScene.GRID_X + 56 * 4, StageEditScene.GRID_Y - 56 * 6, 0), Objs()[0].transform.position);

		// (5, 7) is occupied, so the object springs back to (4, 6) and stays selected.
		Run("down " + Cell(4, 6), "move " + Cell(5, 7), "up " + Cell(5, 7), "frames 10");
		Assert.Equal("4.6.2.0.0,5.7.1.0.0|0|1", Data());
		Assert.Equal(new Vector3(StageEditScene.GRID_X + 56 * 4, StageEditScene.GRID_Y - 56 * 6, 0), Objs()[0].transform.position);
		Assert.True(Stage().IsStageEditFlg());
	}

	[Fact]
	public void EditButtons_Rotate_Expand_Reduce_DeleteAndSwipe_BackColour()
	{
		Open("8.0.4.0.0,8.1.2.0.0,3.6.2.0.0,1.8.3.0.0,2.8.3.0.0,3.8.3.0.0|0|1");
		Tap(8, 0);
		Run("button StageEdit ClickRotation", "seconds 1");
		Tap(8, 1);
		Run("button StageEdit ClickExpand", "seconds 1");
		Tap(3, 6);
		Run("button StageEdit ClickExpand", "seconds 1", "button StageEdit ClickExpand", "seconds 1", "button StageEdit ClickReduction", "seconds 1");
		Assert.Equal("8.0.4.0.2,8.1.2.0.0,3.6.2.1.0,1.8.3.0.0,2.8.3.0.0,3.8.3.0.0|0|1", Data());

		Run("button StageEdit ClickDelete", "seconds 1");
		Assert.True(Stage().IsDeleteMode());
		// The selected (3, 6) is gone along with the three row-8 objects the swipe crosses.
		Run("down " + Cell(1, 8), "move " + Cell(1, 8), "move " + Cell(2, 8), "move " + Cell(3, 8), "up " + Cell(3, 8), "frames 20");
		Assert.Equal("8.0.4.0.2,8.1.2.0.0|0|1", Data());
		Assert.Equal(2, Objs().Length);
		// パレットからのスライドで削除モードが終わり、選んだ物が置かれる
		Slide(5, 0, 5);
		Assert.False(Stage().IsDeleteMode());
		Assert.Equal("8.0.4.0.2,8.1.2.0.0,0.5.5.0.0|0|1", Data());

		// 帯のドラッグ中は色を替えない
		Run("down 300 150", "move 200 150", "button BackColor05 ClickBackColor", "up 200 150", "frames 5");
		Assert.Equal("8.0.4.0.2,8.1.2.0.0,0.5.5.0.0|0|1", Data());
		Run("button BackColor05 ClickBackColor", "frames 5");
		Assert.Equal("8.0.4.0.2,8.1.2.0.0,0.5.5.0.0|5|1", Data());
		Assert.Equal(StageEditDataManager.BACK_COLOR[5], GameObject.Find("BackGround").GetComponent<tk2dSprite>().color);
		// The frame colour changes on every object, while the block colour is checked on the box
		// at (8, 1).
		Assert.All(Objs(), _o => Assert.Equal(StageEditDataManager.FRAME_COLOR[5], _o.GetHitCheck().GetComponent<tk2dSlicedSprite>().color));
		Assert.Equal(StageEditDataManager.BLOCK_COLOR[5], Objs()[1].GetComponentInChildren<tk2dSprite>().color);
	}

	[Fact]
	public void Return_LeavesOrSaves_OverwriteDialogForUploaded_EscapeToo()
	{
		Open("2.3.2.0.0|0|1", 4);
		Run("button Scene_StageEdit ClickReturn", "seconds 2");
		Assert.Equal("Scene_EditSelect", EngineHost.CurrentScene);
		// An unchanged stage leaves without a dialog and keeps its backup.
		Assert.Equal("2.3.2.0.0|0|1", StageEditDataManager.GetEditStageDataBackUp(4));

		Run("scene STAGE_EDIT");
		Slide(2, 6, 6);
		Run("button Scene_StageEdit ClickReturn", "seconds 2");
		Assert.Equal("Scene_EditSelect", EngineHost.CurrentScene);
		Assert.Equal("2.3.2.0.0,6.6.2.0.0|0|1", StageEditDataManager.GetEditStageDataBackUp(4));

		// A stage marked as uploaded asks before overwriting. Button 1 leaves without saving and
		// keeps the mark; below, button 0 saves and clears it.
		StageEditDataManager.SetSameUploadStage(4, true);
		Run("scene STAGE_EDIT");
		Slide(3, 7, 6);
		Run("button Scene_StageEdit ClickReturn", "frames 1");
		Assert.Contains("dialog: " + TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CHECK_STAGE_OVERWRITE), mOut.ToString());
		Run("button Dialog ClickButton 1", "seconds 2");
		Assert.Equal("Scene_EditSelect", EngineHost.CurrentScene);
		Assert.Equal("2.3.2.0.0,6.6.2.0.0|0|1", StageEditDataManager.GetEditStageDataBackUp(4));
		Assert.True(StageEditDataManager.IsSameUploadStage(4));

		Run("scene STAGE_EDIT");
		Slide(3, 7, 6);
		Run("key Escape");
		Assert.True(SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog());
		Run("button Dialog ClickButton 0", "seconds 2");
		Assert.Equal("Scene_EditSelect", EngineHost.CurrentScene);
		Assert.Equal("2.3.2.0.0,6.6.2.0.0,7.6.3.0.0|0|1", StageEditDataManager.GetEditStageDataBackUp(4));
		Assert.False(StageEditDataManager.IsSameUploadStage(4));
	}

	[Theory]
	[InlineData("1.1.0.0.0|0|1", TextData.DIALOG_TEXT_TYPE.BALL_AND_SWITCH)]
	[InlineData("1.1.0.0.0,2.2.0.0.0,5.9.1.0.1|0|1", TextData.DIALOG_TEXT_TYPE.BALL_ONLY_ONE)]
	public void TestPlay_RefusedWithADialog(string _stage, TextData.DIALOG_TEXT_TYPE _text)
	{
		Open(_stage, 5);
		Run("button Scene_StageEdit ClickTestPlay", "seconds 1");
		Assert.Contains("dialog: " + TextData.GetDialogText(_text), mOut.ToString());
		Assert.Equal("Scene_StageEdit", EngineHost.CurrentScene);
	}

	[Fact]
	public void TestPlay_HandsTheStageNameAndTestModeToThePlayScene()
	{
		// The name has to be stored before opening, because test play hands over the backed-up
		// name.
		StageEditDataManager.SetEditStageNameBackUp(5, "MY STAGE");
		Open("1.1.0.0.0,5.9.1.0.1|3|1", 5);
		Run("button Scene_StageEdit ClickTestPlay", "seconds 2");
		Assert.Equal("Scene_Challenge", EngineHost.CurrentScene);
		Assert.Equal("1.1.0.0.0,5.9.1.0.1|3|1", StageEditDataManager.GetEditStageData());
		Assert.Equal("MY STAGE", StageEditDataManager.GetEditStageName());
		Assert.True(StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.TEST));
	}

	// 読み: 欠けた節は 0、空のオブジェクト節は null
	[Theory]
	[InlineData("4.0.10.0.0,4.9.11.2.1|2|1", 2, 2, 1, "4 9 11 2 1")]
	[InlineData("3.5.16.1.3", 1, 0, 0, "3 5 16 1 3")]
	[InlineData("|3|1", 0, 3, 1, null)]
	[InlineData("|7", 0, 7, 0, null)]
	public void ConvertEditStageData_Reads(string _data, int _objNum, int _color, int _version, string _last)
	{
		// "|7" has no version section, so the version is 0. A string with no | reads colour 0 and
		// version 0.
		var data = StageEditDataManager.ConvertEditStageData(_data);
		Assert.Equal(_objNum, data.objData == null ? 0 : data.objData.Length);
		Assert.Equal(_color, data.backColor);
		Assert.Equal(_version, data.stageVersion);
		if(_last != null) {
			var o = data.objData[_objNum - 1];
			Assert.Equal(_last, string.Join(" ", o.h, o.v, o.objNo, o.scaling, o.rot));
		}
	}

	// 読んで組み立てたステージを書くと同じ文字列 (回転・拡縮込み)
	[Theory]
	[InlineData("4.0.10.0.0,4.9.11.0.0|2|1")]
	[InlineData("5.5.16.1.1,0.0.0.0.0,9.9.1.1.2|11|1")]
	[InlineData("1.1.4.2.1,3.3.6.2.3,7.2.19.1.0,8.8.2.2.1,5.0.8.0.3|4|1")]
	[InlineData("|0|1")]
	public void ConvertEditStageData_WritesWhatItRead(string _data)
	{
		Open(_data);
		Assert.Equal(_data, Data());
	}

	// 置けないマス: 範囲外 (大きい物のはみ出しも)、他のオブジェクトが使っているマス
	[Theory]
	[InlineData(2, 9, 9, true)]
	[InlineData(4, 9, 3, false)]     // MOVE_LINE は 2 マス幅
	[InlineData(4, 8, 3, true)]
	[InlineData(16, 0, 3, false)]    // ROT_STICK は 3x3 で中心に置く
	[InlineData(16, 1, 8, true)]
	[InlineData(16, 8, 9, false)]
	[InlineData(2, 5, 3, false)]     // 拡大した BOX (4,4)-(5,3) の上
	[InlineData(2, 6, 4, true)]
	[InlineData(6, 4, 5, false)]     // PISTON は上へ 2 マス: (4,4) と重なる
	[InlineData(6, 4, 6, true)]
	public void Placement_RefusedOffTheGridOrOnUsedCells(int _type, int _h, int _v, bool _placed)
	{
		// The expanded box at (4, 4) with scaling 1 covers (4, 4) to (5, 3).
		Open("4.4.2.1.0|0|1");
		Slide(_type, _h, _v);
		Assert.Equal(_placed ? 2 : 1, Objs().Length);
		if(_placed)
			Assert.StartsWith("4.4.2.1.0," + _h + "." + _v + "." + _type + ".0.0|", Data());
	}

	// 回転はおさまる向きまで回る (どこにもおさまらなければ元の向き)
	[Theory]
	[InlineData("", 1)]
	[InlineData("8.1.2.0.0", 2)]
	[InlineData("8.1.2.0.0,7.0.2.0.0", 0)]
	public void Rotation_TurnsOnUntilItFits(string _blocks, int _rot)
	{
		// Type 4 takes the first rotation that fits: 1 on an empty grid, 2 with a block at (8, 1),
		// and back to 0 with blocks at (8, 1) and (7, 0). At rotation 0 it covers (9, 0).
		Open((_blocks == "" ? "" : _blocks + ",") + "8.0.4.0.0|0|1");
		Run("button StageEdit ClickRotation", "seconds 2");
		Assert.EndsWith("8.0.4.0." + _rot + "|0|1", Data());
		Slide(2, 9, 0);
		Assert.Equal(_rot != 0, Data().Contains("9.0.2.0.0"));
	}

	// 拡大はおさまらなければ取り消す
	[Theory]
	[InlineData("9.9.2.0.0", "9.9.2.0.0")]
	[InlineData("0.1.2.0.0", "0.1.2.1.0")]
	[InlineData("7.0.4.0.0", "7.0.4.0.0")]
	[InlineData("0.0.4.0.0", "0.0.4.2.0")]
	[InlineData("3.3.1.0.0", "3.3.1.1.0")]
	[InlineData("9.3.1.0.0", "9.3.1.0.0")]
	[InlineData("6.5.2.0.0,5.5.2.0.0", "6.5.2.0.0,5.5.2.0.0")]
	public void Expand_RefusedAndUndoneWhereItDoesNotFit(string _stage, string _after)
	{
		// Expansion that would leave the grid or overlap another object is undone. For example,
		// type 4 at (0, 0) goes straight to scaling 2.
		Open(_stage + "|0|1");
		Run("button StageEdit ClickExpand", "seconds 2");
		Assert.Equal(_after + "|0|1", Data());
	}

	// 回転・拡大したオブジェクトの四隅 (マス) と、タッチ判定のフレームがそのマスを覆うこと
	[Theory]
	[InlineData("5.5.4.0.1", 5, 5, 5, 6)]
	[InlineData("5.5.4.1.2", 3, 5, 5, 5)]
	[InlineData("5.5.16.1.0", 3, 7, 3, 7)]
	[InlineData("5.5.2.1.1", 5, 6, 5, 6)]
	[InlineData("5.5.2.2.3", 3, 5, 3, 5)]
	[InlineData("5.5.6.1.2", 5, 5, 5, 7)]
	[InlineData("5.5.8.0.3", 4, 5, 5, 5)]
	[InlineData("5.5.1.1.0", 5, 6, 5, 5)]
	public void FourCorners_OfRotatedOrExpandedObjects(string _obj, int _left, int _right, int _top, int _bottom)
	{
		Open(_obj + "|0|1");
		var obj = Objs().Single();
		RectOffset c = obj.GetFourCorners();
		Assert.Equal(new[] { _left, _right, _top, _bottom }, new[] { c.left, c.right, c.top, c.bottom });

		Bounds b = obj.GetHitCheck().GetComponent<BoxCollider>().bounds;
		// The collider spans whole cells, so each edge is half a cell (28) beyond the corner
		// cell's centre.
		Assert.Equal(StageEditScene.GRID_X + 56 * _left - 28, b.min.x, 2);
		Assert.Equal(StageEditScene.GRID_X + 56 * _right + 28, b.max.x, 2);
		Assert.Equal(StageEditScene.GRID_Y - 56 * _top + 28, b.max.y, 2);
		Assert.Equal(StageEditScene.GRID_Y - 56 * _bottom - 28, b.min.y, 2);
	}
}
