/*
 * Shows one dialog box. Open sets the text and frame size, using the defaults for values of zero
 * or less, shows one button per label and keeps each button's target and method name. ClickButton
 * hides the box, plays the button sound and SendMessages that button's method to its target.
 */
using UnityEngine;

/// <summary>
/// ダイアログ本体 ("Dialog")
/// 文章 "Text" と ボタン "Button0", "Button1", ... (それぞれ文字の TextMesh を子に持つ)
/// </summary>
public class Tk2dDialog : MonoBehaviour
{
	[SerializeField]
	private TextMesh mText;					// 文章
	[SerializeField]
	private GameObject[] mButton;			// ボタン
	[SerializeField]
	private TextMesh[] mButtonText;			// ボタンの文字
	[SerializeField]
	private tk2dSlicedController mFrame;	// 枠
	[SerializeField]
	private GameObject mBackFade;			// 背景を暗くする板

	// 標準の大きさ
	[SerializeField]
	private float mDefCharSize = 8.0f;
	[SerializeField]
	private Vector2 mDefFrameSize = new Vector2(550.0f, 350.0f);

	// ボタンを押したときの送り先
	private GameObject[] mTarget;
	private string[] mMethod;

	public void Open(string _text, GameObject[] _targets, string[] _methods, string[] _buttons, float _charSize, float _posY, float _width, float _height)
	{
		mTarget = _targets;
		mMethod = _methods;

		mText.text = _text;
		mText.characterSize = _charSize > 0.0f ? _charSize : mDefCharSize;
		mFrame.DimensionsX = _width > 0.0f ? _width : mDefFrameSize.x;
		mFrame.DimensionsY = _height > 0.0f ? _height : mDefFrameSize.y;
		transform.SetLocalPositionY(_posY);

		for(int i = 0; i < mButton.Length; ++i) {
			// Buttons past _buttons.Length are hidden, so _targets and _methods need at least as
			// many entries as shown buttons, or ClickButton indexes past their end.
			bool use = i < _buttons.Length;
			mButton[i].SetActive(use);
			if(use)
				mButtonText[i].text = _buttons[i];
		}
		mBackFade.SetActive(false);
		gameObject.SetActive(true);
	}

	public void ShowBackFade()
	{
		mBackFade.SetActive(true);
	}

	// ボタンが押された (閉じてから送り先へ)
	public void ClickButton(int _no)
	{
		// Hiding comes before SendMessage, so a handler that opens a new dialog is not closed
		// straight after.
		gameObject.SetActive(false);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		if(mTarget[_no] != null && !string.IsNullOrEmpty(mMethod[_no]))
			mTarget[_no].SendMessage(mMethod[_no]);
	}
}
