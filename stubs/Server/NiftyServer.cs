// Stand-in for the game's server (NIFTY Cloud mobile backend): an in-memory store that the game's
// client NiftyNetwork reads and writes, no network. Starts from NiftyServerData.txt beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class NiftyServer
{
	// 通信エラー (設定 FailFlg で全要求が失敗する)
	public class ServerException : Exception
	{
		public ServerException(string _msg) : base(_msg) { }
	}

	public class Stage
	{
		public string id, name, data, bestTime = string.Empty, owner = string.Empty;
		public int no, version, playNum, clearNum, heart;
		public Stage Copy() { return (Stage)MemberwiseClone(); }
	}

	public class RankRow
	{
		public string userId, userName, record, ball;
		public int country;
		public RankRow Copy() { return (RankRow)MemberwiseClone(); }
	}

	public class Notice
	{
		public int state, android, ios, maxRanking, yesterdayRankNum;
		public string message;
	}

	public class UserData
	{
		public List<string> favorites = new List<string>();
		public Dictionary<int, string> myStages = new Dictionary<int, string>();
		public int rewardPeriod = -1, challengePeriod = -1;
	}

	public class Ranking
	{
		public RankRow[] rows;
		public int myRank;
		public RankRow myRow;
	}

	// 設定 (スタートから変えられる)
	public static bool FailFlg;
	public static int NoticeState, AppVersion, MaxRanking;
	public static string NoticeMessage;
	public static int YesterdayRank;	// -1 : 前期ランキングの順位
	public static DateTime ChallengeEnd;

	static List<Stage> mStages;
	static List<string> mChallengeIds;
	static List<RankRow> mNowRank, mLastRank;
	static Dictionary<string, UserData> mUsers;
	static int mPeriod, mNextId;

	static NiftyServer() { Reset(); }

	// データファイルから初期状態に戻す
	public static void Reset()
	{
		FailFlg = false;
		NoticeState = 0; AppVersion = 1; MaxRanking = 100; NoticeMessage = string.Empty; YesterdayRank = -1;
		ChallengeEnd = DateTime.Today.AddDays(1);
		mStages = new List<Stage>(); mChallengeIds = new List<string>();
		mNowRank = new List<RankRow>(); mLastRank = new List<RankRow>();
		mUsers = new Dictionary<string, UserData>();
		mPeriod = 0;
		foreach(string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Server", "NiftyServerData.txt")))
		{
			string[] fields = line.Split('\t');
			switch(fields[0])
			{
			case "stage":
				mStages.Add(new Stage{ no = mStages.Count, id = fields[1], name = fields[2], playNum = int.Parse(fields[3]), clearNum = int.Parse(fields[4]),
					bestTime = fields[5], heart = int.Parse(fields[6]), data = fields[7], version = Version(fields[7]) });
				break;
			case "challenge":
				mChallengeIds.AddRange(fields[1].Split(','));
				break;
			case "now":
			case "last":
				(fields[0] == "now" ? mNowRank : mLastRank).Add(new RankRow{ userId = fields[1], userName = fields[2], country = int.Parse(fields[3]), record = fields[4], ball = fields[5] });
				break;
			}
		}
		mNextId = mStages.Max(s => int.Parse(s.id)) + 1;
	}

	// ステージデータ "objs|color|version" のバージョン
	static int Version(string _data)
	{
		string[] items = _data.Split('|');
		return items.Length <= 2 ? 0 : int.Parse(items[2]);
	}

	// 要求の受付 : 失敗設定と期間の切り替え
	static UserData Receive(string _userId)
	{
		if(FailFlg) throw new ServerException("timeout");
		while(DateTime.Now >= ChallengeEnd)
		{
			NextPeriod();
			ChallengeEnd = ChallengeEnd.AddDays(1);
		}
		UserData user;
		if(!mUsers.TryGetValue(_userId, out user)) mUsers[_userId] = user = new UserData();
		return user;
	}

	// チャレンジ期間を進める : 今期のランキングが前期になり、次のステージに変わる
	public static void NextPeriod()
	{
		mLastRank = Sorted(mNowRank);
		mNowRank = new List<RankRow>();
		mPeriod++;
	}

	static List<RankRow> Sorted(List<RankRow> _rows)
	{
		return _rows.OrderBy(r => r.record, StringComparer.Ordinal).ToList();
	}

	static Stage FindId(string _id)
	{
		return mStages.Find(s => s.id == _id);
	}

	public static Notice GetNotice(string _userId)
	{
		UserData user = Receive(_userId);
		int rank = YesterdayRank >= 0 ? YesterdayRank : mLastRank.FindIndex(r => r.userId == _userId) + 1;
		return new Notice{ state = NoticeState, message = NoticeMessage, android = AppVersion, ios = AppVersion,
			maxRanking = MaxRanking, yesterdayRankNum = user.rewardPeriod == mPeriod ? 0 : rank };
	}

	// 前期順位の報酬を受け取った
	public static void SetReward(string _userId)
	{
		Receive(_userId).rewardPeriod = mPeriod;
	}

	public static UserData GetUser(string _userId)
	{
		UserData user = Receive(_userId);
		return new UserData{ favorites = new List<string>(user.favorites), myStages = new Dictionary<int, string>(user.myStages),
			rewardPeriod = user.rewardPeriod, challengePeriod = user.challengePeriod };
	}

	// 条件・並び順・件数でステージを探す (_version 以下のみ)
	public static List<Stage> FindStages(string _userId, int _version, Func<Stage, bool> _where, Func<Stage, double> _order, bool _desc, int _limit)
	{
		Receive(_userId);
		IEnumerable<Stage> list = mStages.Where(s => s.version <= _version && _where(s));
		list = _desc ? list.OrderByDescending(_order) : list.OrderBy(_order);
		return list.Take(_limit).Select(s => s.Copy()).ToList();
	}

	public static Stage GetStage(string _userId, string _id)
	{
		Receive(_userId);
		Stage stage = FindId(_id);
		return stage == null ? null : stage.Copy();
	}

	// 今期のチャレンジステージ (終了時刻と自分の記録も返す)
	public static Stage GetChallengeStage(string _userId, out DateTime _end, out string _myRecord)
	{
		UserData user = Receive(_userId);
		user.challengePeriod = mPeriod;
		RankRow row = mNowRank.Find(r => r.userId == _userId);
		_myRecord = row == null ? string.Empty : row.record;
		_end = ChallengeEnd;
		return FindId(mChallengeIds[mPeriod % mChallengeIds.Count]).Copy();
	}

	// リトライ : 期間が変わっていたら true
	public static bool RetryTime(string _userId)
	{
		return Receive(_userId).challengePeriod != mPeriod;
	}

	// 記録の登録 : 期間が変わっていたら登録せず true
	public static bool SendRank(string _userId, string _name, int _country, string _record, string _ball)
	{
		UserData user = Receive(_userId);
		if(user.challengePeriod != mPeriod) return true;
		RankRow row = mNowRank.Find(r => r.userId == _userId);
		if(row == null) mNowRank.Add(row = new RankRow{ userId = _userId });
		row.userName = _name; row.country = _country; row.record = _record; row.ball = _ball;
		return false;
	}

	public static Ranking GetRanking(string _userId, bool _today)
	{
		Receive(_userId);
		List<RankRow> rows = Sorted(_today ? mNowRank : mLastRank);
		int myIndex = rows.FindIndex(r => r.userId == _userId);
		return new Ranking{ rows = rows.Take(MaxRanking).Select(r => r.Copy()).ToArray(), myRank = myIndex < 0 ? -1 : myIndex + 1,
			myRow = myIndex < 0 ? null : rows[myIndex].Copy() };
	}

	// プレイ結果 : プレイ数・クリア数・ベストタイム・お気に入り
	public static Stage EndGame(string _userId, string _stageId, int _playNum, bool _clear, string _bestTime, bool _heart)
	{
		UserData user = Receive(_userId);
		Stage stage = FindId(_stageId);
		if(stage == null) throw new ServerException("no stage");
		stage.playNum += _playNum;
		if(_clear) stage.clearNum++;
		if(_bestTime != string.Empty && (stage.bestTime == string.Empty || string.CompareOrdinal(_bestTime, stage.bestTime) < 0)) stage.bestTime = _bestTime;
		if(_heart != user.favorites.Contains(_stageId))
		{
			if(_heart) user.favorites.Add(_stageId); else user.favorites.Remove(_stageId);
			stage.heart += _heart ? 1 : -1;
		}
		return stage.Copy();
	}

	// 自作ステージの登録 : 自分のものでない ID なら新しい ID を振る
	public static string Upload(string _userId, int _slot, string _id, string _name, string _data)
	{
		UserData user = Receive(_userId);
		Stage stage = FindId(_id);
		if(stage == null || stage.owner != _userId)
		{
			mStages.Add(stage = new Stage{ no = mStages.Count, id = (mNextId++).ToString(), owner = _userId });
		}
		stage.name = _name; stage.data = _data; stage.version = Version(_data);
		user.myStages[_slot] = stage.id;
		return stage.id;
	}
}
