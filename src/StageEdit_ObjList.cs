/*
 * Inspector-filled array of edit-object prefabs; the getter returns the same array instance, so
 * changes made by a caller affect this list.
 */
using UnityEngine;

/// <summary>
/// ステージエディットで生成するオブジェクトのプレハブリスト
/// StageEdit_Obj.OBJ_TYPE の順に並べる
/// </summary>
public class StageEdit_ObjList : MonoBehaviour
{
	[SerializeField, Header("エディットオブジェクト")]
	private StageEdit_Obj[] mEditStageObjList;

	// オブジェクトリストの取得
	public StageEdit_Obj[] GetEditStageObjList()
	{
		return mEditStageObjList;
	}
}
