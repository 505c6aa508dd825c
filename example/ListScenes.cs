// Extra start scenes: a list of each ItemController kind, a HeartHealEffect and an EditSelect_Lock,
// each on an object of its own, and the commands that drive them (scroll, heal, color).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class ListScenes
{
	// 行の高さ、使い回す行の数、見える高さ
	public const float ITEM_SCALE = 100.0f;
	public const int ITEM_COUNT = 9;
	public const float VIEW_HEIGHT = 500.0f;

	public static void BuildInfinite() { BuildList<ItemControllerInfinite>("InfiniteList"); }
	public static void BuildLimited() { BuildList<ItemControllerLimited>("LimitedList"); }
	public static void BuildLoop() { BuildList<ItemControllerLoop>("LoopList"); }

	public static void RegisterCommands()
	{
		// scroll OBJECT DY : リストを指でDYだけ上へ送って、見えている行を上から出す
		Program.Commands["scroll"] = _w => {
			Program.Find(_w[1]).GetComponentInParent<ScrollRect>().ScrollBy(float.Parse(_w[2], System.Globalization.CultureInfo.InvariantCulture));
			Program.Frames(1);
			EngineHost.Out.WriteLine("rows: " + string.Join(" | ", Rows(Program.Find(_w[1]))));
		};
		// heal OBJECT true|false : HeartListManager がするように出して再生する
		Program.Commands["heal"] = _w => {
			GameObject go = Program.Find(_w[1]);
			go.SetActive(true);
			go.GetComponent<HeartHealEffect>().Play(bool.Parse(_w[2]));
		};
		// color OBJECT : 文字と絵の色
		Program.Commands["color"] = _w => {
			foreach(Component c in Program.Find(_w[1]).GetComponentsInChildren<Component>())
				if(c is TextMesh || c is tk2dBaseSprite || c is Graphic)
					EngineHost.Out.WriteLine("  " + c.name + " " + (c is TextMesh ? ((TextMesh)c).color : c is Graphic ? ((Graphic)c).color : ((tk2dBaseSprite)c).color));
		};
	}

	/// <summary>The shown rows of a list, top first: each row's texts and pictures.</summary>
	public static List<string> Rows(GameObject _list)
	{
		Transform content = _list.GetComponentInChildren<InfiniteScroll>().transform;
		return content.Cast<Transform>().Where(_t => _t.gameObject.activeSelf).OrderByDescending(_t => _t.localPosition.y)
			.Select(_t => string.Join(" ", _t.GetComponentsInChildren<Graphic>().Select(_g => _g is Text ? ((Text)_g).text : _g.name + ":" + (((Image)_g).sprite == null ? "-" : ((Image)_g).sprite.name))))
			.ToList();
	}

	// ScrollRect の下の内容に InfiniteScroll と各コントローラ、行の元は番号を出す Item
	static void BuildList<T>(string _name) where T : Component
	{
		GameObject view = RankingScene.Ui(_name, null, 0, 0, 600, VIEW_HEIGHT);
		var scrollRect = view.AddComponent<ScrollRect>();
		GameObject content = RankingScene.Ui("Content", view.transform, 0, 0, 600, 0);
		scrollRect.content = content.GetComponent<RectTransform>();
		var scroll = content.AddComponent<InfiniteScroll>();
		GameObject proto = RankingScene.Ui("Item", content.transform, 0, 0, 600, ITEM_SCALE);
		var text = RankingScene.Ui("Text", proto.transform, 0, 0, 600, ITEM_SCALE).AddComponent<Text>();
		Program.Set(proto.AddComponent<Item>(), "mText", text);
		Program.Set(scroll, "mItemPrototype", proto.GetComponent<RectTransform>());
		Program.Set(scroll, "mInstantiateItemCount", ITEM_COUNT);
		content.AddComponent<T>();
	}

	// 粒子の元、回るアンカー、波紋 (HeartListManager が出すまでは非表示)
	public static void BuildHeal()
	{
		var effect = new GameObject("HeartHealEffect").AddComponent<HeartHealEffect>();
		effect.gameObject.SetActive(false);
		Program.Set(effect, "mHealEffectPref", EngineHost.NewPrefab("HealParticle").AddComponent<ParticleSystem>());
		Program.Set(effect, "mHealEffectAnchor", Program.Child(effect.gameObject, "Anchor").transform);
		Program.Set(effect, "mWaveEffect", Program.Child(effect.gameObject, "Wave").AddComponent<ParticleSystem>());
		Program.Set(effect, "mMoveLength", 100.0f);
		Program.Set(effect, "mRotSpeed", 90.0f);
		Program.Set(effect, "PLAY_TIME", 1.0f);
	}

	// 値段と鍵の絵
	public static void BuildLock()
	{
		var lockObj = new GameObject("EditSelect_Lock").AddComponent<EditSelect_Lock>();
		var text = Program.Child(lockObj.gameObject, "Price").AddComponent<TextMesh>();
		text.text = "1000P";
		Program.Set(lockObj, "mText", text);
		GameObject padlock = Program.Child(lockObj.gameObject, "Lock");
		padlock.AddComponent<tk2dSprite>().spriteNames.Add("lock");
		Program.Set(lockObj, "mLock", padlock.AddComponent<tk2dSpriteController>());
	}
}
