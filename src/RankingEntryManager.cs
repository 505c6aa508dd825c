/*
 * Dialog for entering a ranking name and choosing a flag. OpenDialog fills the fields from the
 * values saved in StageEditDataManager and stores the callback. The button handlers cycle the
 * flag, or close the dialog and pass the typed name and flag number to that callback.
 * IsNonEffectiveName lets a caller reject a blank name: it shows a message dialog and then reopens
 * this one with the same callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// ランキング登録ダイアログ (名前と国旗を入力する)
/// </summary>
public class RankingEntryManager : MonoBehaviour
{
	// ダイアログの種類
	public enum DIALOG_TYPE
	{
		USER_NAME,
	}

	[SerializeField, Header("ダイアログ")]
	private GameObject mDialog;

	[SerializeField, Header("名前入力")]
	private InputField mNameInput;

	[SerializeField, Header("国旗")]
	private Image mFlag;

	[SerializeField, Header("国旗画像データ")]
	private NationalFlagData mNationalFlagData;

	// 選択中の国旗番号
	private int mFlagNo;

	// 入力後に呼ぶ処理
	private Action<string, int> mCallBack;
	/// <summary>
	/// Kept alongside mCallBack so that ReOpenDialog can reopen with the same settings.
	/// </summary>
	private DIALOG_TYPE mType;

	/// <summary>
	/// ダイアログを開く (前回の名前と国旗を表示する)
	/// </summary>
	public void OpenDialog(Action<string, int> _callBack, DIALOG_TYPE _type)
	{
		mCallBack = _callBack;
		mType = _type;

		mNameInput.text = StageEditDataManager.GetUserName();
		// 未選択(-1)は先頭の国旗
		SetFlag(Mathf.Max(StageEditDataManager.GetNationalFlag(), 0));
		mDialog.SetActive(true);
	}

	/// <summary>
	/// 登録できない名前ならダイアログを開き直して true を返す
	/// </summary>
	public bool IsNonEffectiveName(string _name, Action<string, int> _callBack, DIALOG_TYPE _type)
	{
		// 空白だけの名前は登録できない
		if(_name.Trim().Length == 0) {
			// Saved here because the reopen happens later, through ReOpenDialog, which reads these
			// fields.
			mCallBack = _callBack;
			mType = _type;
			// ReOpenDialog is private and is named here only as a string for the dialog manager.
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.PLEASE_ENTER_CHARACTER)
																	, gameObject, "ReOpenDialog");
			return true;
		}
		return false;
	}

	// 入力し直し
	private void ReOpenDialog()
	{
		OpenDialog(mCallBack, mType);
	}

	public bool IsShow()
	{
		return mDialog.activeSelf;
	}

	// 国旗の切り替え
	private void ClickFlagNext()
	{
		// Wraps around, so the last flag steps back to 0.
		SetFlag((mFlagNo + 1) % StageEditDataManager.NATIONAL_FLAG_NUM);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	private void ClickFlagPrev()
	{
		// Adding NATIONAL_FLAG_NUM before subtracting keeps the value non-negative, so from 0 it
		// wraps to NATIONAL_FLAG_NUM - 1.
		SetFlag((mFlagNo + StageEditDataManager.NATIONAL_FLAG_NUM - 1) % StageEditDataManager.NATIONAL_FLAG_NUM);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	private void SetFlag(int _no)
	{
		mFlagNo = _no;
		mFlag.sprite = mNationalFlagData.GetNationalFlag(mFlagNo);
	}

	// 決定ボタン
	private void ClickEntry()
	{
		mDialog.SetActive(false);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		// The name is passed exactly as typed, without trimming; IsNonEffectiveName is the check
		// available for it.
		mCallBack(mNameInput.text, mFlagNo);
	}
}
