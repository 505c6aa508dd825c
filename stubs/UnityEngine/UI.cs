// Stand-in for the Unity engine's uGUI (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events): texts, images, buttons, input fields, scroll views and events, holding what
// they show. Nothing is drawn; the start reads the texts and scrolls views through EngineHost's
// callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		internal void CopyRect(RectTransform from)
		{
			sizeDelta = from.sizeDelta;
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent<T0, T1>
	{
		readonly List<UnityAction<T0, T1>> mListeners = new List<UnityAction<T0, T1>>();
		public void AddListener(UnityAction<T0, T1> call) { mListeners.Add(call); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in mListeners.ToArray()) a(arg0, arg1); }
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void Start() { }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class InputField : UIBehaviour
	{
		string mText = "";
		public int caretPosition;
		public Text textComponent;
		public string text
		{
			get { return mText; }
			set
			{
				mText = value ?? "";
				if (textComponent != null) textComponent.text = mText;
			}
		}
	}

	// スクロールは content を動かすだけ (慣性や弾みはない)
	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		public RectTransform content;
		public MovementType movementType = MovementType.Elastic;
		/// <summary>Drags the content by dy (up is positive), as a finger would.</summary>
		public void ScrollBy(float dy)
		{
			if (content == null) return;
			Vector2 p = content.anchoredPosition;
			p.y += dy;
			if (movementType != MovementType.Unrestricted)
			{
				float view = ((RectTransform)transform).sizeDelta.y;
				p.y = Mathf.Clamp(p.y, 0f, Mathf.Max(0f, content.sizeDelta.y - view));
			}
			content.anchoredPosition = p;
		}
	}
}
