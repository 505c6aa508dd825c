/*
 * Scene-persistent singleton exposing one inspector flag that tells other code whether to show log
 * output.
 */
using UnityEngine;

/// <summary>
/// デバッグ設定
/// </summary>
public class DebugManager : SingletonCustom<DebugManager>
{
	// ログを表示するか
	[SerializeField]
	private bool mShowLogFlg = true;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public bool IsShowLog() { return mShowLogFlg; }
}
