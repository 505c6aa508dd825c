using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLoop : UnityEngine.EventSystems.UIBehaviour, IInfiniteScrollSetup
{
	/// <summary>
	/// Set once OnPostSetupItems has run.
	/// </summary>
	bool isSetuped = false;

	public void OnPostSetupItems ()
	{
		GetComponent<InfiniteScroll> ().onUpdateItem.AddListener (OnUpdateItem);
		GetComponentInParent< ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;
		isSetuped = true;
	}
	
	public void OnUpdateItem (int itemCount, GameObject obj)
	{
		// コンポーネントを取得
		var item = obj.GetComponentInChildren<Item> ();

		// 項目を更新
		item.UpdateItem (itemCount);
	}
}
