// Stand-in for Item, the sample row of the outside uGUI list script InfiniteScroll.
using UnityEngine;
using UnityEngine.UI;

public class Item : MonoBehaviour
{
	// 番号を表示するテキスト
	[SerializeField]
	private Text mText;

	public void UpdateItem(int _count)
	{
		mText.text = _count.ToString();
	}
}
