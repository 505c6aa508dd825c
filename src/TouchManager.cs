/*
 * Reads input for one pointer. Each check uses touch _finger when that many touches exist, and
 * otherwise falls back to the left mouse button, which stands in only for finger 0. Positions go
 * through Camera.main into world space, and CheckHitObject tests that point against a
 * BoxCollider2D, or else a BoxCollider, box.
 */
using UnityEngine;

/// <summary>
/// タッチ入力 (タッチ 0 / マウスの左ボタン)
/// 位置はワールド座標で返す
/// </summary>
public class TouchManager : SingletonCustom<TouchManager>
{
	// 位置の種類
	public enum TOUCH_TYPE
	{
		MAX,	// 今の位置
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	// 押した瞬間
	public bool CheckTouchDown(int _finger)
	{
		if(Input.touchCount > _finger)
			return Input.GetTouch(_finger).phase == TouchPhase.Began;
		return _finger == 0 && Input.GetMouseButtonDown(0);
	}

	// 押したまま動かした
	public bool CheckTouchMove(int _finger)
	{
		if(Input.touchCount > _finger)
			return Input.GetTouch(_finger).phase == TouchPhase.Moved;
		// With the mouse, a move means the button is held and was not pressed this frame, so this
		// is true even when the mouse stands still, unlike the touch Moved phase.
		return _finger == 0 && Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0);
	}

	// 離した瞬間
	public bool CheckTouchUp(int _finger)
	{
		if(Input.touchCount > _finger)
			return Input.GetTouch(_finger).phase == TouchPhase.Ended;
		return _finger == 0 && Input.GetMouseButtonUp(0);
	}

	// タッチ位置 (ワールド座標、MAX は今の位置)
	public Vector3 GetTouchPos(TOUCH_TYPE _type, int _finger)
	{
		return ReadTouchPos(_finger);
	}

	// タッチ位置がオブジェクトのコライダーの上にあるか (x,y で判定)
	public bool CheckHitObject(GameObject _obj, int _finger = 0)
	{
		Vector3 pos = GetTouchPos(TOUCH_TYPE.MAX, _finger);
		Bounds bounds;
		BoxCollider2D col2D = _obj.GetComponent<BoxCollider2D>();
		if(col2D != null) {
			bounds = col2D.bounds;
		} else {
			BoxCollider col = _obj.GetComponent<BoxCollider>();
			if(col == null)
				return false;
			bounds = col.bounds;
		}
		// Points on an edge count as hits, and z is not compared, so a collider at any depth can
		// match.
		return pos.x >= bounds.min.x && pos.x <= bounds.max.x
			&& pos.y >= bounds.min.y && pos.y <= bounds.max.y;
	}

	// 今のタッチ位置を読む
	private Vector3 ReadTouchPos(int _finger)
	{
		Vector3 screen;
		if(Input.touchCount > _finger)
			screen = Input.GetTouch(_finger).position;
		else
			screen = Input.mousePosition;
		return Camera.main.ScreenToWorldPoint(screen);
	}
}
