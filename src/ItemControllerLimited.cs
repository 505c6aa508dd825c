/*
 * Shows a fixed list of max entries in an InfiniteScroll. It sizes the content to fit those
 * entries and hides recycled item objects whose index falls outside 0 to max-1.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(InfiniteScroll))]
public class ItemControllerLimited : UnityEngine.EventSystems.UIBehaviour, IInfiniteScrollSetup {

	// マスタデータ
	[SerializeField,Range(1,999)]
	int	max	=	30;

	public void OnPostSetupItems () {

		var infScroll = GetComponent<InfiniteScroll>();

		// 各項目を更新する際に呼ばれるリスナを設定
		infScroll.onUpdateItem.AddListener( OnUpdateItem );

		// 無限スクロールではないので、縦スクロールを固定へ
		GetComponentInParent<ScrollRect>().movementType	=	ScrollRect.MovementType.Elastic;

		// メインとなる Content のサイズを調整
		var rectTransform	=	GetComponent<RectTransform>();
		var size	=	rectTransform.sizeDelta;

		// Content height is one item's scale times the entry count, e.g. ItemScale 100 and max 30
		// give 3000, so elastic scrolling stops at the last entry.
		size.y	=	infScroll.ItemScale * max;

		rectTransform.sizeDelta	=	size;
	}

	public void OnUpdateItem( int itemCount , GameObject obj ) {

		// Negative indices or indices at or past max are hidden rather than filled. This stops
		// recycled objects from showing stale entries beyond the list's ends.
		if( itemCount < 0 || itemCount >= max ) {
			obj.SetActive( false );
			return;
		}

		obj.SetActive( true );

		// コンポーネントを取得
		var item	=	obj.GetComponentInChildren<Item>();

		// 項目を更新
		item.UpdateItem( itemCount );
	}


}
