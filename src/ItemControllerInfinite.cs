/*
 * Hooks each InfiniteScroll item refresh to the child Item component, which is given the item's
 * index. The scroll is left unrestricted, so the list has no ends.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerInfinite : UnityEngine.EventSystems.UIBehaviour, IInfiniteScrollSetup
{
	public void OnPostSetupItems ()
	{
		var infScroll = GetComponent<InfiniteScroll> ();
		
		// 各項目を更新する際に呼ばれるリスナを設定
		infScroll.onUpdateItem.AddListener (OnUpdateItem);

		// Unrestricted movement lets the content scroll past any bound, so every index, including
		// negative ones, reaches OnUpdateItem.
		GetComponentInParent< ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;
	}

	public void OnUpdateItem (int itemCount, GameObject obj)
	{
		// コンポーネントを取得
		var item = obj.GetComponentInChildren<Item> ();

		// 項目を更新
		item.UpdateItem (itemCount);
	}
}
