/*
 * Builds a built-in challenge stage from a text resource and holds the clear and failure flags for
 * the round. CreateStage picks one line of the resource by index and converts it with
 * StageEditDataManager.ConvertEditStageData. It then moves the scene's existing ball onto the grid
 * and passes every other object to Challenge_EditStageManager.CreateObj, tinted with the
 * background colour. The two flags are plain fields that other code sets and polls, and nothing
 * here resets them.
 */
using UnityEngine;

/// <summary>
/// チャレンジステージ(内蔵ステージ)の生成と、ゲームのクリア・失敗の管理
/// </summary>
public class Challenge_StageManager : SingletonCustom<Challenge_StageManager>
{
	/// <summary>ステージデータ (Resources、エディットと同じ形式で1行1ステージ)</summary>
	private static readonly string STAGE_DATA_NAME = "ChallengeStageData";

	/// <summary>ボール</summary>
	[SerializeField, Header("ボール")]
	private Challenge_Ball mBall;

	/// <summary>オブジェクトアンカー (左上のマス)</summary>
	[SerializeField, Header("オブジェクトアンカー")]
	private GameObject mObjectAnchor;

	/// <summary>クリアフラグ</summary>
	private bool mGameClearFlg;
	/// <summary>失敗フラグ</summary>
	private bool mGameFailedFlg;

	/// <summary>
	/// ステージ生成 (_debugNo が0以上ならその番号、それ以外は選択したステージ)
	/// </summary>
	public void CreateStage(int _debugNo)
	{
		// A negative _debugNo falls through to the selected stage, so 0 is a real debug index and
		// not "off".
		int _stageNo = _debugNo >= 0 ? _debugNo : Scene_Challenge.GetSelectChallengeNo();
		// Splitting on '\n' alone leaves a trailing '\r' on CRLF lines, which the Trim below
		// removes; the stage number indexes this array directly, so it must be below the line
		// count.
		string[] _stageList = Resources.Load<TextAsset>(STAGE_DATA_NAME).text.Split('\n');
		StageEditDataManager.EditStageData _data = StageEditDataManager.ConvertEditStageData(_stageList[_stageNo].Trim());

		for (int i = 0; i < _data.objData.Length; i++)
		{
			if (_data.objData[i].objNo == (int)StageEdit_Obj.OBJ_TYPE.BALL)
			{
				//ボールはシーンのものを置いて出す
				CalcManager.mCalcVector3 = mObjectAnchor.transform.position;
				// Grid cell to world position: x moves right by h cells and y moves down by v
				// cells from the top-left anchor, e.g. h=2, v=3 places the ball 2 GRID_SIZE.x
				// right and 3 GRID_SIZE.y down.
				CalcManager.mCalcVector3.x += StageEdit_Stage.GRID_SIZE.x * _data.objData[i].h;
				CalcManager.mCalcVector3.y -= StageEdit_Stage.GRID_SIZE.y * _data.objData[i].v;
				mBall.transform.position = CalcManager.mCalcVector3;
				mBall.gameObject.SetActive(true);
				// The ball is reused from the scene, so it is never passed to CreateObj.
				continue;
			}
			//ブロックの色は背景色に合わせる
			SingletonCustom<Challenge_EditStageManager>.Instance.CreateObj(_data.objData[i], Scene_Challenge.GetBackColor(), _data.stageVersion, mObjectAnchor, true);
		}
	}

	/// <summary>クリアしたか</summary>
	public bool IsGameClear()
	{
		return mGameClearFlg;
	}

	/// <summary>クリアの設定 (ボールがスイッチに届いた)</summary>
	public void SetGameClear(bool _flg)
	{
		mGameClearFlg = _flg;
	}

	/// <summary>失敗したか</summary>
	public bool IsGameFailed()
	{
		return mGameFailedFlg;
	}

	/// <summary>失敗の設定 (ギブアップ)</summary>
	public void SetGameFailed(bool _flg)
	{
		mGameFailedFlg = _flg;
	}
}
