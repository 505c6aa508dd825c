/*
 * Handles the buttons pressed during a challenge play: pause and resume, the screenshot button
 * with its Android storage-permission handling, the heart toggle and the my-list next button. When
 * the permission is missing, the screenshot path either requests it or opens a dialog that leads
 * to the app settings, and it sets permissionRequested. OnApplicationPause then checks that flag
 * when the app returns to the foreground and calls ClickScreenShotButton again once the permission
 * is granted. With the permission present, the ScreenShot coroutine hides the point and result
 * views, waits for the frame to render, hands the capture to ScreenShotManager and restores the
 * views for the current mode.
 */
using UnityEngine;
using System.Collections;
using System;

public partial class Scene_Challenge : StateBaseClass
{

    #region enum
    #endregion

    #region Const
    #endregion
    /// <summary>パーミッションリクエスト済FLG</summary>
    private bool permissionRequested;

    /// <summary>
    /// ポーズを押したときの処理 
    /// </summary>
    public void ClickPauseButton()
    {
        // Ignored during network access, a fade, an open edit help or an open dialog, so the timer
        // is never stopped underneath another overlay.
        if (!IsButtonActive()) return;

        // Stopping the stopwatch freezes the elapsed time that FixedUpdate draws; Resume is what
        // starts it again.
        this.m_StopWatch.Stop();
        this.mPauseObject.gameObject.SetActive(true);
    }

    /// <summary>
    /// 再開時に呼ばれるメソッド
    /// </summary>
    public void Resume()
    {
        // Once the game has ended, the stopwatch has to stay stopped so the clear time shown in
        // the result keeps its value; a resume after that point does nothing.
        if (!this.mGameEndFlg)
        {
            this.m_StopWatch.Start();
            this.m_Ball.Resume();
        }
    }

