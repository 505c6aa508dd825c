/*
 * Runs a scene as a state machine: SetState stores a one-shot init and an update delegate, and
 * each Update first counts mIntervalTime down, then calls init once and then the update while
 * adding frame time to mStateTime. The pause level is static, so every subclass shares it.
 */
using UnityEngine;

/// <summary>
/// 状態遷移で処理を進めるシーンの基底クラス
/// </summary>
public class StateBaseClass : MonoBehaviour
{
	// 一時停止の段階
	public enum PAUSE_LEVEL
	{
		NONE,
		GAME,
	}
	private static PAUSE_LEVEL mPauseLevel = PAUSE_LEVEL.NONE;

	public delegate void StateFunc();

	private StateFunc mStateInit;		// 状態の初期化(1回だけ)
	private StateFunc mStateUpdate;		// 状態の更新
	protected float mStateTime;			// 状態に入ってからの時間
	protected float mIntervalTime;		// 次の更新までの待ち時間

	// 初期化 (開始時に呼ばれる)
	public virtual void Init()
	{
	}

	protected void Start()
	{
		Init();
	}

	/// <summary>
	/// 状態の設定 (null で終了)
	/// _timeReset : 状態の経過時間を 0 に戻すか
	/// </summary>
	public void SetState(StateFunc _update, bool _timeReset)
	{
		SetState(null, _update, _timeReset);
	}
	public void SetState(StateFunc _init, StateFunc _update, bool _timeReset)
	{
		mStateInit = _init;
		mStateUpdate = _update;
		if(_timeReset)
			mStateTime = 0.0f;
	}

	// 状態の更新
	protected void Update()
	{
		// 待ち時間中
		if(mIntervalTime > 0.0f) {
			mIntervalTime -= Time.deltaTime;
			return;
		}

		// The init is cleared before it runs, so a SetState called inside it keeps its new init
		// for the next frame instead of having that init wiped.
		if(mStateInit != null) {
			StateFunc init = mStateInit;
			mStateInit = null;
			init();
		}
		if(mStateUpdate != null) {
			mStateTime += Time.deltaTime;
			mStateUpdate();
		}
	}

	// 一時停止
	public static void SetPauseFlg(PAUSE_LEVEL _level)
	{
		mPauseLevel = _level;
	}
	public static bool CheckPauseFlg(PAUSE_LEVEL _level)
	{
		return mPauseLevel >= _level;
	}
}
