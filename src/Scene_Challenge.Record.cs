/*
 * Holds the scene's persisted flags and the ranking submission flow. The retry state and the heart
 * flag are static properties stored in PlayerPrefs and saved immediately, so they survive the
 * scene reload that a retry performs. ChallengeNewRecord opens the name entry dialog,
 * UserEnterCallBack stores the name and flag and sends the stopwatch time through CallSendRank,
 * and CallbackSendRank either offers to resend through RestartSendRank or moves to the ranking
 * scene. IsButtonActive is the shared guard that the button handlers check first.
 */
using UnityEngine;
using System;

public partial class Scene_Challenge : StateBaseClass
{

    #region enum
    #endregion

    #region Const
    /// <summary>
    /// Changing these PlayerPrefs keys makes values stored under the old keys unreadable.
    /// </summary>
    private static readonly string PREF_CHALLENGE_RETRY = "PREF_CHALLENGE_RETRY";
    private static readonly string PREF_HEART = "PREF_HEART";
	/// <summary>
	/// The Android permission that the screenshot button and OnApplicationPause check and request.
	/// </summary>
	private readonly string permission = "android.permission.WRITE_EXTERNAL_STORAGE";

    //ハートのON,OFFに使ってます！
    //#5810 日本語、英語の両方でハート処理利用
    bool IsHeart()
    {
        // Either the Japanese or the English On texture counts as hearted; any other texture name
        // reads as off.
        return mHeartButton.TextureName == "Button_Heart_On" || mHeartButton.TextureName == "Button_Heart_On_English";
    }
    #endregion


    #region Variable

    /// <summary>リトライの状態</summary>
    public static int gsChallengeRetry
    {
        // Reads 0 when nothing is stored; the value is compared against Challenge_Data.RETRY_TYPE
        // members cast to int.
        get { return PlayerPrefs.GetInt(PREF_CHALLENGE_RETRY, 0); }
        set
        {
            PlayerPrefs.SetInt(PREF_CHALLENGE_RETRY, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>ハートのON,OFF</summary>
    public static bool gsIsHeart
    {
        // Stored as 1 or 0; a missing key reads as false.
        get { return PlayerPrefs.GetInt(PREF_HEART, 0) == 1; }
        set
        {
            PlayerPrefs.SetInt(PREF_HEART, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    #endregion

    #region Method

    #endregion

    #region ClickMethod

    #endregion

    #region NiftyCallBack
    #region Callback

    /// <summary>ユーザー名を入力した時の処理</summary>
    void UserEnterCallBack(string _userName, int _nationalFlag)
    {
        if (DebugManager.Instance.IsShowLog())
        {
            Debug.Log("_userName = " + _userName);
            Debug.Log("_nationalFlag = " + _nationalFlag);
        }
        //登録を受け付けない名前が返された時、ダイアログを再度開く
        if (this.mRankingEntryManager.IsNonEffectiveName(_userName, UserEnterCallBack, RankingEntryManager.DIALOG_TYPE.USER_NAME))
        {
            // A name rejected by IsNonEffectiveName returns here without storing or sending
            // anything; this callback is passed in so a later valid name comes back through the
            // same path.
            return;
        }

        // Name and flag are stored so _RestartSendRank can resend without asking again. The time
        // sent is the elapsed seconds added to DateTime(0) and formatted mm:ss.ff, so 83.456 s
        // becomes "01:23.45"; hours are not part of the format, so 3725 s would be sent as
        // "02:05.00".
        StageEditDataManager.SetUserName(_userName);
        StageEditDataManager.SetNationalFlag(_nationalFlag);

        //タイムを取得したのでランキングに登録する
        SingletonCustom<NiftyNetwork>.Instance.CallSendRank(_userName, _nationalFlag
                                                , (new DateTime(0)).AddSeconds(this.m_StopWatch.Elapsed.TotalSeconds).ToString("mm:ss.ff")
                                                , GetSelectBallName(), false, CallbackSendRank);

    }

    /// <summary>全体の「成績の送信」データを受けての処理</summary>
    public void CallbackSendRank(NiftyNetwork.ReturnSendRank value)
    {
        //成功
        if (value.success)
        {
            if (DebugManager.Instance.IsShowLog())
            {
                Debug.Log("ランクを送信しました");
            }
        }
        else
        {
            if (DebugManager.Instance.IsShowLog())
            {
                Debug.Log("通信に失敗しました");
            }
            // On failure the dialog's yes button calls RestartSendRank on this object, and no has
            // no target; the early return keeps the scene from changing.
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT_RETRY)
                                                            , new GameObject[] { gameObject, null }, new string[] { "RestartSendRank", string.Empty }, new string[] { "yes", "no" });
            SingletonCustom<NiftyNetwork>.Instance.HideDialog();
            return;
        }

        // A stage switch reported by the server adds a finish dialog, but the code still falls
        // through to the ranking scene.
        if (value.switchStage)
        {
            //チャレンジ終了ダイアログ
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.FINISH_AGGREGATE)
                                                                            , null, string.Empty, -1, 0f, 650, !Define.IsEnglishLanguage() ? -1 : 450);
            SingletonCustom<NiftyNetwork>.Instance.HideDialog();
        }


        // Reached on every successful send.
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.RANKING
                                    , LoadingManager.FADE_TYPE.OUT, false);
    }

    #endregion
    /// <summary>「成績の送信」データを受けての処理</summary>
    private void ChallengeNewRecord()
    {
        mRankingEntryManager.OpenDialog(UserEnterCallBack, RankingEntryManager.DIALOG_TYPE.USER_NAME);
        Debug.Log("エントリーダイアログを表示する");
    }
    #endregion

    #region DeligateCallBack

    #endregion

    /// <summary>ボタンを押せるかどうか判定する</summary>
    bool IsButtonActive()
    {
        //通信中、画面が暗転中はボタンが押せない
        return (!SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()
            && !SingletonCustom<SceneManager>.Instance.GetFadeFlg()
            && !SingletonCustom<Scene_EditHelp>.Instance.IsShow()
            && !SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog());
    }

    /// <summary>
    /// Advances the saved challenge number by one and reloads the challenge scene; this method
    /// checks no upper bound.
    /// </summary>
    public void Debug_Next()
    {
        SetSelectChallengeNo(GetSelectChallengeNo() + 1);

        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE
                                                            , LoadingManager.FADE_TYPE.OUT, false);
    }
}