    /// <summary>
    /// スクリーンショットを押したときの処理 
    /// </summary>
    public void ClickScreenShotButton()
    {
        //パーミッションが付与されていない場合
        if (!RuntimePermissionHelper.HasPermission(permission))
        {
            //パーミッション許可未実施（OR 許可を拒否されている状態）

            //パーミッションの理由説明が必要かどうか（＝必要であればダイヤログを表示してやり直し）
            if (RuntimePermissionHelper.ShouldShowRequestPermissionRationale(permission))
            {
                // Reached when the permission is missing and Android reports that a rationale
                // should be shown; the system request is made directly, and the flag lets
                // OnApplicationPause pick up the user's answer.
                Debug.Log("パーミッション未承認");
                //パーミッションの許可処理
                RuntimePermissionHelper.RequestPermission(new string[] { permission });

                //パーミッションリクエスト後FLG ON
                permissionRequested = true;
                Debug.Log("パーミッションをリクエスト");
            }
            else
            {
                //パーミッションの理由説明が必要な場合、ダイヤログを開く

                Debug.Log("今後表示しない");

                //パーミッションリクエスト後FLG ON
                permissionRequested = true;

                //設定画面を開く
                //アプリ→設定画面を開く
                SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.SCREENSHOT_PERMISSION_OPEN_SETTINGS)
                                                , new GameObject[] { gameObject, gameObject }
                                                , new string[] { "OnClickOpenSetting", string.Empty }
                                                , new string[] { "yes", "no" }
                                                , !Define.IsEnglishLanguage() ? 8f : 6.5f
                                                , 0f, 650f, !Define.IsEnglishLanguage() ? 450 : 450);
            }
            // Both branches leave without capturing; any capture after a grant runs from
            // OnApplicationPause instead.
            return;
        }
        Debug.Log("パーミッション承認済み");
        //パーミッションが付与されている場合
        if (!IsButtonActive()) return;

        // Adds two checks beyond IsButtonActive, the upload dialog and ScreenShotManager's own
        // dialog, so a second capture cannot start while the share dialog from the first one is
        // still open.
        if (!SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()
        && !SingletonCustom<SceneManager>.Instance.GetFadeFlg()
        && !SingletonCustom<UploadDialogManager>.Instance.IsShow()
        && !ScreenShotManager.Instance.IsShowDialog()
        && !SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog())
        {
            // Runs as a coroutine because the capture has to wait for a rendered frame after the
            // overlays are hidden.
            StartCoroutine(this.ScreenShot());
        }
    }

    private IEnumerator ScreenShot()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_CAMERA);

        // On the result screen the result panel is hidden for the capture and shown again after
        // it.
        if (mGameEndFlg)
        {
            mResultObject.gameObject.SetActive(false);
        }

        // Both point views are hidden without regard to mode; afterwards only the view that
        // belongs to the current mode is turned back on.
        m_PointView.SetActive(false);
        mChallengePointView.SetActive(false);

        // Waiting for the end of the frame makes sure the frame without the hidden views has been
        // rendered before ScreenShotManager captures it.
        yield return new WaitForEndOfFrame();

        //シェアテキスト設定
        if (StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.NONE
            && StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.TEST
            && StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.CHALLENGE)
        {
            // Only the uploaded-stage modes (any mode other than NONE, TEST and CHALLENGE) set a
            // share text here: the main share text, the stage id label, the id in brackets and a
            // newline, plus the store URL as the second argument.
            ScreenShotManager.Instance.SetShareText(TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.SHARE_MAIN)
                                                    + TextData.GetGameText(TextData.GAME_TEXT_TYPE.STAGE_ID)
                                                    + "[" + StageEditDataManager.GetEditStageId() + "]"
                                                    + System.Environment.NewLine, TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.STORE_URL));
        }
        ScreenShotManager.Instance.ShowScreenShot();
        // Polled once per frame until ScreenShotManager reports the capture finished.
        while (!ScreenShotManager.Instance.IsCompleteScreeShot())
        {
            yield return null;
        }
        if (mGameEndFlg)
        {
            mResultObject.gameObject.SetActive(true);
        }

        //新ポイント表示の描画復活
        if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE)
        {
            // m_PointView comes back only in NONE mode and mChallengePointView only in CHALLENGE
            // mode, which matches what Init shows for each mode.
            m_PointView.SetActive(true);
        }
        if (StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.CHALLENGE))
        {
            mChallengePointView.SetActive(true);
        }

        // The coroutine stays alive until the share dialog closes.
        while (ScreenShotManager.Instance.IsShowDialog())
        {
            yield return null;
        }
    }

    /// <summary>ハートボタンが押されたときの処理</summary>
    private void ClickHeartButton()
    {
        //Maxに達しているときは、登録できないダイヤログを表示する
        if (!SingletonCustom<NiftyNetwork>.Instance.isRecommendedCheck()
            && SingletonCustom<NiftyNetwork>.Instance.GetRecommendNum() >= SingletonCustom<NiftyNetwork>.Instance.GetRecommendMaxNum())
        {
            // Refused when isRecommendedCheck is false and the recommend count has already reached
            // the maximum; the texture is left unchanged, so the heart state does not move.
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.UNABLE_ADD_FAVORITES)
                                    , null, string.Empty, -1, 0f, !Define.IsEnglishLanguage() ? 550 : 625);
        }
        else if (IsMyStage())
        {
            // 自分の作ったステージにはハートを付けられないダイアログを表示する
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.DONT_RECOMMENDED_MY_STAGE)
														, null, string.Empty, -1, 0f, !Define.IsEnglishLanguage() ? 675 : 600);
        }
        else
        {
            //日本語の場合のハート画像変更処理
            //英語の場合のハート画像変更処理を追加
            if (Define.IsEnglishLanguage())
            {
                // The texture name itself holds the heart state: IsHeart reads it, so choosing the
                // Off texture while IsHeart is true flips the state, and every IsHeart call after
                // this line sees the new value.
                if (IsHeart())
                {
                    mHeartButton.TextureName = "Button_Heart_Off_English";
                }
                else
                {
                    mHeartButton.TextureName = "Button_Heart_On_English";
                }
            }
            else
            {
                if (IsHeart())
                {
                    mHeartButton.TextureName = "Button_Heart_Off";
                }
                else
                {
                    mHeartButton.TextureName = "Button_Heart_On";
                }
            }

            // Saved to PlayerPrefs so the toggle survives the scene reload done by a retry; on a
            // retry Init reads gsIsHeart back instead of asking the server.
            gsIsHeart = IsHeart();

            // The pause and result panels are given the new state so they match the button.
            mPauseObject.SetHeartFlg(IsHeart());
            mResultObject.SetHeartFlg(IsHeart());
        }

        // The button sound plays in all three branches, the refused ones included.
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>相データベースを見てMyStageのチェックをする</summary>
    bool IsMyStage()
    {
        // Linear scan of the player's own uploaded stages, comparing each id with the id of the
        // stage being played; an empty list returns false.
        for (int i = 0; i < SingletonCustom<NiftyNetwork>.Instance.myStageData.stageList.Length; i++)
        {
            if (SingletonCustom<NiftyNetwork>.Instance.myStageData.stageList[i].stageId == StageEditDataManager.GetEditStageId())
            {
                return true;
            }
        }
        return false;
    }

	/// <summary>マイリストコントローラの次へボタンが押されたときの処理</summary>
	private void ClickMyListNextButton()
	{
		// The next-stage button works only during play; after the game has ended, or while
		// IsButtonActive is false, the press is ignored.
		if (this.mGameEndFlg || !IsButtonActive()) return;

		//リザルト画面で消失する場合、次へボタン消失
		if (this.mGameEndFlg || SingletonCustom<SceneManager>.Instance.GetFadeFlg()) return;
		//次のステージへ
		mResultObject.NextStage();

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	#region OpenSettingMethod
	/// <summary>
	/// Unity calls this with false when the app comes back to the foreground; nothing happens
	/// unless a permission request or settings dialog set permissionRequested first.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
    {
        //パーミッションリクエスト後ステータス変更発生の場合
        if (!pauseStatus && permissionRequested)
        {
            // On a grant the flag is cleared before ClickScreenShotButton runs again, so later
            // resumes do not trigger another capture.
            if (RuntimePermissionHelper.HasPermission(permission))
            {
                Debug.Log("パーミッションリクエスト成功!");
                // リクエスト後フラグを戻す
                permissionRequested = false;
                //スクリーンショットボタン押下下時の処理を実行
                ClickScreenShotButton();
            }
            else
            {
                // Still denied: an info dialog when a rationale applies, otherwise the settings
                // dialog again; permissionRequested stays set in both cases, so the next resume
                // checks the permission again.
                if (RuntimePermissionHelper.ShouldShowRequestPermissionRationale(permission))
                {
                    Debug.Log("パーミッションリクエスト通常拒否");
                    //【１度目の拒否の場合】スクリーンショットボタン押下下時にパーミッションダイヤログを出していないため、
                    // 本処理に入ることはない想定(念の為メッセージロジックは残す。)。
                    SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.SCREENSHOT_PERMISSION_INFO)
                                                    , null, string.Empty, !Define.IsEnglishLanguage() ? 8f : 8f
                                                    , 0f, 650f, !Define.IsEnglishLanguage() ? 320 : 350);
                }
                else
                {
                    Debug.Log("パーミッションリクエスト永久拒否");
                    //【永久拒否の場合】スクリーンショットボタン押下下時にパーミッションダイヤログを出しているため、本処理に入ることはない想定。
                    SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.SCREENSHOT_PERMISSION_OPEN_SETTINGS)
                                                    , new GameObject[] { gameObject, gameObject }
                                                    , new string[] { "OnClickOpenSetting", string.Empty }
                                                    , new string[] { "yes", "no" }
                                                    , !Define.IsEnglishLanguage() ? 8f : 6.5f
                                                    , 0f, 650f, !Define.IsEnglishLanguage() ? 450 : 450);
                }
            }
        }
    }
    /// <summary>
    /// 一旦オプションを表示する
    /// </summary>
    private void OnClickOpenSetting()
    {
        // リクエスト後フラグを戻す
        permissionRequested = false;
        //PermissionsCheckインスタンスのアプリ設定画面起動処理を呼び出す
        SingletonCustom<PermissionsCheck>.Instance.OpenAppSettings();
    }
    #endregion
}
