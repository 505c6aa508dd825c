/*
 * Persistent singleton that drives scene changes, one at a time. NextScene refuses a new request
 * while one is in progress and starts _NextScene. _NextScene waits for the delay and any fade,
 * opens the loading screen, records the previous and current scene, and loads the scene by name.
 * It closes the loading screen LOADING_TIME later. DestroyScene cancels a pending change by
 * stopping the coroutine. SCENE_NAME is indexed by the enum value, so it must stay in SCENE_TYPE
 * order.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// シーン遷移の管理
/// フェードしてロード画面を出し、Application.LoadLevel で次のシーンを読む
/// </summary>
public class SceneManager : SingletonCustom<SceneManager>
{
	public enum SCENE_TYPE
	{
		TITLE,
		EDIT_MODE,
		EDIT_SELECT,
		STAGE_EDIT,
		CHALLENGE,
		CHALLENGE_SELECT,
		RANKING,
		BALLRELEASE,
		/// <summary>
		/// Also serves as "none" for the scene-tracking fields.
		/// </summary>
		MAX,
	}

	// SCENE_TYPE の順のシーン名
	public static readonly string[] SCENE_NAME = {
		"Scene_Title",
		"Scene_EditMode",
		"Scene_EditSelect",
		"Scene_StageEdit",
		"Scene_Challenge",
		"Scene_ChallengeSelect",
		"Scene_Ranking",
		"Scene_BallRelease",
	};

	public const float FADE_TIME = 0.3f;		// フェードアウトの時間
	public const float LOADING_TIME = 0.5f;		// ロード画面を出しておく時間

	private SCENE_TYPE mNowScene = SCENE_TYPE.MAX;		// 今のシーン
	private SCENE_TYPE mPrevScene = SCENE_TYPE.MAX;		// 前のシーン
	private SCENE_TYPE mRequestScene = SCENE_TYPE.MAX;	// 遷移要求中のシーン (MAX で要求なし)
	private bool mFadeFlg;								// 遷移中

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// 次のシーンへ (遷移中は受け付けない)
	/// _isLoadingSkip : ロード画面を出さない
	/// _delay : 遷移を始めるまでの待ち時間
	/// </summary>
	public void NextScene(SCENE_TYPE _type, LoadingManager.FADE_TYPE _fadeType, bool _isLoadingSkip = false, float _delay = 0.0f)
	{
		// Both are checked because mRequestScene stays set for one frame after mFadeFlg is
		// cleared.
		if(mFadeFlg || mRequestScene != SCENE_TYPE.MAX)
			return;

		mRequestScene = _type;
		mFadeFlg = true;
		StartCoroutine(_NextScene(_type, _fadeType, _isLoadingSkip, _delay));
	}

	IEnumerator _NextScene(SCENE_TYPE _type, LoadingManager.FADE_TYPE _fadeType, bool _isLoadingSkip, float _delay)
	{
		if(_delay > 0.0f)
			yield return new WaitForSeconds(_delay);

		// フェードアウト
		if(_fadeType == LoadingManager.FADE_TYPE.OUT)
			yield return new WaitForSeconds(FADE_TIME);

		if(!_isLoadingSkip)
			SingletonCustom<LoadingManager>.Instance.Open();

		// 読み込む前に切り替えておく (新しいシーンの Awake/Start から見えるように)
		mPrevScene = mNowScene;
		mNowScene = _type;
		// The enum value indexes SCENE_NAME directly, so MAX is not a valid target.
		Application.LoadLevel(SCENE_NAME[(int)_type]);
		// 次のシーンの Start からは操作できるように遷移中を終える (読み込むまで次の要求は受けない)
		mFadeFlg = false;
		yield return null;
		// Cleared one frame after the load call, so a second request made in the same frame is
		// still refused.
		mRequestScene = SCENE_TYPE.MAX;

		// ロード画面
		yield return new WaitForSeconds(LOADING_TIME);
		// The coroutine runs on this persistent object, so it survives the scene change and closes
		// the loading screen afterwards.
		if(!_isLoadingSkip)
			SingletonCustom<LoadingManager>.Instance.Close();
	}

	/// <summary>
	/// 遷移要求を取り消す (MAX で全部)
	/// </summary>
	public void DestroyScene(SCENE_TYPE _type)
	{
		// A specific type cancels only when it matches the pending request; MAX cancels whatever
		// is pending.
		if(_type != SCENE_TYPE.MAX && _type != mRequestScene)
			return;
		if(mRequestScene == SCENE_TYPE.MAX)
			return;

		// Stops every coroutine on this object; a loading screen that was already opened stays
		// open.
		StopAllCoroutines();
		mRequestScene = SCENE_TYPE.MAX;
		mFadeFlg = false;
	}

	public bool GetFadeFlg() { return mFadeFlg; }

	public bool CheckNowScene(SCENE_TYPE _type) { return mNowScene == _type; }

	public bool CheckPrevScene(SCENE_TYPE _type) { return mPrevScene == _type; }
}
