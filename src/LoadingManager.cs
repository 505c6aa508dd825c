using UnityEngine;

/// <summary>
/// シーン切り替え中のロード画面
/// ロード画面の LoadingObject は表示されたとき(OnEnable)に絵を選ぶ
/// </summary>
public class LoadingManager : SingletonCustom<LoadingManager>
{
	// フェードの種類
	public enum FADE_TYPE
	{
		IN,		// ロード画面をすぐに出す
		OUT,	// 画面をフェードアウトしてからロード画面を出す
	}

	// ロード画面
	[SerializeField]
	private GameObject mLoadingObject;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	// ロード画面を出す (ロード画面の無い構成では何もしない)
	public void Open()
	{
		if(mLoadingObject != null)
			mLoadingObject.SetActive(true);
	}

	// ロード画面を消す
	public void Close()
	{
		if(mLoadingObject != null)
			mLoadingObject.SetActive(false);
	}
}
