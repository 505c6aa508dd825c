// "Scene_Ranking": the time-attack ranking, built as its scene file would be.
using UnityEngine;
using UnityEngine.UI;

public static class RankingScene
{
	// 行の高さ、使い回す行の数
	public const float ITEM_SCALE = 80.0f;
	/// <summary>
	/// Number of row objects the infinite scroll makes from the prototype and reuses, three more
	/// than the six that fit in the viewport.
	/// </summary>
	public const int ITEM_COUNT = 9;

	/// <summary>
	/// Creates the scene object first, then each part, and wires every part into its owner with
	/// Program.Set by field name. The scene and the item manager are given the same band sprite
	/// array, and the manager is also given the flag and ball data.
	/// </summary>
	public static void Build()
	{
		var scene = new GameObject("Scene_Ranking").AddComponent<Scene_Ranking>();
		var title = new GameObject("Title").AddComponent<TextMesh>();
		title.transform.SetParent(scene.transform);
		title.transform.localPosition = new Vector3(0, 560, 0);
		Program.Set(scene, "mTitle", title);
		// Two band sprites: index 0 is the plain texture, and index 1 is the same name with
		// Define.TEXTURE_ENGLISH_NAME appended.
		Sprite[] bandTex = { Sprite.Create("ranking_band"), Sprite.Create("ranking_band" + Define.TEXTURE_ENGLISH_NAME) };
		Program.Set(scene, "mMyRankBandTex", bandTex);

		// 切り替えボタン (今回のランキングの時は前回へのボタン、前回の時は今回へのボタン)
		var buttons = new GameObject[] { Ui("PreviousButton", scene.transform, 220, 480, 160, 60), Ui("CurrentButton", scene.transform, 220, 480, 160, 60) };
		// Both switch buttons sit at the same spot (220, 480) and are stored together as one
		// array.
		Program.Set(scene, "mRankChangeButton", buttons);
		Ui("BackButton", scene.transform, -260, 560, 80, 80);

		// 画像データ
		var data = new GameObject("ImageData");
		// One flag sprite per flag number, named flag_0, flag_1 and so on up to NATIONAL_FLAG_NUM
		// - 1.
		var flags = new Sprite[StageEditDataManager.NATIONAL_FLAG_NUM];
		for(int i = 0; i < flags.Length; ++i)
			flags[i] = Sprite.Create("flag_" + i);
		var flagData = data.AddComponent<NationalFlagData>();
		Program.Set(flagData, "mNationalFlag", flags);
		var balls = new Sprite[Define.BALL_NUM];
		// Slot 0 is named WhiteBall, the name that BallSpriteData falls back to when a ball name
		// is not found.
		balls[0] = Sprite.Create("WhiteBall");
		for(int i = 1; i < balls.Length; ++i)
			balls[i] = Sprite.Create("Ball_" + i);
		var ballData = data.AddComponent<BallSpriteData>();
		Program.Set(ballData, "mBallSprite", balls);

		// 自分の順位 (帯の上)
		var myRow = Ui("MyRank", scene.transform, 0, 400, 600, ITEM_SCALE);
		var band = Ui("MyRankBand", myRow.transform, 0, 0, 600, ITEM_SCALE).AddComponent<Image>();
		Program.Set(scene, "mMyRankBand", band);
		// The own-rank row gets the same parts as a list row, so it can be filled the same way.
		var myRank = Row(myRow);

		// ランキングリスト: ScrollRect の下の内容に InfiniteScroll と Ranking_ItemManager
		var view = Ui("RankingScroll", scene.transform, 0, -40, 600, ITEM_SCALE * 6);
		var scrollRect = view.AddComponent<ScrollRect>();
		var list = Ui("RankingList", view.transform, 0, 0, 600, 0);
		scrollRect.content = list.GetComponent<RectTransform>();
		var scroll = list.AddComponent<InfiniteScroll>();
		// 受信するまで止めておく (受信した時に Ranking_ItemManager が有効にする)
		scroll.enabled = false;
		// Prototype row that InfiniteScroll copies. Its height matches ITEM_SCALE, so the copies
		// stack one row apart.
		var proto = Ui("Item", list.transform, 0, 0, 600, ITEM_SCALE);
		Row(proto);
		Program.Set(scroll, "mItemPrototype", proto.GetComponent<RectTransform>());
		Program.Set(scroll, "mInstantiateItemCount", ITEM_COUNT);
		var manager = list.AddComponent<Ranking_ItemManager>();
		Program.Set(manager, "scrollRect", scrollRect);
		Program.Set(manager, "mNationalFlagData", flagData);
		Program.Set(manager, "mBallSpriteData", ballData);
		Program.Set(manager, "mInfiniteScroll", scroll);
		Program.Set(manager, "mMyRankBandTex", bandTex);
		Program.Set(manager, "mMyRank", myRank);
		Program.Set(scene, "mItemManager", manager);
	}

	// 順位・名前・タイム・ボール・国・帯の1行
	static Ranking_Item Row(GameObject _row)
	{
		var item = _row.AddComponent<Ranking_Item>();
		// Row layout by x: rank at -260, country at -180, name at -60, time at 160 and ball at
		// 260. The band spans the full 600 width, centered on the row.
		Program.Set(item, "mRank", Ui("Rank", _row.transform, -260, 0, 80, ITEM_SCALE).AddComponent<Text>());
		Program.Set(item, "mScore", Ui("Name", _row.transform, -60, 0, 240, ITEM_SCALE).AddComponent<Text>());
		Program.Set(item, "mDate", Ui("Time", _row.transform, 160, 0, 160, ITEM_SCALE).AddComponent<Text>());
		Program.Set(item, "mBall", Ui("Ball", _row.transform, 260, 0, 60, 60).AddComponent<Image>());
		Program.Set(item, "mCountry", Ui("Country", _row.transform, -180, 0, 60, 40).AddComponent<Image>());
		Program.Set(item, "mMyRankBand", Ui("Band", _row.transform, 0, 0, 600, ITEM_SCALE).AddComponent<Image>());
		return item;
	}

	// uGUI の部品 (RectTransform の付いた子)
	public static GameObject Ui(string _name, Transform _parent, float _x, float _y, float _w, float _h)
	{
		// SetParent with false keeps the local layout, so _x and _y become the anchoredPosition
		// relative to the parent. A null parent leaves the object at the root.
		var obj = new GameObject(_name);
		var rect = obj.AddComponent<RectTransform>();
		if(_parent != null)
			rect.SetParent(_parent, false);
		rect.anchoredPosition = new Vector2(_x, _y);
		rect.sizeDelta = new Vector2(_w, _h);
		return obj;
	}
}
