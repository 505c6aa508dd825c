/*
 * Game-wide constants (zero-padded format strings, counts, save-key names, version numbers, review
 * intervals) plus two helpers that read the language choice stored in PlayerPrefs under
 * "LanguageNo". Both helpers read that key with a default of 0, so an unset key means Japanese.
 */
using UnityEngine;

/// <summary>
/// 定数等を定義するクラス
/// </summary>
public class Define : MonoBehaviour
{
	/// <summary>
	/// Composite format strings that pad a number to 1–4 digits; for example,
	/// string.Format(FORMAT_ZERO_3, 7) gives "007".
	/// </summary>
	public static readonly string FORMAT_ZERO_1 = "{0:0}";
	public static readonly string FORMAT_ZERO_2 = "{0:00}";
	public static readonly string FORMAT_ZERO_3 = "{0:000}";
	public static readonly string FORMAT_ZERO_4 = "{0:0000}";
	
	// ステージなどの数
	public static readonly int STAGE_NUM = 20;
	public static readonly int CHALLENGE_SET_NUM = 36;
	public static readonly int BALL_NUM = 83;

	public enum Language
	{
		/// <summary>
		/// The explicit 0 matches the default used when reading "LanguageNo"; English is then 1 and
		/// Korean 2.
		/// </summary>
		Japanese=0,
		English,
		Korean,
	}
	public static string TEXTURE_ENGLISH_NAME = "_English";
	public static bool IsEnglishLanguage()
	{
		int no = PlayerPrefs.GetInt("LanguageNo",0);
		// Only 0 counts as non-English, so a stored Korean value (2) also makes this return true.
		if( no == 0)
			return false;
		return true;
	}
	public static Language GetLanguage()
	{
		return (Language)PlayerPrefs.GetInt("LanguageNo",(int)Language.Japanese);
	}
	
	// セーブに使用する定数
	public const string SAVE_REVIEW_FLG = "SAVE_REVIEW_FLG";		// レビュー(口コミ)を表示するかを判定する（number)
	public const string SAVE_REVIEW_COUNT = "SAVE_REVIEW_COUNT";	// 遷移回数をカウントする（number）

	public const string SAVE_CHALLENGE_REVIEW_COUNT = "SAVE_CHALLENGE_REVIEW_COUNT";	// チャレンジ遷移回数をカウントする（number）

	public const int REVIEW_VERSION_NO = 1;							// レビューを再表示するためのバージョン番号（管理者側で設定）

	// データ番号	
	public const int GIMMICK_VERSION_NO = 2;						// ギミックを再読み込みするか判定するためのバージョン番号（管理者側で設定）
	public const int STAGE_VERSION_NO = 1;							// ステージを再読み込みするか判定するためのバージョン番号（管理者側で設定）

	//アプリのバージョン番号
	public const int APP_VERSION_NO_ANDROID = 1;					// androidのバージョン番号
	public const int APP_VERSION_NO_IOS = 1;						// iosのバージョン番号

	public const float BGM_VOLUME = 1.0f;							// BGMの音量

	public const int REVIEW_START_INTERVAL = 15;					// 初回のレビュー表示間隔
	public const int REVIEW_INTERVAL = 30;							// 次回以降のレビュー表示間隔
}
