// Stand-in for InfiniteScroll, the outside uGUI list script: a vertical list that reuses a few rows.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class InfiniteScroll : UIBehaviour
{
	[System.Serializable]
	public class OnItemPositionChange : UnityEvent<int, GameObject> {}

	// 行の元 (この下の子)
	[SerializeField]
	private RectTransform mItemPrototype;
	// 使い回す行の数
	[SerializeField]
	private int mInstantiateItemCount = 9;

	// 行が新しい番号の位置へ動いた時
	public OnItemPositionChange onUpdateItem = new OnItemPositionChange();

	// 上から順の行
	private LinkedList<RectTransform> mItemList = new LinkedList<RectTransform>();
	// 一番上の行の番号
	private int mCurrentItemNo;
	// 行を入れ替えた分のスクロール量
	private float mDiffPosition;

	// 1行の高さ
	public float ItemScale
	{
		get { return mItemPrototype.sizeDelta.y; }
	}

	/// <summary>
	/// Only a vertical list is built in this stub; the real InfiniteScroll can also lay rows out
	/// horizontally and in Start sets its parent ScrollRect to scroll it.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		var controllers = new List<IInfiniteScrollSetup>();
		foreach(var behaviour in GetComponents<MonoBehaviour>()) {
			if(behaviour is IInfiniteScrollSetup)
				controllers.Add((IInfiniteScrollSetup)behaviour);
		}

		// 行を作って上から並べる
		mItemPrototype.gameObject.SetActive(false);
		for(int i = 0; i < mInstantiateItemCount; i++) {
			var item = Instantiate(mItemPrototype);
			item.SetParent(transform, false);
			item.name = i.ToString();
			item.anchoredPosition = new Vector2(0, -ItemScale * i);
			mItemList.AddLast(item);
			item.gameObject.SetActive(true);

			foreach(var controller in controllers)
				controller.OnUpdateItem(i, item.gameObject);
		}

		foreach(var controller in controllers)
			controller.OnPostSetupItems();
	}

	void Update()
	{
		if(mItemList.First == null)
			return;

		// 内容が上へ動いた: 上に2行より多くはみ出した行を一番下へ回す
		float position = GetComponent<RectTransform>().anchoredPosition.y;
		while(position - mDiffPosition > ItemScale * 2) {
			mDiffPosition += ItemScale;
			var item = mItemList.First.Value;
			mItemList.RemoveFirst();
			mItemList.AddLast(item);
			int no = mCurrentItemNo + mInstantiateItemCount;
			item.anchoredPosition = new Vector2(0, -ItemScale * no);
			onUpdateItem.Invoke(no, item.gameObject);
			mCurrentItemNo++;
		}

		// 内容が下へ動いた: 一番下の行を一番上へ回す
		while(position - mDiffPosition < 0) {
			mDiffPosition -= ItemScale;
			var item = mItemList.Last.Value;
			mItemList.RemoveLast();
			mItemList.AddFirst(item);
			mCurrentItemNo--;
			item.anchoredPosition = new Vector2(0, -ItemScale * mCurrentItemNo);
			onUpdateItem.Invoke(mCurrentItemNo, item.gameObject);
		}
	}
}
