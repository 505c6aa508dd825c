// Stand-in for IInfiniteScrollSetup of the outside uGUI list script InfiniteScroll.
using UnityEngine;

public interface IInfiniteScrollSetup
{
	// 行を並べ終えた時に呼ばれる
	void OnPostSetupItems();
	// 行に表示する番号が決まった時に呼ばれる
	void OnUpdateItem(int itemCount, GameObject obj);
}
