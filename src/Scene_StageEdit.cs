/*
 * Handles the stage editor's return, test-play and escape input. Every action is blocked while the
 * stage reports it cannot be operated or an object is being dragged. Returning with edits backs up
 * the stage data. If an uploaded copy of the stage exists, a yes/no dialog first decides whether
 * to overwrite, and ClickYesOverwrite or ClickNoOverwrite finishes the return.
 */
using UnityEngine;

public class Scene_StageEdit : MonoBehaviour
{
	[SerializeField, Header("エディットステージ")]
	private StageEdit_Stage mEditStage;

	// Use this for initialization
	void OnEnable()
	{
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);

		// チャレンジシーンから遷移してきた場合
		if( SingletonCustom<SceneManager>.Instance.CheckPrevScene( SceneManager.SCENE_TYPE.CHALLENGE ) ) {
			// BGMの再生
			SingletonCustom<AudioManager>.Instance.BgmStop( AudioManager.BGM_INDEX.MAX_NUM );            
			// The menu BGM is restarted only when coming back from the challenge scene.
			SingletonCustom<AudioManager>.Instance.BgmPlay( AudioManager.BGM_INDEX.MENU, true, 0.0f );
		}
	}
	
	// もどる
	public void ClickReturn()
	{
		// Leaving during a drag or a locked state is ignored.
		if(mEditStage.IsCanNotOperated() || mEditStage.IsObjDragFlg())
			return;

		if(mEditStage.IsStageEditFlg())
		{
			// 上書きチェック
			if( StageEditDataManager.IsSameUploadStage(StageEditDataManager.GetEditStageNo()) )
			{
				// The dialog's buttons call ClickYesOverwrite and ClickNoOverwrite on this object
				// by method name.
				SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CHECK_STAGE_OVERWRITE),
					new GameObject[] { gameObject, gameObject }, new string[] { "ClickYesOverwrite", "ClickNoOverwrite" }, new string[] { "yes", "no" }, -1.0f, 0.0f, 650, Define.IsEnglishLanguage() ? 500 : 450);
			}
			else
			{
				// With no uploaded copy, the edit is backed up under the current stage number with
				// no prompt.
				StageEditDataManager.SetEditStageDataBackUp(StageEditDataManager.GetEditStageNo(), mEditStage.GetEditStageData());

				SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_SELECT, LoadingManager.FADE_TYPE.OUT);
				SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
				// The edit flag is cleared after the scene change is requested, so the next editor
				// session starts unedited.
				StageEdit_Stage.SetStageEditFlg( false );
			}
		}
		else
		{
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_SELECT, LoadingManager.FADE_TYPE.OUT);
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		}
	}

	// はい
	public void ClickYesOverwrite()
	{
		// Yes stores the backup and then clears the uploaded-copy flag, because the uploaded
		// version no longer matches the saved one.
		StageEditDataManager.SetEditStageDataBackUp(StageEditDataManager.GetEditStageNo(), mEditStage.GetEditStageData());

		// 上書きしたのでフラグを下げる
		StageEditDataManager.SetSameUploadStage(StageEditDataManager.GetEditStageNo(), false);

		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_SELECT, LoadingManager.FADE_TYPE.OUT);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		StageEdit_Stage.SetStageEditFlg( false );
	}

	// いいえ
	public void ClickNoOverwrite()
	{
		// No leaves without writing the backup, so this session's edits are not stored.
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_SELECT, LoadingManager.FADE_TYPE.OUT);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		StageEdit_Stage.SetStageEditFlg( false );
	}

	// Update is called once per frame
	void Update()
	{
		if( Input.GetKeyDown( KeyCode.Escape ) ) {
			// This checks the same conditions that ClickReturn checks itself.
			if(!mEditStage.IsCanNotOperated() && !mEditStage.IsObjDragFlg()) {
				ClickReturn();
			}
		}
	}

	// テストプレイ
	public void ClickTestPlay()
	{
		if(mEditStage.IsCanNotOperated() || mEditStage.IsObjDragFlg())
			return;

		// ステージがクリア可能か確認する
		if(!mEditStage.IsNomalStage()) {
			// Checks run in order and only the first failing one shows a dialog. The order is:
			// ball and switch present, then a single ball, then the object limit.
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.BALL_AND_SWITCH) );
		}
		else if(mEditStage.IsManyBall()) {
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.BALL_ONLY_ONE), null, string.Empty, -1.0f, 0.0f, 600 );
		}
		else if(mEditStage.IsObjectNumOver()) {
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog( TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.OBJECT_NUM_OVER), null, string.Empty, -1.0f, 0.0f, Define.IsEnglishLanguage() ? 650 : -1 );
		}
		else {
			Debug.Log("データ : " + mEditStage.GetEditStageData());
			// The test run needs the stage data, the backed-up name and the TEST mode before the
			// challenge scene loads.
			StageEditDataManager.SetEditStageData(mEditStage.GetEditStageData());
			StageEditDataManager.SetEditStageName(StageEditDataManager.GetEditStageNameBackUp(StageEditDataManager.GetEditStageNo()));
			StageEditDataManager.SetEditModeType(StageEditDataManager.EDHIT_MODE.TEST);
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE, LoadingManager.FADE_TYPE.OUT);
		}

		// The button sound plays whether the test starts or an error dialog is shown.
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
}
