/*
 * Reports whether the pause-screen help object is assigned and currently active.
 */
using UnityEngine;

/// <summary>
/// ゲーム中(ポーズ画面)のヘルプ表示
/// </summary>
public class Scene_Help : SingletonCustom<Scene_Help>
{
	// ヘルプ画面
	[SerializeField]
	private GameObject mHelpRoot;

	public bool IsShowHelp()
	{
		return mHelpRoot != null && mHelpRoot.activeSelf;
	}
}
