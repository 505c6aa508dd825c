/*
 * Checks the Android storage-write permission through RuntimePermissionHelper and keeps the
 * outcome as a three-state result. ShowPermissionDialog takes one of three paths: it records an
 * existing grant, starts the system request and waits, or opens an in-game dialog that offers the
 * app settings. The waiting case is settled in OnApplicationPause when the app resumes, so callers
 * poll IsCheckWait and IsPermit.
 */
using UnityEngine;

/// <summary>
/// スクリーンショットの保存に要るパーミッションの確認
/// </summary>
public class PermissionsCheck : SingletonCustom<PermissionsCheck>
{
	// 確認の結果
	public enum PERMIT_RESULT
	{
		NONE,		// 未確認
		DONE,		// 許可された
		REFUSE,		// 許可されなかった
	}

	private readonly string PERMISSION = "android.permission.WRITE_EXTERNAL_STORAGE";

	private PERMIT_RESULT mResult = PERMIT_RESULT.NONE;

	// 端末の確認ダイアログの答え待ち
	private bool mCheckWait;

	/// <summary>
	/// 許可を確認する (未許可なら端末の確認ダイアログ、今後表示しないなら設定画面へのダイアログを出す)
	/// </summary>
	public void ShowPermissionDialog()
	{
		if(RuntimePermissionHelper.HasPermission(PERMISSION)) {
			mResult = PERMIT_RESULT.DONE;
		} else if(RuntimePermissionHelper.ShouldShowRequestPermissionRationale(PERMISSION)) {
			// アプリに戻った時に結果を見る
			mResult = PERMIT_RESULT.NONE;
			mCheckWait = true;
			RuntimePermissionHelper.RequestPermission(new string[] { PERMISSION });
		} else {
			// In the remaining case the result is set to REFUSE at once, and a yes/no dialog is
			// opened whose first entry names OpenAppSettings on this object.
			mResult = PERMIT_RESULT.REFUSE;
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.SCREENSHOT_PERMISSION_OPEN_SETTINGS)
											, new GameObject[] { gameObject, gameObject }
											, new string[] { "OpenAppSettings", string.Empty }
											, new string[] { "yes", "no" }
											, !Define.IsEnglishLanguage() ? 8f : 6.5f
											, 0f, 650f, 450);
		}
	}

	void OnApplicationPause(bool _pauseStatus)
	{
		// 端末の確認ダイアログから戻った
		if(!_pauseStatus && mCheckWait) {
			mCheckWait = false;
			// Only acts while a request is pending, so ordinary pauses and resumes leave the
			// result unchanged.
			mResult = RuntimePermissionHelper.HasPermission(PERMISSION) ? PERMIT_RESULT.DONE : PERMIT_RESULT.REFUSE;
		}
	}

	public bool IsCheckWait()
	{
		return mCheckWait;
	}

	public PERMIT_RESULT IsPermit()
	{
		return mResult;
	}

	/// <summary>
	/// 端末のアプリ設定画面を開く
	/// </summary>
	public void OpenAppSettings()
	{
		RuntimePermissionHelper.OpenAppSettings();
	}
}
