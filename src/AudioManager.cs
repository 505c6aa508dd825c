/*
 * Plays background music and sound effects from one object that is kept across scene loads. Awake
 * gives each BGM index and each SE clip its own AudioSource on that object, so the clips must be
 * set before Awake runs, and mBgmClip needs at least MAX_NUM entries. Play and stop calls then
 * pick those sources by enum value.
 */
using UnityEngine;

/// <summary>
/// BGM と SE の再生管理
/// </summary>
public class AudioManager : SingletonCustom<AudioManager>
{
	public enum BGM_INDEX
	{
		MENU,			// メニュー
		CHALLENGE_1,	// プレイ1
		CHALLENGE_2,	// プレイ2
		MAX_NUM,
	}

	public enum SE_INDEX
	{
		BUTTON_COMMON,	// ボタン
		SWITCH,			// 配置・切り替え
		BUTTON_CAMERA,	// カメラボタン
	}

	// BGM と SE の音 (SE_INDEX・BGM_INDEX の順、シーンで設定)
	[SerializeField]
	private AudioClip[] mBgmClip;
	[SerializeField]
	private AudioClip[] mSeClip;

	// 番号ごとの再生元
	private AudioSource[] mBgmSource = new AudioSource[(int)BGM_INDEX.MAX_NUM];
	/// <summary>
	/// Sized from mSeClip, with each index matching an SE_INDEX value.
	/// </summary>
	private AudioSource[] mSeSource;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);

		for(int i = 0; i < mBgmSource.Length; ++i) {
			mBgmSource[i] = gameObject.AddComponent<AudioSource>();
			mBgmSource[i].clip = mBgmClip[i];
			// BGM volume is set only here, while SePlay sets the SE volume on every call.
			mBgmSource[i].volume = Define.BGM_VOLUME;
		}
		mSeSource = new AudioSource[mSeClip.Length];
		for(int i = 0; i < mSeSource.Length; ++i) {
			mSeSource[i] = gameObject.AddComponent<AudioSource>();
			mSeSource[i].clip = mSeClip[i];
		}
	}

	// BGM 再生 (_fadeTime : フェードイン時間)
	public void BgmPlay(BGM_INDEX _index, bool _loop = true, float _fadeTime = 0.0f)
	{
		mBgmSource[(int)_index].loop = _loop;
		mBgmSource[(int)_index].Play();
		Debug.Log("BGM再生 : " + _index);
	}

	// BGM 停止 (MAX_NUM で全部)
	public void BgmStop(BGM_INDEX _index)
	{
		for(int i = 0; i < mBgmSource.Length; ++i) {
			// MAX_NUM matches every index, so all tracks stop. Any other value stops only its own
			// track.
			if(_index == BGM_INDEX.MAX_NUM || i == (int)_index) {
				mBgmSource[i].Stop();
			}
		}
	}

	public bool IsBgmPlaying(BGM_INDEX _index)
	{
		return mBgmSource[(int)_index].isPlaying;
	}

	// SE 再生
	public void SePlay(SE_INDEX _index, bool _loop = false, float _delay = 0.0f, float _volume = 1.0f)
	{
		AudioSource source = mSeSource[(int)_index];
		source.loop = _loop;
		source.volume = _volume;
		// Each SE has a single source, so playing the same SE again restarts it. _delay is in
		// seconds.
		source.PlayDelayed(_delay);
	}
}
