/*
 * Holds the flag sprites set in the inspector and returns one by index, with no range check.
 */
using UnityEngine;

// 国旗画像のデータ
public class NationalFlagData : MonoBehaviour
{
	// 国旗画像 (番号順 0～256)
	[SerializeField, Header("国旗画像")]
	private Sprite[] mNationalFlag;

	// 番号の国旗画像を返す
	public Sprite GetNationalFlag(int _no)
	{
		return mNationalFlag[_no];
	}
}
