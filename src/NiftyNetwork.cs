/*
 * Wraps synchronous NiftyServer calls so that their results reach callbacks from a coroutine one
 * frame later. Each public Call method hands a closure to Request, which counts the pending
 * request and may show a text-mesh connecting label. _Request runs the closure and turns a
 * NiftyServer.ServerException into a default result whose success is false. It then decrements the
 * count and hides the label once nothing is pending. The closures also update state that later
 * calls and getters read: favourite and my-list IDs with their cursor, the current stage kept by
 * ToStageData, and the player's challenge record and period end.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ゲームサーバー(NIFTY Cloud mobile backend)との通信。要求は次のフレームで送られ、その場で
/// 返る結果をコールバックに渡す。通信中は GetAccessFlg() が true。失敗は success = false。
/// </summary>
public class NiftyNetwork : SingletonCustom<NiftyNetwork>
{
	/// <summary>
	/// Chooses the filter, ordering and candidate count used by CallFindStage; RANDOM goes through
	/// the default branch.
	/// </summary>
	public enum FIND_MODE{
		RANDOM,
		RECOMMEND,
		EASY,
		HARD,
		NEW,
		FAVORITE,
	}

	/// <summary>
	/// Base of every result type; success stays false unless a closure sets it, which is also how a
	/// caught server exception reaches the callback.
	/// </summary>
	public class ReturnBase {
		public bool success;
	}
	public class ReturnServer : ReturnBase {
		public int android;
		public int ios;
		public string message = string.Empty;
		public int state;
		public int maxRanking;
		public int yesterdayRankNum;
	}
	/// <summary>
	/// ToStageData sets mismatch for a null stage and unsupport for a version above STAGE_VERSION;
	/// both leave success false.
	/// </summary>
	public class StageData : ReturnBase {
		public bool mismatch;		// IDのステージがない
		public bool unsupport;		// 新しいバージョンのステージ
		public string stageId = string.Empty;
		public string stageName = string.Empty;
		public string stageData = string.Empty;
		public int playNum;
		public int clearNum;
		public string bestTime = string.Empty;
	}
	public class RankData {
		public int num;
		public string userName;
		public int country;
		public string record;
		public string ball;
	}
	/// <summary>
	/// Defaults are an empty list and a blank rank, so callbacks can read them even on failure.
	/// </summary>
	public class ReturnGetRank : ReturnBase {
		public int count;
		public RankData[] rankList = new RankData[0];
		public RankData myRank = new RankData();
	}
	public class ReturnSendRank : ReturnBase {
		public bool switchStage;	// チャレンジ期間が変わった
	}
	public class ReturnTime : ReturnBase {
		public bool switchStage;
	}
	public class MyStage {
		public string stageId = string.Empty;
		public string stageName = string.Empty;
		public string stageData = string.Empty;
	}
	public class MyStageData : ReturnBase {
		public MyStage[] stageList;
	}

	// このアプリが読めるステージのバージョン
	public static int STAGE_VERSION = 1;
	// お気に入りの上限
	public static int RECOMMEND_MAX_NUM = 10;
	// おすすめ・かんたん・むずかしい・新作で選ぶ候補数
	public static int FIND_CHOICE_NUM = 5;
	/// <summary>
	/// PlayerPrefs key under which GetUserId stores the generated identifier.
	/// </summary>
	static string PREF_USER_ID = "NIFTY_USER_ID";

	public ReturnServer returnServer = new ReturnServer();
	/// <summary>
	/// One MyStage per edit page, pre-filled with empty strings so unfilled slots can be read
	/// without null checks.
	/// </summary>
	public MyStageData myStageData = new MyStageData{ stageList = NewStageList() };

	/// <summary>
	/// Count of requests started but not yet finished; the label is hidden only when it returns to
	/// zero.
	/// </summary>
	int mAccessNum = 0;
	GameObject mConnectDialog;
	StageData mNowStage = new StageData();
	/// <summary>
	/// Favourite IDs from the last GetUser; mMyList is a separate copy taken in CallServer, so the
	/// refresh in CallEndGame does not shift the list FAVORITE searches walk.
	/// </summary>
	List<string> mFavoriteList = new List<string>();
	List<string> mMyList = new List<string>();
	/// <summary>
	/// Next position in mMyList for FAVORITE searches; CallServer resets it to 0.
	/// </summary>
	int mRecommendIndex = 0;
	/// <summary>
	/// Player's recorded time for the current challenge; empty means not yet registered this
	/// period.
	/// </summary>
	string mMyRecord = string.Empty;
	/// <summary>
	/// End of the current challenge period, filled by CallChallengeStage and read by GetTimeLeft;
	/// it holds the default DateTime until then.
	/// </summary>
	DateTime mChallengeEnd;

	static MyStage[] NewStageList()
	{
		MyStage[] list = new MyStage[StageEditDataManager.EDIT_STAGE_PAGE_NUM];
		for(int i = 0; i < list.Length; i++){
			list[i] = new MyStage();
		}
		return list;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);

		//通信中表示
		mConnectDialog = new GameObject("NiftyConnect");
		mConnectDialog.transform.SetParent(transform);
		// The label text follows the language setting at the time it is created.
		mConnectDialog.AddComponent<TextMesh>().text = Define.IsEnglishLanguage() ? "Connecting..." : "通信中...";
		mConnectDialog.SetActive(false);
	}

	/// <summary>
	/// Returns a per-install ID, creating a 32-hex-digit GUID (format "N") on first use; every
	/// server closure sends it.
	/// </summary>
	string GetUserId()
	{
		if(PlayerPrefs.GetString(PREF_USER_ID, string.Empty) == string.Empty){
			PlayerPrefs.SetString(PREF_USER_ID, Guid.NewGuid().ToString("N"));
			PlayerPrefs.Save();
		}
		return PlayerPrefs.GetString(PREF_USER_ID, string.Empty);
	}

	/// <summary>
	/// 要求を出す。次のフレームで _send を実行し、失敗したら success = false の結果を返す。
	/// </summary>
	void Request<T>(bool _showDialog, Func<T> _send, Action<T> _callback) where T : ReturnBase, new()
	{
		// Counted before the coroutine starts, so GetAccessFlg is already true in the calling
		// frame.
		mAccessNum++;
		if(_showDialog) mConnectDialog.SetActive(true);
		StartCoroutine(_Request(_send, _callback));
	}

	IEnumerator _Request<T>(Func<T> _send, Action<T> _callback) where T : ReturnBase, new()
	{
		// Waiting one frame lets the connecting label render before the blocking server call runs.
		yield return null;

		T value;
		try{
			// A caught ServerException is logged and replaced by new T(), whose success is false,
			// so the callback still runs.
			value = _send();
		}catch(NiftyServer.ServerException e){
			Debug.Log("NiftyNetwork: " + e.Message);
			value = new T();
		}

		// The label is shared, so it is hidden only after the last pending request, even one
		// started without showing it.
		mAccessNum--;
		if(mAccessNum == 0) HideDialog();
		// The callback may be null, as SetRewardFlg passes.
		if(_callback != null) _callback(value);
	}

	public bool GetAccessFlg()
	{
		return mAccessNum > 0;
	}

	public void HideDialog()
	{
		mConnectDialog.SetActive(false);
	}

	#region Call

	/// <summary>お知らせと自分のデータ(お気に入り・作ったステージ)の取得</summary>
	public void CallServer(bool _showDialog, Action<ReturnServer> _callback)
	{
		// Several server reads in one closure: the notice, the user record, then one GetStage for
		// each of the user's saved stages.
		Request(_showDialog, () => {
			NiftyServer.Notice notice = NiftyServer.GetNotice(GetUserId());
			NiftyServer.UserData user = NiftyServer.GetUser(GetUserId());

			mFavoriteList = user.favorites;
			mMyList = new List<string>(mFavoriteList);
			mRecommendIndex = 0;
			foreach(KeyValuePair<int, string> my in user.myStages){
				NiftyServer.Stage stage = NiftyServer.GetStage(GetUserId(), my.Value);
				// Stages that no longer exist, or whose slot key lies past the page array, are
				// skipped, leaving that slot's previous values in place.
				if(stage == null || my.Key >= myStageData.stageList.Length) continue;
				myStageData.stageList[my.Key].stageId = stage.id;
				myStageData.stageList[my.Key].stageName = stage.name;
				myStageData.stageList[my.Key].stageData = stage.data;
			}

			// The result is also kept in the public returnServer field for later reads.
			returnServer = new ReturnServer{ success = true, android = notice.android, ios = notice.ios,
				message = notice.message, state = notice.state, maxRanking = notice.maxRanking,
				yesterdayRankNum = notice.yesterdayRankNum };
			return returnServer;
		}, _callback);
	}

	/// <summary>条件に合うステージを探す</summary>
	public void CallFindStage(FIND_MODE _mode, bool _showDialog, Action<StageData> _callback)
	{
		Request(_showDialog, () => {
			if(_mode == FIND_MODE.FAVORITE){
				//マイリストの次のステージ
				if(mRecommendIndex >= mMyList.Count) return new StageData();
				StageData favorite = ToStageData(NiftyServer.GetStage(GetUserId(), mMyList[mRecommendIndex]));
				// The cursor advances only when the stage loaded and its version is supported, so
				// a missing or too-new stage comes back again on the next call; past the end a
				// default result with success false is returned.
				if(favorite.success) mRecommendIndex++;
				return favorite;
			}

			List<NiftyServer.Stage> list;
			switch(_mode){
			case FIND_MODE.RECOMMEND:
				//ハートの多い順
				list = NiftyServer.FindStages(GetUserId(), STAGE_VERSION, s => true, s => s.heart, true, FIND_CHOICE_NUM);
				break;
			case FIND_MODE.EASY:
				//クリア率の高い順
				list = NiftyServer.FindStages(GetUserId(), STAGE_VERSION, s => s.playNum > 0, s => CheckClearRate(s.playNum, s.clearNum), true, FIND_CHOICE_NUM);
				break;
			case FIND_MODE.HARD:
				//クリア率の低い順
				list = NiftyServer.FindStages(GetUserId(), STAGE_VERSION, s => s.playNum > 0, s => CheckClearRate(s.playNum, s.clearNum), false, FIND_CHOICE_NUM);
				break;
			case FIND_MODE.NEW:
				//新しい順
				list = NiftyServer.FindStages(GetUserId(), STAGE_VERSION, s => true, s => s.no, true, FIND_CHOICE_NUM);
				break;
			default:
				// RANDOM, and any other value, takes every stage with no limit, so the random pick
				// below covers the whole list.
				list = NiftyServer.FindStages(GetUserId(), STAGE_VERSION, s => true, s => s.no, false, int.MaxValue);
				break;
			}

			//候補からランダムに選ぶ
			if(list.Count == 0) return new StageData();
			// Random.Range with int bounds excludes the upper bound, so the index stays within
			// 0..Count-1.
			return ToStageData(list[UnityEngine.Random.Range(0, list.Count)]);
		}, _callback);
	}

	/// <summary>ステージIDで探す</summary>
	public void CallChooseStage(string _stageId, bool _showDialog, Action<StageData> _callback)
	{
		Request(_showDialog, () => ToStageData(NiftyServer.GetStage(GetUserId(), _stageId)), _callback);
	}

	/// <summary>今期のチャレンジステージ</summary>
	public void CallChallengeStage(bool _showDialog, Action<StageData> _callback)
	{
		Request(_showDialog, () => {
			// Also stores the period end and the player's own record, which GetTimeLeft,
			// GetRegisteredFlg and isBestScore read.
			NiftyServer.Stage stage = NiftyServer.GetChallengeStage(GetUserId(), out mChallengeEnd, out mMyRecord);
			return ToStageData(stage);
		}, _callback);
	}

	/// <summary>ランキングの取得(_today : 今期、false : 前期)</summary>
	public void CallGetRank(bool _today, bool _showDialog, Action<ReturnGetRank> _callback)
	{
		Request(_showDialog, () => {
			NiftyServer.Ranking ranking = NiftyServer.GetRanking(GetUserId(), _today);
			// Ranks are numbered from 1 in row order.
			ReturnGetRank value = new ReturnGetRank{ success = true, count = ranking.rows.Length,
				rankList = new RankData[ranking.rows.Length] };
			for(int i = 0; i < ranking.rows.Length; i++){
				value.rankList[i] = ToRankData(i + 1, ranking.rows[i]);
			}
			// With no own row the player gets rank -1 and a zero DateTime formatted as mm:ss.ff,
			// i.e. "00:00.00".
			value.myRank = ranking.myRow == null
				? new RankData{ num = -1, userName = string.Empty, record = new DateTime().ToString("mm:ss.ff"), ball = string.Empty }
				: ToRankData(ranking.myRank, ranking.myRow);
			return value;
		}, _callback);
	}

	/// <summary>チャレンジの記録をランキングに登録</summary>
	public void CallSendRank(string _userName, int _nationalFlag, string _time, string _ballName, bool _showDialog, Action<ReturnSendRank> _callback)
	{
		Request(_showDialog, () => {
			ReturnSendRank value = new ReturnSendRank{ success = true,
				switchStage = NiftyServer.SendRank(GetUserId(), _userName, _nationalFlag, _time, _ballName) };
			// The local record is updated only when the period did not switch; otherwise mMyRecord
			// keeps its previous value.
			if(!value.switchStage) mMyRecord = _time;
			return value;
		}, _callback);
	}

	/// <summary>チャレンジのリトライ(期間が変わっていないか)</summary>
	public void CallRetryTime(bool _showDialog, Action<ReturnTime> _callback)
	{
		Request(_showDialog, () => new ReturnTime{ success = true, switchStage = NiftyServer.RetryTime(GetUserId()) }, _callback);
	}

	/// <summary>プレイ結果(プレイ数・クリア・ハート・ベストタイム)を送る</summary>
	public void CallEndGame(int _playNum, bool _clear, bool _heart, bool _showDialog, Action<StageData> _callback)
	{
		Request(_showDialog, () => {
			// Sends results for the stage last stored by ToStageData, with its best time as
			// possibly changed by UpdateNowBestTime; the returned stage replaces mNowStage when
			// valid.
			NiftyServer.Stage stage = NiftyServer.EndGame(GetUserId(), mNowStage.stageId, _playNum, _clear, mNowStage.bestTime, _heart);
			mFavoriteList = NiftyServer.GetUser(GetUserId()).favorites;
			return ToStageData(stage);
		}, _callback);
	}

	/// <summary>作ったステージ(stageList[_index])を登録する</summary>
	public void CallSendMyStageData(int _index, bool _showDialog, Action<MyStageData> _callback)
	{
		Request(_showDialog, () => {
			MyStage my = myStageData.stageList[_index];
			// The returned ID is written back into the slot, so a first upload gives the slot its
			// ID and later uploads send that ID again.
			my.stageId = NiftyServer.Upload(GetUserId(), _index, my.stageId, my.stageName, my.stageData);
			myStageData.success = true;
			return myStageData;
		}, _callback);
	}

	/// <summary>前期ランキングの報酬を受け取ったことをサーバーに伝える</summary>
	public void SetRewardFlg()
	{
		// Fire-and-forget: no label and no callback, so a failure only shows up in the log.
		Request<ReturnServer>(false, () => {
			NiftyServer.SetReward(GetUserId());
			return new ReturnServer{ success = true };
		}, null);
	}

	#endregion

	/// <summary>
	/// Converts a server stage into a result and, only when it is usable, makes it mNowStage for
	/// CallEndGame and the best-time checks; null and too-new stages leave mNowStage unchanged.
	/// </summary>
	StageData ToStageData(NiftyServer.Stage _stage)
	{
		StageData value = new StageData();
		if(_stage == null){
			value.mismatch = true;
		}else if(_stage.version > STAGE_VERSION){
			value.unsupport = true;
		}else{
			value = new StageData{ success = true, stageId = _stage.id, stageName = _stage.name, stageData = _stage.data,
				playNum = _stage.playNum, clearNum = _stage.clearNum, bestTime = _stage.bestTime };
			mNowStage = value;
		}
		return value;
	}

	RankData ToRankData(int _num, NiftyServer.RankRow _row)
	{
		return new RankData{ num = _num, userName = _row.userName, country = _row.country, record = _row.record, ball = _row.ball };
	}

	/// <summary>クリア率(%)。遊ばれていなければ 0</summary>
	public static float CheckClearRate(int _playNum, int _clearNum)
	{
		// Zero or negative plays give 0 instead of dividing by zero.
		if(_playNum <= 0) return 0f;
		// Cast before dividing to keep the fraction, e.g. 3 clears of 8 plays gives 37.5.
		return (float)_clearNum / _playNum * 100f;
	}

	#region Favorite

	//今のステージがお気に入りか
	public bool isRecommendedCheck()
	{
		// Checks the current edit stage ID against the favourites from the last server refresh.
		return mFavoriteList.Contains(StageEditDataManager.GetEditStageId());
	}

	public int GetRecommendNum()
	{
		return mFavoriteList.Count;
	}

	public int GetRecommendMaxNum()
	{
		return RECOMMEND_MAX_NUM;
	}

	//マイリストの何番目を遊んでいるか(1から)
	public int GetRecommendIndex()
	{
		// After each successful FAVORITE search this equals the number of stages already taken
		// from the list, so it reads as a 1-based position.
		return mRecommendIndex;
	}

	public int GetmyListNum()
	{
		return mMyList.Count;
	}

	#endregion

	#region Time

	//今期のランキングに登録済みか
	public bool GetRegisteredFlg()
	{
		// True once CallChallengeStage returned a record or CallSendRank stored one.
		return mMyRecord != string.Empty;
	}

	//チャレンジの自己ベストを更新したか
	public bool isBestScore(string _time)
	{
		// Times are compared as strings in ordinal order, which matches time order only when both
		// use the same fixed-width format such as mm:ss.ff, e.g. "01:05.20" beats "01:10.00".
		return mMyRecord == string.Empty || string.CompareOrdinal(_time, mMyRecord) < 0;
	}

	//今のステージのベストタイムを更新したか
	public bool isBestTimeNowData(string _time)
	{
		// An empty best time always counts as beaten.
		return mNowStage.bestTime == string.Empty || string.CompareOrdinal(_time, mNowStage.bestTime) < 0;
	}

	public void UpdateNowBestTime(string _time)
	{
		mNowStage.bestTime = _time;
	}

	//チャレンジ期間の残り時間
	public TimeSpan GetTimeLeft()
	{
		// Clamped, so an ended or never-set period returns zero instead of a negative span.
		TimeSpan left = mChallengeEnd - DateTime.Now;
		return left < TimeSpan.Zero ? TimeSpan.Zero : left;
	}

	#endregion
}
