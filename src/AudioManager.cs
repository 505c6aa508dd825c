using UnityEngine;

/// <summary>
/// BGM と SE の再生管理
/// (音は鳴らさず、再生状態だけを持つ)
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

	// 再生中の BGM
	private bool[] mBgmPlayFlg = new bool[(int)BGM_INDEX.MAX_NUM];

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	// BGM 再生 (_fadeTime : フェードイン時間)
	public void BgmPlay(BGM_INDEX _index, bool _loop = true, float _fadeTime = 0.0f)
	{
		mBgmPlayFlg[(int)_index] = true;
		Debug.Log("BGM再生 : " + _index);
	}

	// BGM 停止 (MAX_NUM で全部)
	public void BgmStop(BGM_INDEX _index)
	{
		for(int i = 0; i < mBgmPlayFlg.Length; ++i) {
			if(_index == BGM_INDEX.MAX_NUM || i == (int)_index) {
				mBgmPlayFlg[i] = false;
			}
		}
	}

	public bool IsBgmPlaying(BGM_INDEX _index)
	{
		return mBgmPlayFlg[(int)_index];
	}

	// SE 再生 (音を出す先がないので何もしない)
	public void SePlay(SE_INDEX _index, bool _loop = false, float _delay = 0.0f, float _volume = 1.0f)
	{
	}
}
