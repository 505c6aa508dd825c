using UnityEngine;

// 各シーンであるヘルプ表示に必要な情報を保持しておくクラス
public class HelpManager : MonoBehaviour
{
	// ヘルプ表示に必要な情報
	public GameObject[] mHelpList;

	// アクセス処理
	public GameObject[] GetHelpList() { return mHelpList; }
}
