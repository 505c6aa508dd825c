// 広告サービス (バナー・インタースティシャル・動画広告の SDK をまとめたもの) の代役。
// 広告は出さず、出した物をログに書く。動画はすぐに見終わったことにして終了時の処理を呼ぶ。
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
	public enum BANNER_POS { BOTTOM }
	public enum MOVIE_AD_TYPE { LOAD }

	// 広告が使えるか (バナーの分だけ画面の物をずらすのに使われる)
	public static bool IsAvailablAdFlg = true;

	static AdManager sInstance;
	public static AdManager Instance
	{
		get {
			if(sInstance == null) {
				GameObject go = new GameObject("AdManager");
				DontDestroyOnLoad(go);
				sInstance = go.AddComponent<AdManager>();
			}
			return sInstance;
		}
	}

	public void ShowBanner(BANNER_POS pos, bool show = true)
	{
		Debug.Log("[広告] バナー " + pos + (show ? "" : " 非表示"));
	}

	public void ShowInterstitial(MOVIE_AD_TYPE type)
	{
		Debug.Log("[広告] インタースティシャル " + type);
	}

	public bool IsCanPlayVideoAd(bool check = false)
	{
		return true;
	}

	public void PlayVideoAd(Action finished, bool reward)
	{
		Debug.Log("[広告] 動画広告");
		finished();
	}
}
