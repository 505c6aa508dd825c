/*
 * Builds a playable stage from the string given to SetStageData, which must be called before
 * CreateEditStage or CreateShareStage. Each entry is instantiated from the prefab list at its grid
 * cell under an anchor, then rotated and expanded one step at a time. The play copy goes under
 * mObjectAnchor, is normalized and made active. The share copy is built once under mShareAnchor,
 * keeps its placed form, and is shown in place of the play stage.
 */
using UnityEngine;

/// <summary>
/// エディットステージ(テストプレイ、みんなのステージ)をエディットのオブジェクトから生成する
/// </summary>
public class Challenge_EditStageManager : SingletonCustom<Challenge_EditStageManager>
{
	/// <summary>エディットのオブジェクトリスト</summary>
	[SerializeField, Header("生成オブジェクトリスト")]
	private StageEdit_ObjList mStageObjPref;

	/// <summary>オブジェクトアンカー (左上のマス、親はステージ)</summary>
	[SerializeField, Header("オブジェクトアンカー")]
	private GameObject mObjectAnchor;

	/// <summary>シェア用ステージのアンカー</summary>
	[SerializeField, Header("シェア用アンカー")]
	private GameObject mShareAnchor;

	/// <summary>背景</summary>
	[SerializeField, Header("背景")]
	private tk2dSprite mBackGround;

	/// <summary>ステージデータ</summary>
	private string mStageData;

	/// <summary>ボール</summary>
	private Challenge_Ball mBall;

	/// <summary>
	/// Grid position reused for every object created.
	/// </summary>
	private StageEdit_Stage.GridData mGridData;

	/// <summary>ステージデータの設定</summary>
	public void SetStageData(string _data)
	{
		mStageData = _data;
	}

	/// <summary>
	/// プレイ用ステージの生成
	/// </summary>
	public void CreateEditStage()
	{
		StageEditDataManager.EditStageData _data = StageEditDataManager.ConvertEditStageData(mStageData);

		// backColor picks the background colour and is also passed to each object as its colour
		// number.
		mBackGround.color = StageEditDataManager.BACK_COLOR[_data.backColor];

		if (_data.objData != null)
		{
			for (int i = 0; i < _data.objData.Length; i++)
			{
				CreateObj(_data.objData[i], _data.backColor, _data.stageVersion, mObjectAnchor, true);
			}
		}
		//ボールはアンカーの下に移っている
		mBall = mObjectAnchor.GetComponentInChildren<Challenge_Ball>();
	}

	/// <summary>
	/// オブジェクト生成 (エディットと同じ手順、_play でプレイ用に切り替える)
	/// </summary>
	public StageEdit_Obj CreateObj(StageEditDataManager.EditStageObjData _objData, int _colorNo, int _stageVersion, GameObject _anchor, bool _play)
	{
		//アンカーからのグリッド座標
		CalcManager.mCalcVector3 = _anchor.transform.position;
		// Rows grow downward. For example, h = 2 and v = 3 land at anchor + (2·GRID_SIZE.x,
		// -3·GRID_SIZE.y).
		CalcManager.mCalcVector3.x += StageEdit_Stage.GRID_SIZE.x * _objData.h;
		CalcManager.mCalcVector3.y -= StageEdit_Stage.GRID_SIZE.y * _objData.v;

		// objNo picks the prefab from the list and is also passed to Init.
		StageEdit_Obj _obj = Instantiate(mStageObjPref.GetEditStageObjList()[_objData.objNo], CalcManager.mCalcVector3, Quaternion.identity);
		_obj.Init(_objData.objNo, _colorNo, _stageVersion);
		// Setting parent after placement keeps the world position that was just given.
		_obj.transform.parent = _anchor.transform;

		mGridData.horizontalNo = _objData.h;
		mGridData.vertiaclNo = _objData.v;
		_obj.SetGridPos(mGridData);

		//回転
		for (int i = 0; i < _objData.rot; i++)
		{
			// rot and scaling are counts of single steps, applied in a loop.
			_obj.ObjRotation(1, false);
		}
		//拡大
		for (int i = 0; i < _objData.scaling; i++)
		{
			_obj.ObjExpand(false, true);
		}
		//重なりフレームは出さない
		_obj.ShowOverlapFrame(false);

		if (_play)
		{
			//ゲーム開始前に正規のサイズに戻してプレイ用にする
			_obj.NormalizeSize();
			_obj.ObjActive();
		}
		return _obj;
	}

	/// <summary>ボールの取得</summary>
	public Challenge_Ball GetBall()
	{
		return mBall;
	}

	/// <summary>
	/// シェア用ステージ(配置したままの形)の生成と表示
	/// </summary>
	public void CreateShareStage()
	{
		//一度だけ作る
		if (mShareAnchor.transform.childCount == 0)
		{
			StageEditDataManager.EditStageData _data = StageEditDataManager.ConvertEditStageData(mStageData);
			if (_data.objData != null)
			{
				for (int i = 0; i < _data.objData.Length; i++)
				{
					CreateObj(_data.objData[i], _data.backColor, _data.stageVersion, mShareAnchor, false);
				}
			}
		}
		ShowShareEditStage(true);
	}

	/// <summary>
	/// シェア用ステージの表示切り替え (表示中はプレイ用ステージを隠す)
	/// </summary>
	public void ShowShareEditStage(bool _flg)
	{
		mShareAnchor.SetActive(_flg);
		// While the share stage shows, this hides the play stage's whole parent object, not just
		// its anchor.
		mObjectAnchor.transform.parent.gameObject.SetActive(!_flg);
	}
}
