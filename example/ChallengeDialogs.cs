using UnityEngine;
using UnityEngine.UI;

// Scene_Challenge のダイアログ (ランキング登録、アップロード) とスクリーンショット・パーミッションの管理を、シーンファイルのように作る。
// ランキング登録は Scene_Challenge の mRankingEntryManager に渡す (FindObjectOfType<RankingEntryManager>())。
public static class ChallengeDialogs
{
	public static void Build()
	{
		// ランキング登録ダイアログ: 名前と国旗
		GameObject _entry = new GameObject("RankingEntryDialog");
		RankingEntryManager _entryManager = _entry.AddComponent<RankingEntryManager>();
		NationalFlagData _flagData = _entry.AddComponent<NationalFlagData>();
		Sprite[] _flags = new Sprite[StageEditDataManager.NATIONAL_FLAG_NUM];
		for(int i = 0; i < _flags.Length; i++)
			_flags[i] = Sprite.Create("flag_" + i);
		Program.Set(_flagData, "mNationalFlag", _flags);
		GameObject _entryDialog = Program.Child(_entry, "EntryDialog");
		Program.Set(_entryManager, "mDialog", _entryDialog);
		Program.Set(_entryManager, "mNameInput", Program.Child(_entryDialog, "EntryNameInput").AddComponent<InputField>());
		Program.Set(_entryManager, "mFlag", Program.Child(_entryDialog, "EntryFlag").AddComponent<Image>());
		Program.Set(_entryManager, "mNationalFlagData", _flagData);
		_entryDialog.SetActive(false);

		// アップロードダイアログ: ステージ名入力と完了 (ステージID)
		GameObject _upload = new GameObject("UploadDialog");
		UploadDialogManager _uploadManager = _upload.AddComponent<UploadDialogManager>();
		GameObject _nameEdit = Program.Child(_upload, "NameEditDialog");
		Program.Set(_uploadManager, "mNameEditDialog", _nameEdit);
		Program.Set(_uploadManager, "mStageNameInput", Program.Child(_nameEdit, "StageNameInput").AddComponent<InputField>());
		GameObject _complete = Program.Child(_upload, "CompleteDialog");
		Program.Set(_uploadManager, "mCompleteDialog", _complete);
		Program.Set(_uploadManager, "mCompleteText", Program.Child(_complete, "CompleteText").AddComponent<Text>());
		_nameEdit.SetActive(false);
		_complete.SetActive(false);

		// スクリーンショット: 撮った画像のダイアログ
		GameObject _screenShot = new GameObject("ScreenShotManager");
		ScreenShotManager _screenShotManager = _screenShot.AddComponent<ScreenShotManager>();
		GameObject _shotDialog = Program.Child(_screenShot, "ScreenShotDialog");
		Program.Set(_screenShotManager, "mDialog", _shotDialog);
		Program.Set(_screenShotManager, "mPicture", Program.Child(_shotDialog, "ScreenShotPicture").AddComponent<Image>());
		_shotDialog.SetActive(false);

		new GameObject("PermissionsCheck").AddComponent<PermissionsCheck>();
	}
}
