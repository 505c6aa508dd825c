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
		public Vector2 anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
		internal void CopyRect(RectTransform from)
		{
			sizeDelta = from.sizeDelta; anchorMin = from.anchorMin; anchorMax = from.anchorMax; pivot = from.pivot;
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		protected readonly List<Delegate> mListeners = new List<Delegate>();
		public void RemoveAllListeners() { mListeners.Clear(); }
		public int GetListenerCount() { return mListeners.Count; }
		protected void InvokeAll(params object[] args)
		{
			foreach (Delegate d in mListeners.ToArray()) d.DynamicInvoke(args);
		}
	}
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { mListeners.Add(call); }
		public void RemoveListener(UnityAction call) { mListeners.Remove(call); }
		public void Invoke() { foreach (UnityAction a in mListeners.ToArray()) a(); }
	}
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { mListeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { mListeners.Remove(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in mListeners.ToArray()) a(arg0); }
	}
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { mListeners.Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { mListeners.Remove(call); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in mListeners.ToArray()) a(arg0, arg1); }
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}
	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		public TextAnchor alignment;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
		public float fillAmount = 1f;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		public class OnChangeEvent : UnityEvent<string> { }
		string mText = "";
		public int characterLimit;
		public int caretPosition;
		public Text textComponent;
		public SubmitEvent onEndEdit { get; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();
		public string text
		{
			get { return mText; }
			set
			{
				mText = value ?? "";
				if (characterLimit > 0 && mText.Length > characterLimit) mText = mText.Substring(0, characterLimit);
				if (textComponent != null) textComponent.text = mText;
				onValueChanged.Invoke(mText);
			}
		}
		public void ActivateInputField() { }
		public void DeactivateInputField() { }
	}

	// スクロールは content を動かすだけ (慣性や弾みはない)
	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal, vertical = true;
		public MovementType movementType = MovementType.Elastic;
		public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();
		public Vector2 velocity;
		public Vector2 normalizedPosition { get; set; }
		public float verticalNormalizedPosition { get; set; } = 1f;
		public void StopMovement() { velocity = Vector2.zero; }
		/// <summary>Drags the content by dy (up is positive), as a finger would.</summary>
		public void ScrollBy(float dy)
		{
			if (content == null) return;
			Vector2 p = content.anchoredPosition;
			p.y += dy;
			if (movementType != MovementType.Unrestricted)
			{
				float view = viewport != null ? viewport.sizeDelta.y : ((RectTransform)transform).sizeDelta.y;
				p.y = Mathf.Clamp(p.y, 0f, Mathf.Max(0f, content.sizeDelta.y - view));
			}
			content.anchoredPosition = p;
			onValueChanged.Invoke(p);
		}
	}
}
