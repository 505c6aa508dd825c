using UnityEngine;

/// <summary>
/// チャレンジ(プレイ)で共通に使うデータ
/// </summary>
public class Challenge_Data
{
	/// <summary>
	/// リトライの状態 (Scene_Challenge.gsChallengeRetry に保存する)
	/// </summary>
	public enum RETRY_TYPE
	{
		INIT = 0,	// 初回のプレイ
		CLEAR,		// クリアしてリトライ
		GAME_OVER,	// ゲームオーバーでリトライ
	}

	/// <summary>記録なしのタイム (サーバーのワールドレコードの初期値は空)</summary>
	public static readonly string DEFAULT_TIME = string.Empty;

	// プレイ回数の保存キー
	private static readonly string PREF_PLAY_COUNT = "PREF_CHALLENGE_PLAY_COUNT";

	// 前回かけたBGM
	private static AudioManager.BGM_INDEX mBgmIndex = AudioManager.BGM_INDEX.CHALLENGE_2;

	/// <summary>
	/// プレイ回数を加算する
	/// </summary>
	public static void AddPlayCount(int _count)
	{
		PlayerPrefs.SetInt(PREF_PLAY_COUNT, PlayerPrefs.GetInt(PREF_PLAY_COUNT, 0) + _count);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 次にかけるBGM (二種類を交互に)
	/// </summary>
	public static AudioManager.BGM_INDEX GetBgmIndexNext()
	{
		mBgmIndex = mBgmIndex == AudioManager.BGM_INDEX.CHALLENGE_1 ? AudioManager.BGM_INDEX.CHALLENGE_2 : AudioManager.BGM_INDEX.CHALLENGE_1;
		return mBgmIndex;
	}
}
