/*
 * Freezes and unfreezes a ball's 2D physics in step with the game-level pause, which is checked
 * every physics step. It reports a clear when the ball hits a switch object.
 */
using UnityEngine;

/// <summary>
/// プレイ中のボール (ポーズ中は止まり、スイッチに届いたらクリア)
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class Challenge_Ball : MonoBehaviour
{
	private Rigidbody2D mRigidbody;

	/// <summary>止めた時の速度</summary>
	private Vector2 mVelocity;

	/// <summary>停止中か</summary>
	private bool mPauseFlg;

	void Awake()
	{
		mRigidbody = GetComponent<Rigidbody2D>();
	}

	void FixedUpdate()
	{
		//ゲームのポーズに合わせて止める
		if (StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME))
		{
			Pause();
		}
		else
		{
			Resume();
		}
	}

	/// <summary>停止</summary>
	void Pause()
	{
		// This guard stops a second Pause from overwriting the saved velocity with zero.
		if (mPauseFlg) return;

		mPauseFlg = true;
		mVelocity = mRigidbody.velocity;
		mRigidbody.velocity = Vector2.zero;
		// With simulation off, the body neither moves nor collides until Resume.
		mRigidbody.simulated = false;
	}

	/// <summary>再開</summary>
	public void Resume()
	{
		if (!mPauseFlg) return;

		mPauseFlg = false;
		mRigidbody.simulated = true;
		mRigidbody.velocity = mVelocity;
	}

	/// <summary>
	/// スイッチに当たったらクリア (停止中、ギブアップ後は数えない)
	/// </summary>
	void OnCollisionEnter2D(Collision2D _collision)
	{
		if (mPauseFlg || SingletonCustom<Challenge_StageManager>.Instance.IsGameFailed()) return;

		// Looks in parents, so hitting a child collider of a switch still counts.
		StageEdit_Obj _obj = _collision.gameObject.GetComponentInParent<StageEdit_Obj>();
		if (_obj != null && _obj.GetObjType() == (int)StageEdit_Obj.OBJ_TYPE.SWITCH)
		{
			SingletonCustom<Challenge_StageManager>.Instance.SetGameClear(true);
		}
	}
}
