/*
 * Checks the ranking scene, the scrolling list controllers, the heart heal effect and the
 * edit-select lock colours. Each test loads a scene with Program.Run commands and reads back the
 * objects the scene builds. The constructor resets the engine, captures output and boots before
 * every test. Rows reads a list's rows as strings, Show joins an object's texts with " | ", and
 * AssertNear compares vectors within a distance of 0.01.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// ランキング (Scene_Ranking)、リストの各コントローラ、回復エフェクト、エディットセレクトの鍵
[Collection("Engine")]
public class RankingTests
{
	StringWriter mOut = new StringWriter();

	public RankingTests()
	{
		EngineHost.Reset();
		EngineHost.Out = mOut;
		Program.Boot();
	}

	static void Run(params string[] _lines) { foreach(string line in _lines) Program.Run(line); }
	static string[] Rows(string _list) { return ListScenes.Rows(GameObject.Find(_list)).ToArray(); }
	static string Show(string _name) { return string.Join(" | ", Program.Texts(GameObject.Find(_name))); }
	/// <summary>
	/// GameObject.Find only returns active objects, so Active is false for hidden buttons.
	/// </summary>
	static bool Active(string _name) { return GameObject.Find(_name) != null; }
	static string DialogText() { return GameObject.Find("Dialog/Text").GetComponent<TextMesh>().text; }

	// 今回のランキング: 行、自分の順位、帯、切り替えボタン
	[Fact]
	public void RankingShowsServerRowsOwnRankAndBand()
	{
		// Setting the user id to u-aki makes AKI's row, rank 2, the player's own row. That row
		// carries the band, and its values are repeated in MyRank.
		Run("pref NIFTY_USER_ID string u-aki", "scene RANKING");
		Assert.Equal("Scene_Ranking", EngineHost.CurrentScene);
		Assert.Equal(new[] {
			"1 Ben 00:04.98 Ball:WhiteBall Country:flag_234",
			"2 AKI 00:06.10 Ball:WhiteBall Country:flag_110 Band:ranking_band",
			"3 Chen 00:08.33 Ball:WhiteBall Country:flag_47" }, Rows("RankingList"));
		Assert.Equal("今回のランキング", Show("Title"));
		Assert.Equal("2 | あなたの順位 | 00:06.10", Show("MyRank"));
		Assert.Equal("ranking_band", GameObject.Find("MyRankBand").GetComponent<Image>().sprite.name);
		// On the current board only the button that switches to the previous board is shown.
		Assert.True(Active("PreviousButton"));
		Assert.False(Active("CurrentButton"));
	}

	// 切り替えでシーンを読み直して前回のランキング、もう一度で今回へ
	[Fact]
	public void ChangeButtonReloadsWithTheOtherBoard()
	{
		// The change button reloads the scene with the previous board. No user id is set here, so
		// MyRank shows an empty rank, 未登録 and 00:00.00.
		Run("scene RANKING", "button Scene_Ranking ClickChangeButton", "seconds 2");
		Assert.Equal("前回のランキング", Show("Title"));
		Assert.Equal(new[] { "1 Ben 00:18.04 Ball:WhiteBall Country:flag_234", "2 AKI 00:19.50 Ball:WhiteBall Country:flag_110" }, Rows("RankingList"));
		Assert.Equal(" | 未登録 | 00:00.00", Show("MyRank"));
		Assert.True(Active("CurrentButton"));
		Assert.False(Active("PreviousButton"));

		// A second press switches back to the current board, which has three rows.
		Run("button Scene_Ranking ClickChangeButton", "seconds 2");
		Assert.Equal("今回のランキング", Show("Title"));
		Assert.Equal(3, Rows("RankingList").Length);
	}

	[Theory]
	[InlineData("button Scene_Ranking ClickBackButton")]
	[InlineData("key Escape")]
	public void BackAndEscapeGoToTheMenu(string _command)
	{
		// The back button and the Escape key both return to the community menu.
		Run("scene RANKING", _command, "seconds 2");
		Assert.Equal("Scene_EditMode", EngineHost.CurrentScene);
	}

	// 失敗するとやり直しを聞く: はいで同じ板をもう一度、いいえで戻るかを聞いてメニューへ
	[Fact]
	public void FailedRequestRetriesOrGoesBack()
	{
		// Switches to the previous board first, so the failing request is for the current board.
		// Yes, pressed after failures are switched off, retries that request and shows its three
		// rows.
		Run("scene RANKING", "button Scene_Ranking ClickChangeButton", "seconds 2", "server fail on", "button Scene_Ranking ClickChangeButton", "seconds 2");
		Assert.Equal(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT_RETRY), DialogText());
		Run("server fail off", "button Dialog ClickButton 0", "frames 3");
		Assert.Null(GameObject.Find("Dialog"));
		Assert.Equal(3, Rows("RankingList").Length);

		// Refusing the retry asks whether to go back. Yes then returns to the menu.
		Run("server fail on", "button Scene_Ranking ClickChangeButton", "seconds 2", "button Dialog ClickButton 1");
		Assert.Equal(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.RETURN_SELECT), DialogText());
		Run("button Dialog ClickButton 0", "seconds 2");
		Assert.Equal("Scene_EditMode", EngineHost.CurrentScene);
	}

	// 各コントローラ: スクロールで入ってきた行が番号を出す (Limited は max より先を隠す)
	[Theory]
	[InlineData("List_Infinite", "InfiniteList", 350, "2 3 4 5 6 7 8 9 10")]
	[InlineData("List_Loop", "LoopList", 350, "2 3 4 5 6 7 8 0 1")]
	[InlineData("List_Limited", "LimitedList", 5000, "23 24 25 26 27 28 29")]
	public void ListsShowRowNumbersAsTheyScroll(string _scene, string _list, float _dy, string _rows)
	{
		Run("scene " + _scene, "frames 2");
		// Every list starts by showing rows 0 to 8.
		Assert.Equal("0 1 2 3 4 5 6 7 8", string.Join(" ", Rows(_list)));
		// A scroll of 350 moves the first shown row from 0 to 2. The infinite list then shows rows
		// up to 10, and the loop list wraps round to 0 and 1. Scrolling the limited list by 5000
		// leaves 23 to 29, because rows past its maximum are hidden.
		Run("scroll " + _list + " " + _dy);
		Assert.Equal(_rows, string.Join(" ", Rows(_list)));
	}

	// 回復: 輪から中心へ。回復でない時は中心から波紋と一緒に広がる
	[Fact]
	public void HealEffectDrawsInOrSpreadsOutWithTheWave()
	{
		// In heal mode the first particle starts on a ring of radius 100 straight up. It is
		// halfway to the centre at 0.5 seconds and at the centre by 1.5 seconds, while the anchor
		// turns, and the wave does not play.
		Run("scene HeartHealEffect", "frames 1", "heal HeartHealEffect true");
		Transform first = GameObject.Find("HeartHealEffect/Anchor").transform.GetChild(0);
		AssertNear(new Vector3(0, 100, 0), first.localPosition);
		Run("seconds 0.5");
		AssertNear(new Vector3(0, 50, 0), first.localPosition);
		Assert.NotEqual(0f, GameObject.Find("HeartHealEffect/Anchor").transform.localEulerAngles.z);
		Run("seconds 1");
		AssertNear(Vector3.zero, first.localPosition);
		Assert.False(GameObject.Find("HeartHealEffect/Wave").GetComponent<ParticleSystem>().isPlaying);

		// In the other mode the newest particle starts at (0, 0, -10) with the wave playing, and
		// it is 50 units out in the x-y plane after 0.5 seconds.
		Run("heal HeartHealEffect false");
		Transform spread = GameObject.Find("HeartHealEffect/Anchor").transform.Cast<Transform>().Last();
		AssertNear(new Vector3(0, 0, -10), spread.localPosition);
		Assert.True(GameObject.Find("HeartHealEffect/Wave").GetComponent<ParticleSystem>().isPlaying);
		Run("seconds 0.5");
		Vector3 p = spread.localPosition;
		Assert.Equal(50f, Mathf.Sqrt(p.x * p.x + p.y * p.y), 2);
	}

	[Fact]
	public void DontUnlockGreysPriceAndPadlock()
	{
		// DontUnlock turns both the price text and the padlock sprite grey.
		Run("scene EditSelect_Lock", "button EditSelect_Lock DontUnlock");
		Assert.Equal(Color.gray, GameObject.Find("EditSelect_Lock/Price").GetComponent<TextMesh>().color);
		Assert.Equal(Color.gray, GameObject.Find("EditSelect_Lock/Lock").GetComponent<tk2dSprite>().color);
	}

	// 20 行を受け取った時: 高さは行の高さ x 行数、データの外の行は隠し、帯は自分の行だけ (使い回しでも)
	[Fact]
	public void ReusedRowsHideOutsideDataAndCarryTheBandOnlyOnTheOwnRow()
	{
		// 要求が失敗している間に (InfiniteScroll が動く前に) 20 行の答えが届く
		Run("server fail on", "scene RANKING", "frames 2");
		var value = new NiftyNetwork.ReturnGetRank{ success = true, count = 20, rankList = new NiftyNetwork.RankData[20],
			myRank = new NiftyNetwork.RankData{ num = 1, record = "00:01.00", ball = "Ball_5", country = 3 } };
		for(int i = 0; i < 20; ++i)
			value.rankList[i] = new NiftyNetwork.RankData{ num = i + 1, userName = "P" + i, country = i, record = "00:0" + (i % 10) + ".00", ball = i == 0 ? "Ball_5" : "Nothing" };
		GameObject.Find("RankingList").GetComponent<Ranking_ItemManager>().CallbackGetRank(value);
		Run("frames 1");

		// The content height is the row height times the 20 received rows.
		Assert.Equal(RankingScene.ITEM_SCALE * 20, GameObject.Find("RankingList").GetComponent<RectTransform>().sizeDelta.y);
		string[] rows = Rows("RankingList");
		// The own rank is 1, so only the first row carries the band.
		Assert.Equal("1 P0 00:00.00 Ball:Ball_5 Country:flag_0 Band:ranking_band", rows[0]);
		Assert.Equal("2 P1 00:01.00 Ball:WhiteBall Country:flag_1", rows[1]);
		Assert.Equal(1, rows.Count(_r => _r.Contains("Band")));

		// 一番下まで送ると、帯のあった行は 20 番目より先へ回って隠れる
		Run("scroll RankingList 5000");
		rows = Rows("RankingList");
		Assert.Equal("20 P19 00:09.00 Ball:WhiteBall Country:flag_19", rows.Last());
		Assert.Equal(Enumerable.Range(13, 8).Select(_n => _n.ToString()), rows.Select(_r => _r.Split(' ')[0]));
		Assert.DoesNotContain(rows, _r => _r.Contains("Band"));
		// Exactly two children of RankingList are inactive at the bottom.
		Assert.Equal(1, GameObject.Find("RankingList").transform.Cast<Transform>().Count(_t => !_t.gameObject.activeSelf) - 1);
	}

	// 自分の順位: 未登録は空、9999 までは数、それより上は圏外
	[Theory]
	[InlineData(-1, "")]
	[InlineData(9999, "9999")]
	[InlineData(10000, "圏外")]
	public void OwnRankTextByRank(int _rank, string _text)
	{
		Run("scene RANKING", "frames 2");
		// A rank of -1 shows an empty text, 9999 shows the number, and 10000 or more shows 圏外.
		GameObject.Find("MyRank").GetComponent<Ranking_Item>().SetData(_rank, "x", "00:01.00", null, null, null);
		Assert.Equal(_text, GameObject.Find("MyRank/Rank").GetComponent<Text>().text);
	}

	// 粒子の向き: 上から 360/N 度ずつ時計回り (2 つ目は 18 度)
	[Fact]
	public void HealRingDirectionsStepClockwiseFromUp()
	{
		Run("scene HeartHealEffect", "heal HeartHealEffect true");
		// The second particle should sit at (100·cos 18°, 100·sin 18°), about (95.1, 30.9), on the
		// radius-100 ring.
		Vector3 p = GameObject.Find("HeartHealEffect/Anchor").transform.GetChild(1).localPosition;
		float rad = 18f * Mathf.Deg2Rad;
		AssertNear(new Vector3(100 * Mathf.Cos(rad), 100 * Mathf.Sin(rad), 0), p);
	}

	static void AssertNear(Vector3 _expected, Vector3 _actual)
	{
		// Passes when the two points are less than 0.01 apart.
		Assert.True((_expected - _actual).magnitude < 0.01f, "expected " + _expected + " got " + _actual);
	}
}
