using UnityEngine;

/// <summary>
/// ダイアログの管理 (一度に1つ)
/// 子の "Dialog" (Tk2dDialog) に表示する
/// </summary>
public class Tk2dDialogManager : SingletonCustom<Tk2dDialogManager>
{
	// ボタン1つのときの文字
	private const string BUTTON_OK = "OK";

	[SerializeField]
	private Tk2dDialog mDialog;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	// OK ボタンだけのダイアログ
	public void OpenDialog(string _text)
	{
		OpenDialog(_text, (GameObject)null);
	}

	/// <summary>
	/// OK ボタンのダイアログ (押すと _target に _method を送る)
	/// _charSize, _width, _height は -1 で標準、_isBackFade で背景を暗くする
	/// </summary>
	public void OpenDialog(string _text, GameObject _target, string _method = "", float _charSize = -1.0f, float _posY = 0.0f, float _width = -1.0f, float _height = -1.0f, bool _isBackFade = false)
	{
		OpenDialog(_text, new GameObject[] { _target }, new string[] { _method }, new string[] { BUTTON_OK }, _charSize, _posY, _width, _height);
		if(_isBackFade)
			ShowBackFade();
	}

	/// <summary>
	/// ボタンが複数のダイアログ (_buttons[i] を押すと _targets[i] に _methods[i] を送る)
	/// </summary>
	public void OpenDialog(string _text, GameObject[] _targets, string[] _methods, string[] _buttons, float _charSize = -1.0f, float _posY = 0.0f, float _width = -1.0f, float _height = -1.0f)
	{
		mDialog.Open(_text, _targets, _methods, _buttons, _charSize, _posY, _width, _height);
	}

	public bool IsOpenDialog()
	{
		return mDialog.gameObject.activeSelf;
	}

	// 開いているダイアログの後ろを暗くする
	public void ShowBackFade()
	{
		mDialog.ShowBackFade();
	}
}
