/*
 * Keeps every shown text as a {Japanese, English} pair in three dictionaries keyed by the three
 * enums. Each Get*Text method looks up the pair, and GetText picks index 1 when
 * Define.IsEnglishLanguage() is true, else index 0. The language is asked on every call, so a
 * change of language shows on the next lookup with nothing to reload.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 表示テキスト (日本語 / 英語)
/// 英語は Define.IsEnglishLanguage() のとき
/// </summary>
public class TextData
{
	// ゲーム内テキスト
	public enum GAME_TEXT_TYPE
	{
		/// <summary>
		/// The members serve only as dictionary keys here and their numeric values are never
		/// stored, so reordering them does not change any lookup in this class.
		/// </summary>
		CURRENT_RANKINGS,
		PREVIOUS_RANKINGS,
		OUTSIDE_RANKINGS,
		UNREGISTERED,
		YOUR_RANK,
		STAGE_ID,
		THIS_TIME_CHALLENGE_STAGE,
		/// <summary>
		/// This entry's two sides have different shapes, four '|'-separated pieces against a single
		/// suffix, so code that builds the remaining-time string has to branch on the language, not
		/// only take what GetGameText returns.
		/// </summary>
		TIME_LIMIT,
	}

	// ダイアログテキスト
	public enum DIALOG_TEXT_TYPE
	{
		BALL_AND_SWITCH,
		BALL_ONLY_ONE,
		OBJECT_NUM_OVER,
		CHECK_STAGE_OVERWRITE,
		CONNECTION_TIME_OUT,
		/// <summary>
		/// The RETRY text adds a second line after '\n' that asks a question, so it fits a dialog
		/// with answer buttons, unlike the plain CONNECTION_TIME_OUT text.
		/// </summary>
		CONNECTION_TIME_OUT_RETRY,
		DONT_RECOMMENDED_MY_STAGE,
		UNABLE_ADD_FAVORITES,
		FINISH_AGGREGATE,
		FINISH_CHALLENGE_STAGE,
		FULL_RECOVERY_HEART,
		HEART_SHORTAGE_POINT,
		HEART_SHORTAGE_VIDEO_AD,
		POINT_SHORTAGE,
		ID_DIFFERENT,
		NOT_CORRESPOND_STAGE,
		NO_MYLIST,
		PLEASE_APP_UPDATE,
		PLEASE_ENTER_CHARACTER,
		RANKIN_REWARD,
		RETURN_SELECT,
		RETURN_TITLE,
		SCREENSHOT_PERMISSION_INFO,
		SCREENSHOT_PERMISSION_OPEN_SETTINGS,
		WANT_TO_UPLOAD,
		UPLOAD_COMPLETE,
	}

	// その他のテキスト
	public enum OTHER_TEXT_TYPE
	{
		SHARE_MAIN,
		STORE_URL,
		MARKET_URL,
	}

	// { 日本語, 英語 }
	private static readonly Dictionary<GAME_TEXT_TYPE, string[]> GAME_TEXT = new Dictionary<GAME_TEXT_TYPE, string[]>
	{
		{ GAME_TEXT_TYPE.CURRENT_RANKINGS,			new string[] { "今回のランキング", "Current Rankings" } },
		{ GAME_TEXT_TYPE.PREVIOUS_RANKINGS,			new string[] { "前回のランキング", "Previous Rankings" } },
		{ GAME_TEXT_TYPE.OUTSIDE_RANKINGS,			new string[] { "圏外", "Out of rank" } },
		{ GAME_TEXT_TYPE.UNREGISTERED,				new string[] { "未登録", "Unregistered" } },
		{ GAME_TEXT_TYPE.YOUR_RANK,					new string[] { "あなたの順位", "Your rank" } },
		{ GAME_TEXT_TYPE.STAGE_ID,					new string[] { "ステージID", "Stage ID" } },
		{ GAME_TEXT_TYPE.THIS_TIME_CHALLENGE_STAGE,	new string[] { "今回のチャレンジステージ", "This challenge stage" } },
		// 日本語は '|' で区切って 時・分・秒 を挟む / 英語は "hh:mm:ss" の後ろに付く
		{ GAME_TEXT_TYPE.TIME_LIMIT,				new string[] { "残り|時間|分|秒", " left" } },
	};

	/// <summary>
	/// Every array here and in the other two tables needs at least two items, Japanese at 0 and
	/// English at 1, because GetText indexes them without a length check; a one-item array throws
	/// IndexOutOfRangeException once English is chosen.
	/// </summary>
	private static readonly Dictionary<DIALOG_TEXT_TYPE, string[]> DIALOG_TEXT = new Dictionary<DIALOG_TEXT_TYPE, string[]>
	{
		{ DIALOG_TEXT_TYPE.BALL_AND_SWITCH,			new string[] { "ボールとスイッチを置いてください", "Place a ball and a switch." } },
		{ DIALOG_TEXT_TYPE.BALL_ONLY_ONE,			new string[] { "ボールは1つだけ置けます", "Only one ball can be placed." } },
		{ DIALOG_TEXT_TYPE.OBJECT_NUM_OVER,			new string[] { "オブジェクトが多すぎます", "There are too many objects." } },
		{ DIALOG_TEXT_TYPE.CHECK_STAGE_OVERWRITE,	new string[] { "アップロードしたステージを上書きしますか？", "Overwrite the uploaded stage?" } },
		{ DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT,		new string[] { "通信に失敗しました", "Connection failed." } },
		{ DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT_RETRY,	new string[] { "通信に失敗しました\nもう一度試しますか？", "Connection failed.\nTry again?" } },
		{ DIALOG_TEXT_TYPE.DONT_RECOMMENDED_MY_STAGE,	new string[] { "自分のステージにはハートを付けられません", "You cannot add a heart to your own stage." } },
		{ DIALOG_TEXT_TYPE.UNABLE_ADD_FAVORITES,	new string[] { "これ以上お気に入りに追加できません", "No more favourites can be added." } },
		{ DIALOG_TEXT_TYPE.FINISH_AGGREGATE,		new string[] { "集計が終わりました", "The rankings have been counted." } },
		{ DIALOG_TEXT_TYPE.FINISH_CHALLENGE_STAGE,	new string[] { "チャレンジステージが終了しました", "This challenge stage has ended." } },
		{ DIALOG_TEXT_TYPE.FULL_RECOVERY_HEART,		new string[] { "ハートが全回復しました", "Your hearts are fully restored." } },
		{ DIALOG_TEXT_TYPE.HEART_SHORTAGE_POINT,	new string[] { "ハートが足りません\nポイントを使って挑戦しますか？", "Not enough hearts.\nUse points to play?" } },
		{ DIALOG_TEXT_TYPE.HEART_SHORTAGE_VIDEO_AD,	new string[] { "ハートが足りません\n動画を見て回復しますか？", "Not enough hearts.\nWatch a video to restore them?" } },
		{ DIALOG_TEXT_TYPE.POINT_SHORTAGE,			new string[] { "ポイントが足りません", "Not enough points." } },
		{ DIALOG_TEXT_TYPE.ID_DIFFERENT,			new string[] { "IDが違います", "The ID is wrong." } },
		{ DIALOG_TEXT_TYPE.NOT_CORRESPOND_STAGE,	new string[] { "このステージには対応していません", "This stage is not supported." } },
		{ DIALOG_TEXT_TYPE.NO_MYLIST,				new string[] { "お気に入りがありません", "You have no favourites." } },
		{ DIALOG_TEXT_TYPE.PLEASE_APP_UPDATE,		new string[] { "アプリを更新してください", "Please update the app." } },
		{ DIALOG_TEXT_TYPE.PLEASE_ENTER_CHARACTER,	new string[] { "文字を入力してください", "Please enter some text." } },
		{ DIALOG_TEXT_TYPE.RANKIN_REWARD,			new string[] { "ランキング入賞のポイントを獲得しました", "You got points for your ranking." } },
		{ DIALOG_TEXT_TYPE.RETURN_SELECT,			new string[] { "セレクト画面に戻ります", "Back to the select screen." } },
		{ DIALOG_TEXT_TYPE.RETURN_TITLE,			new string[] { "タイトルに戻ります", "Back to the title." } },
		{ DIALOG_TEXT_TYPE.SCREENSHOT_PERMISSION_INFO,	new string[] { "スクリーンショットの保存には許可が必要です", "Saving a screenshot needs permission." } },
		{ DIALOG_TEXT_TYPE.SCREENSHOT_PERMISSION_OPEN_SETTINGS,	new string[] { "設定画面で保存を許可しますか？", "Allow saving in the settings?" } },
		{ DIALOG_TEXT_TYPE.WANT_TO_UPLOAD,			new string[] { "ステージをアップロードしますか？", "Upload this stage?" } },
		{ DIALOG_TEXT_TYPE.UPLOAD_COMPLETE,			new string[] { "アップロードしました\nシェアしますか？", "Uploaded.\nShare this stage?" } },
	};

	/// <summary>
	/// SHARE_MAIN ends with a space so whatever is appended to it stays apart, and both URL entries
	/// repeat the same value so the language choice leaves them unchanged.
	/// </summary>
	private static readonly Dictionary<OTHER_TEXT_TYPE, string[]> OTHER_TEXT = new Dictionary<OTHER_TEXT_TYPE, string[]>
	{
		{ OTHER_TEXT_TYPE.SHARE_MAIN,	new string[] { "このステージに挑戦！ ", "Try this stage! " } },
		{ OTHER_TEXT_TYPE.STORE_URL,	new string[] { "https://example.com/store", "https://example.com/store" } },
		{ OTHER_TEXT_TYPE.MARKET_URL,	new string[] { "https://example.com/market", "https://example.com/market" } },
	};

	public static string GetGameText(GAME_TEXT_TYPE _type)
	{
		// The indexer throws KeyNotFoundException for a member with no entry, so each member added
		// to an enum needs a matching pair in its table.
		return GetText(GAME_TEXT[_type]);
	}
	public static string GetDialogText(DIALOG_TEXT_TYPE _type)
	{
		return GetText(DIALOG_TEXT[_type]);
	}
	public static string GetOtherText(OTHER_TEXT_TYPE _type)
	{
		return GetText(OTHER_TEXT[_type]);
	}

	// 言語で選ぶ
	private static string GetText(string[] _text)
	{
		// Any result other than true gives Japanese, so Japanese is the fallback for every
		// language that is not English.
		return Define.IsEnglishLanguage() ? _text[1] : _text[0];
	}
}
