/*
 * Sets the parent ScrollRect to unrestricted movement and raises isSetuped. OnUpdateItem refreshes
 * the child Item only while that flag is still false.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLoop : UnityEngine.EventSystems.UIBehaviour, IInfiniteScrollSetup
{
	bool isSetuped = false;

	public void OnPostSetupItems ()
	{
		GetComponentInParent< ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;
		isSetuped = true;
	}
	
	public void OnUpdateItem (int itemCount, GameObject obj)
	{
		//	操作ロック中は非表示が保たれると落ちるので・・・・
		if(isSetuped) {
			// Once OnPostSetupItems has run, every later update call returns here without touching
			// the item.
			return;
		}

		// コンポーネントを取得
		var item = obj.GetComponentInChildren<Item> ();

		// 項目を更新
		item.UpdateItem (itemCount);
	}
}
