/*
 * Pause screen. Showing it pauses the game at GAME level, and its resume button hides it and
 * decides whether play restarts. The flags are set from outside before it is shown, and the heart
 * state is applied each time it opens.
 */
using UnityEngine;

/// <summary>
/// ポーズ画面
/// </summary>
public class Challenge_Pause : MonoBehaviour
{
	/// <summary>シーン</summary>
	[SerializeField, Header("シーン")]
	private Scene_Challenge mSceneChallenge;

	/// <summary>ハート表示</summary>
	[SerializeField, Header("ハート")]
	private GameObject mHeart;

	/// <summary>ハートのON,OFF</summary>
	private bool mHeartFlg;
	/// <summary>ゲーム開始済みか</summary>
	private bool mGameStartFlg;
	/// <summary>スタート待ち中か</summary>
	private bool mChallengeStanbyFlg;

	void OnEnable()
	{
		//ゲームを止める
		StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME);
		mHeart.SetActive(mHeartFlg);
	}

	/// <summary>再開ボタン</summary>
	public void ClickResumeButton()
	{
		gameObject.SetActive(false);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		//スタート待ち中はタッチで始まるまで止めたまま
		if (mChallengeStanbyFlg) return;

		// If the game has not started yet, the pause is cleared but the scene is not resumed.
		StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE);
		if (mGameStartFlg)
		{
			mSceneChallenge.Resume();
		}
	}

	public void SetHeartFlg(bool _flg)
	{
		mHeartFlg = _flg;
	}

	public void SetGameStartFlg(bool _flg)
	{
		mGameStartFlg = _flg;
	}

	public void SetChallengeStanbyFlg(bool _flg)
	{
		mChallengeStanbyFlg = _flg;
	}
}
