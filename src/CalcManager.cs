/*
 * Static helpers shared by gameplay code: scratch vectors, a 2D rotation about a point, and
 * Transform extension methods that change one part of position, scale or rotation. The scratch
 * fields are shared by all callers, so a value written there holds only until the next code
 * overwrites it.
 */
using UnityEngine;

/// <summary>
/// 計算用の共有データと計算処理、Transform の拡張メソッド
/// </summary>
public static class CalcManager
{
	// 回転軸
	public enum AXIS
	{
		Z,
	}

	// 計算用の作業領域 (使う直前に値を入れること)
	public static Vector2 mCalcVector2;
	public static Vector3 mCalcVector3;
	public static readonly Vector3 mVector3Zero = Vector3.zero;

	/// <summary>
	/// _center を中心に _pos を _axis の周りに _angle 度回転させた位置を返す (2D なので Z 軸)
	/// </summary>
	public static Vector3 PosRotation2D(Vector3 _pos, Vector3 _center, float _angle, AXIS _axis)
	{
		// Standard 2D rotation of the offset from _center. z keeps the offset's value and gets
		// _center added back. For example, (1, 0) rotated about (0, 0) by 90 degrees gives about
		// (0, 1).
		float rad = _angle * Mathf.Deg2Rad;
		float cos = Mathf.Cos(rad);
		float sin = Mathf.Sin(rad);
		Vector3 vec = _pos - _center;
		Vector3 ret = vec;
		ret.x = vec.x * cos - vec.y * sin;
		ret.y = vec.x * sin + vec.y * cos;
		return ret + _center;
	}

	//--- Transform の拡張
	public static void SetLocalPosition(this Transform _trans, float _x, float _y, float _z)
	{
		_trans.localPosition = new Vector3(_x, _y, _z);
	}
	public static void SetLocalPositionX(this Transform _trans, float _x)
	{
		// localPosition returns a struct copy, so the copy is changed and then written back. The
		// other setters below work the same way.
		Vector3 pos = _trans.localPosition;
		pos.x = _x;
		_trans.localPosition = pos;
	}
	public static void SetLocalPositionY(this Transform _trans, float _y)
	{
		Vector3 pos = _trans.localPosition;
		pos.y = _y;
		_trans.localPosition = pos;
	}
	public static void SetLocalPositionZ(this Transform _trans, float _z)
	{
		Vector3 pos = _trans.localPosition;
		pos.z = _z;
		_trans.localPosition = pos;
	}
	public static void AddLocalScale(this Transform _trans, float _x, float _y, float _z)
	{
		Vector3 scale = _trans.localScale;
		scale.x += _x;
		scale.y += _y;
		scale.z += _z;
		_trans.localScale = scale;
	}
	public static void AddEulerAnglesZ(this Transform _trans, float _z)
	{
		// Works on world eulerAngles, not local ones.
		Vector3 angle = _trans.eulerAngles;
		angle.z += _z;
		_trans.eulerAngles = angle;
	}
}
