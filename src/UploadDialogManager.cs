/*
 * Drives two upload panels through one stored callback. OpenDialog shows either the name panel,
 * filled with the given name, or the completion panel, with the stage ID. The click handlers close
 * the panel, play the button sound and pass the callback the entered name or "yes"/"no". The
 * completion message reuses the name kept by the last ClickDecide, so a NAME_EDIT round should
 * come first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// ステージのアップロード用ダイアログ (ステージ名の入力、完了時のステージID表示)
/// </summary>
public class UploadDialogManager : SingletonCustom<UploadDialogManager>
{
	// ダイアログの種類
	public enum DIALOG_TYPE
	{
		NAME_EDIT,	// ステージ名の入力
		COMPLETE,	// アップロード完了 (シェアするか)
	}

	[SerializeField, Header("ステージ名入力ダイアログ")]
	private GameObject mNameEditDialog;

	[SerializeField, Header("ステージ名入力")]
	private InputField mStageNameInput;

	[SerializeField, Header("完了ダイアログ")]
	private GameObject mCompleteDialog;

	[SerializeField, Header("完了メッセージ")]
	private Text mCompleteText;

	// 決まったステージ名とID
	private string mStageName = string.Empty;
	private string mStageID = string.Empty;

	// ボタンを押した時に呼ぶ処理
	private Action<string> mCallBack;

	/// <summary>
	/// ダイアログを開く
	/// NAME_EDIT : _text は今のステージ名、決定で名前を返す
	/// COMPLETE : _text はステージID、"yes"(シェア) か "no" を返す
	/// </summary>
	public void OpenDialog(string _text, Action<string> _callBack, DIALOG_TYPE _type)
	{
		// Only one callback is kept, so opening either panel replaces the callback of a panel that
		// is still open.
		mCallBack = _callBack;

		switch(_type) {
		case DIALOG_TYPE.NAME_EDIT:
			mStageNameInput.text = _text;
			mNameEditDialog.SetActive(true);
			break;
		case DIALOG_TYPE.COMPLETE:
			mStageID = _text;
			mCompleteText.text = TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.UPLOAD_COMPLETE)
								+ System.Environment.NewLine + mStageName
								+ System.Environment.NewLine + "ID[" + mStageID + "]";
			mCompleteDialog.SetActive(true);
			break;
		}
	}

	public string GetStageName()
	{
		return mStageName;
	}

	public string GetStageID()
	{
		return mStageID;
	}

	public bool IsShow()
	{
		return mNameEditDialog.activeSelf || mCompleteDialog.activeSelf;
	}

	// ステージ名の決定
	private void ClickDecide()
	{
		mStageName = mStageNameInput.text;
		mNameEditDialog.SetActive(false);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		// A null _callBack throws NullReferenceException here after the panel has already closed.
		mCallBack(mStageName);
	}

	// 完了ダイアログのボタン
	private void ClickYes()
	{
		CloseComplete("yes");
	}
	private void ClickNo()
	{
		CloseComplete("no");
	}

	private void CloseComplete(string _button)
	{
		mCompleteDialog.SetActive(false);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		mCallBack(_button);
	}
}
