/*
 * Captures the screen into a texture, shows it as a sprite in a dialog, and passes it with a text
 * and URL to ShareSheet.Share. ShowScreenShot starts a coroutine that reads the pixels once
 * rendering has finished, and IsCompleteScreeShot turns true when the dialog opens. Awake sets
 * default localised share strings, which SetShareText can replace.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// スクリーンショットを撮って表示し、端末のシェア画面に渡す
/// </summary>
public class ScreenShotManager : SingletonCustom<ScreenShotManager>
{
	[SerializeField, Header("スクリーンショットダイアログ")]
	private GameObject mDialog;

	[SerializeField, Header("スクリーンショット画像")]
	private Image mPicture;

	// 撮った画像
	private Texture2D mTexture;

	// シェアする文章とURL
	private string mShareText;
	private string mShareUrl;

	// 撮影が終わったか
	private bool mCompleteFlg;

	void Awake()
	{
		// 設定されなかった時の文章
		SetShareText(TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.SHARE_MAIN), TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.STORE_URL));
	}

	public void SetShareText(string _text, string _url)
	{
		mShareText = _text;
		mShareUrl = _url;
	}

	/// <summary>
	/// 画面を撮ってダイアログに表示する
	/// </summary>
	public void ShowScreenShot()
	{
		// Reset first, so a caller polling IsCompleteScreeShot waits for this capture and not the
		// previous one.
		mCompleteFlg = false;
		StartCoroutine(_ShowScreenShot());
	}

	IEnumerator _ShowScreenShot()
	{
		// 描画が終わってから読む
		yield return new WaitForEndOfFrame();

		// A new texture is made for each capture at the current screen size; RGB24 has no alpha.
		mTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		// ReadPixels copies from the active render target, which is why the coroutine first waits
		// for WaitForEndOfFrame.
		mTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		mTexture.Apply();
		// A pivot of (0.5, 0.5) centres the sprite.
		mPicture.sprite = Sprite.Create(mTexture, new Rect(0, 0, mTexture.width, mTexture.height), new Vector2(0.5f, 0.5f));

		mCompleteFlg = true;
		mDialog.SetActive(true);
	}

	public bool IsCompleteScreeShot()
	{
		return mCompleteFlg;
	}

	public bool IsShowDialog()
	{
		return mDialog.activeSelf;
	}

	// シェアボタン
	private void ClickShare()
	{
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		ShareSheet.Share(mShareText, mShareUrl, mTexture);
		mDialog.SetActive(false);
	}

	// 閉じるボタン
	private void ClickClose()
	{
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		mDialog.SetActive(false);
	}
}
