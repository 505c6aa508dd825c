/*
 * Shows the saved heart count from StageEditDataManager as a row of heart objects. ReduceHeart and
 * AddHeart first change the stored count and then redraw from the stored value. ShowHeart compares
 * the new count with the last one drawn to decide which hearts get an effect.
 */
using UnityEngine;

/// <summary>
/// チャレンジのハート表示。保存されたハート数(StageEditDataManager)を変えて表示を合わせる
/// </summary>
public class HeartListManager : MonoBehaviour
{
	[SerializeField][Header("ハート")]
	GameObject[] mHeart;

	[SerializeField][Header("ハートごとのエフェクト")]
	HeartHealEffect[] mHealEffect;

	// 表示しているハート数
	int mShowNum;

	void OnEnable()
	{
		ShowHeart(StageEditDataManager.GetHeartNum(), false);
	}

	public void ReduceHeart(int _num, bool _effect = false)
	{
		StageEditDataManager.SetHeartNum(StageEditDataManager.GetHeartNum() - _num);
		ShowHeart(StageEditDataManager.GetHeartNum(), _effect);
	}

	public void AddHeart(int _num, bool _effect)
	{
		StageEditDataManager.SetHeartNum(StageEditDataManager.GetHeartNum() + _num);
		ShowHeart(StageEditDataManager.GetHeartNum(), _effect);
	}

	// _num 個表示する。増えたハートには回復、減ったハートには消える演出
	void ShowHeart(int _num, bool _effect)
	{
		for(int i = 0; i < mHeart.Length; i++)
		{
			// Only hearts whose visibility flips get an effect, e.g. going from 3 to 1 plays
			// Play(false) on indices 1 and 2.
			if(_effect && (i < _num) != (i < mShowNum))
			{
				mHealEffect[i].gameObject.SetActive(true);
				mHealEffect[i].Play(i < _num);
			}
			mHeart[i].SetActive(i < _num);
		}
		// Remembered so the next call can tell which hearts changed.
		mShowNum = _num;
	}
}
