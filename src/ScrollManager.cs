/*
 * Drags a content transform horizontally within mMinX..mMaxX when a touch starts on this object.
 * Update records the start points on touch-down and moves the content once the finger has
 * travelled more than SCROLL_START_DIST. LateUpdate clears the state on touch-up, after other
 * Update code has seen it.
 */
using UnityEngine;

/// <summary>
/// ボタン帯の横スクロール
/// ドラッグ中(離した時も含む)は IsDidScrool() が true になり、ボタンのクリックと区別する
/// </summary>
public class ScrollManager : MonoBehaviour
{
	[SerializeField, Header("スクロールする帯")]
	private Transform mContent;

	[SerializeField, Header("スクロール範囲(ローカルX)")]
	private float mMinX;
	[SerializeField]
	private float mMaxX;

	// スクロールと判定する移動量
	private const float SCROLL_START_DIST = 10.0f;

	private bool mTouchFlg;         // 帯の上でタッチ開始
	private bool mDidScroll;        // スクロールした
	private float mTouchStartX;     // タッチ開始時のX
	private float mContentStartX;   // タッチ開始時の帯のX

	void Update()
	{
		if(SingletonCustom<TouchManager>.Instance.CheckTouchDown(0)) {
			mDidScroll = false;
			// Only touches that begin on this object can scroll.
			mTouchFlg = SingletonCustom<TouchManager>.Instance.CheckHitObject(gameObject);
			mTouchStartX = SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0).x;
			mContentStartX = mContent.localPosition.x;
		}

		if(mTouchFlg && SingletonCustom<TouchManager>.Instance.CheckTouchMove(0)) {
			float dist = SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0).x - mTouchStartX;
			// Once past the threshold the flag stays set until release, so moving back near the
			// start point keeps scrolling.
			if(Mathf.Abs(dist) > SCROLL_START_DIST) {
				mDidScroll = true;
			}
			if(mDidScroll) {
				// Moves by the total offset from the start, clamped, e.g. a start of 0 and a drag
				// of 50 with mMaxX at 30 stops at 30.
				mContent.SetLocalPositionX(Mathf.Clamp(mContentStartX + dist, mMinX, mMaxX));
			}
		}
	}

	void LateUpdate()
	{
		// 離したフレームのクリックまではスクロール扱い
		if(SingletonCustom<TouchManager>.Instance.CheckTouchUp(0)) {
			mTouchFlg = false;
			mDidScroll = false;
		}
	}

	// スクロール中か
	public bool IsDidScrool()
	{
		return mDidScroll;
	}
}
