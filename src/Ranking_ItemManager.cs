/*
 * Fetches a ranking through the NiftyNetwork singleton, copies each entry into parallel lists, and
 * feeds them to InfiniteScroll rows. RequestGetRank starts the fetch. On success, CallbackGetRank
 * fills the lists, sets mInitFlg, fills the fixed own-rank row and runs OnPostSetupItems.
 * OnPostSetupItems sizes the content and hooks OnUpdateItem, and OnUpdateItem fills each row by
 * index. On failure, a dialog offers a retry, or a scene change back to edit mode.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(InfiniteScroll))]
public class Ranking_ItemManager : UnityEngine.EventSystems.UIBehaviour, IInfiniteScrollSetup
{
	[SerializeField]
	private ScrollRect scrollRect;

	// 各ゲーム内で使用する画像関連のデータ
	[SerializeField, Header("国旗画像データ")]
	private NationalFlagData mNationalFlagData;
	[SerializeField, Header("ボール画像データ")]
	private BallSpriteData mBallSpriteData;

	// ランキングデータが取れたかどうか
	private bool mInitFlg = false;

	// 本日のランキング情報を取得したかどうか
	private bool mToday;

	// スクロールリスト
	[SerializeField, Header("スクロールリスト")]
	private InfiniteScroll mInfiniteScroll;

	// 自分の順位を表示している時の帯部分
	[SerializeField, Header("自分の順位用帯画像")]
	private Sprite[] mMyRankBandTex;
	/// <summary>
	/// The player's 1-based rank from the last response. The matching list index is mMyRankNum - 1.
	/// </summary>
	private int mMyRankNum;

	// 自分の順位
	[SerializeField, Header("自分の順位")]
	private Ranking_Item mMyRank;

	// データを格納するリスト
	private List<string> mNameList = new List<string>();
	/// <summary>
	/// These lists run in parallel, so entry i of each belongs to the same ranking entry.
	/// </summary>
	private List<string> mTimeList = new List<string>();
	private List<int> mNationalFlagList = new List<int>();
	private List<string> mBallNameList = new List<string>();

	protected override void Awake()
	{
		base.Awake();

		// Until a response arrives, OnPostSetupItems and OnUpdateItem both return at once.
		mInitFlg = false;

		// ランキングの一番最初に自分の順位がついている部分の初期化
		mMyRank.SetData(0, string.Empty, new System.DateTime().ToString("mm:ss.ff"),
						 mBallSpriteData.GetBallSprite(string.Empty), mNationalFlagData.GetNationalFlag(0), null);
	}

	public void RequestGetRank(bool _today = true)
	{
		mToday = _today;
		// The reply is delivered to CallbackGetRank. mToday is kept so a retry asks for the same
		// ranking.
		SingletonCustom<NiftyNetwork>.Instance.CallGetRank(_today, true, CallbackGetRank);
	}

	// ランキング取得のコールバック関数-------------
	public void CallbackGetRank(NiftyNetwork.ReturnGetRank value)
	{
		if(value.success) {
			if(DebugManager.Instance.IsShowLog()) { Debug.Log("ランクを受信しました"); }
		} else {
			if(DebugManager.Instance.IsShowLog()) { Debug.Log("通信に失敗しました"); }

			// The dialog's yes and no buttons call RestartConnect and CancelConnect on this object
			// by method name, so those names must not change.
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(
				TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT_RETRY),
				new GameObject[] { gameObject, gameObject }, new string[] { "RestartConnect", "CancelConnect" }, new string[] { "yes", "no" });
			return;
		}

		// The lists are cleared first, so a retried request replaces the entries instead of
		// appending to them.
		mNameList.Clear();
		mNationalFlagList.Clear();
		mTimeList.Clear();
		mBallNameList.Clear();

		for(int i = 0; i < value.count; i++) {
			if(DebugManager.Instance.IsShowLog())
				Debug.Log(i + ". " + value.rankList[i].userName + " " + value.rankList[i].country + " " + value.rankList[i].record);
			
			mNameList.Add(value.rankList[i].userName);
			mNationalFlagList.Add(value.rankList[i].country);
			mTimeList.Add(value.rankList[i].record);
			mBallNameList.Add(value.rankList[i].ball);
		}
		mInitFlg = true;

		// Stored for OnUpdateItem, which compares it with each row index to place the own-rank
		// band.
		mMyRankNum = value.myRank.num;

		// 自分の順位部分の情報を与える
		mMyRank.SetData(value.myRank.num,
						value.myRank.num == -1 ? TextData.GetGameText(TextData.GAME_TEXT_TYPE.UNREGISTERED) : TextData.GetGameText(TextData.GAME_TEXT_TYPE.YOUR_RANK),
						value.myRank.record,
						mBallSpriteData.GetBallSprite(Scene_Challenge.GetSelectBallName()),
						mNationalFlagData.GetNationalFlag(value.myRank.country),
						null);

		// The scroll is enabled before the list is sized, so the rows exist when OnPostSetupItems
		// hooks the update listener.
		mInfiniteScroll.enabled = true;
		OnPostSetupItems();
	}

	// 再送信
	void RestartConnect()
	{
		RequestGetRank(mToday);
	}

	// 再送信しない
	void CancelConnect()
	{
		Debug.Log( "再送信しない" );
		// This asks whether to go back and calls ReturnEditMode on this object by name.
		SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.RETURN_SELECT), gameObject, "ReturnEditMode" );
	}

	// エディットモードへ戻る
	void ReturnEditMode()
	{
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT);
	}

	public void OnPostSetupItems()
	{
		// InfiniteScroll can also call this before any data exists. In that case nothing is
		// hooked, and the real setup runs from CallbackGetRank.
		if(!mInitFlg)
			return;

		var infScroll = GetComponent<InfiniteScroll>();

		// 各項目を更新する際に呼ばれるリスナを設定
		infScroll.onUpdateItem.AddListener(OnUpdateItem);

		scrollRect.movementType = ScrollRect.MovementType.Elastic;

		var rectTransform = GetComponent<RectTransform>();
		var size = rectTransform.sizeDelta;
		// For example, ItemScale 100 and 50 entries give a content height of 5000.
		size.y = infScroll.ItemScale * mNameList.Count;
		rectTransform.sizeDelta = size;
	}

	public void OnUpdateItem(int index, GameObject obj)
	{
		if(!mInitFlg)
			return;

		// 配置するランキング順位以上のデータがない場合は非表示にする
		if(index < 0 || index >= mNameList.Count) {
			obj.SetActive(false);
			return;
		}

		// 情報を与える
		obj.GetComponent<Ranking_Item>().SetData
		(
			index + 1,													// 順位
			mNameList[index],											// 名前
			mTimeList[index],											// クリア時間
			mBallSpriteData.GetBallSprite(mBallNameList[index]),		// ボール画像
			mNationalFlagData.GetNationalFlag(mNationalFlagList[index]),// 国画像
			// 自分の順位の場合に表示する帯部分
			( mMyRankNum - 1 == index ) ? mMyRankBandTex[Define.IsEnglishLanguage() ? 1 : 0] : null
		);

		// ゲームオブジェクトをアクティブにする
		obj.SetActive(true);
	}
}
