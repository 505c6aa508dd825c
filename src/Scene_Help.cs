using UnityEngine;

/// <summary>
/// ゲーム中(ポーズ画面)のヘルプ表示
/// </summary>
public class Scene_Help : SingletonCustom<Scene_Help>
{
	// ヘルプ画面
	[SerializeField]
	private GameObject mHelpRoot;

	// ヘルプボタン
	public void ClickHelp()
	{
		mHelpRoot.SetActive(true);
	}

	// 閉じるボタン
	public void ClickClose()
	{
		mHelpRoot.SetActive(false);
	}

	public bool IsShowHelp()
	{
		return mHelpRoot != null && mHelpRoot.activeSelf;
	}
}
