/*
 * Static wrappers over PlayerPrefs for the point total, per-stage challenge best times and the
 * last launch day; every setter writes the value and then calls PlayerPrefs.Save immediately.
 */
using UnityEngine;

/// <summary>
/// ゲームのセーブデータ (PlayerPrefs)
/// </summary>
public class GameSaveData
{
	private const string SAVE_GAME_POINT = "SAVE_GAME_POINT";				// 所持ポイント
	/// <summary>
	/// The stage number is appended to this prefix, so each stage gets its own key.
	/// </summary>
	private const string SAVE_CHALLENGE_BEST_TIME = "SAVE_CHALLENGE_BEST_TIME_";	// チャレンジのベストタイム(+ステージ番号)
	private const string SAVE_DAY = "SAVE_DAY";							// 最後に起動した日

	// 記録なしのタイム (3599秒を超えると記録なし扱い)
	public const float BEST_TIME_NONE = 3600.0f;

	// ポイント
	public static int GetGamePoint()
	{
		return PlayerPrefs.GetInt(SAVE_GAME_POINT, 0);
	}
	public static void AddGamePoint(int _point)
	{
		// Read-modify-write: the new total is the stored value plus _point, with no bound applied
		// in either direction.
		PlayerPrefs.SetInt(SAVE_GAME_POINT, GetGamePoint() + _point);
		PlayerPrefs.Save();
	}
	public static void ReduceGamePoint(int _point)
	{
		PlayerPrefs.SetInt(SAVE_GAME_POINT, GetGamePoint() - _point);
		PlayerPrefs.Save();
	}

	// チャレンジのベストタイム
	public static float GetChallengeBestTime(int _no)
	{
		// A stage with no stored time returns BEST_TIME_NONE, which callers treat as no record.
		return PlayerPrefs.GetFloat(SAVE_CHALLENGE_BEST_TIME + _no, BEST_TIME_NONE);
	}
	public static void SetChallengeBestTime(int _no, float _time)
	{
		PlayerPrefs.SetFloat(SAVE_CHALLENGE_BEST_TIME + _no, _time);
		PlayerPrefs.Save();
	}

	// 日付
	public static int GetDay()
	{
		return PlayerPrefs.GetInt(SAVE_DAY, 0);
	}
	public static void SetDay(int _day)
	{
		PlayerPrefs.SetInt(SAVE_DAY, _day);
		PlayerPrefs.Save();
	}
}
