/*
 * Runs the states of a play and the actions that follow it. StateTouchWaitInit and StateTouchWait
 * blink the Touch Start text until the player touches its area, then reset and start the stopwatch
 * and switch to StateCheckGameEnd. StateCheckGameEnd polls Challenge_StageManager for failure or
 * clear, StateGameEndWait updates the play counts, and StateGameFailed and StateGameClear show the
 * result, record the time and show the buttons. A retry reloads the scene with the static RetryFlg
 * set; in CHALLENGE mode it first costs a heart or points and waits for server confirmation
 * through CallRetryTime, with a refund on failure. The return, upload, share and end-game handlers
 * move to other scenes, often waiting in a coroutine until the current dialog has closed before
 * opening the next.
 */
using UnityEngine;
using System.Collections;
using System;

public partial class Scene_Challenge : StateBaseClass
{

    /// <summary>
    /// リトライの種類
    /// </summary>
    private enum RETRY_TYPE
    {
        /// <summary>ハートを消費してリトライ</summary>
        HEART,
        /// <summary>ポイントを消費してリトライ</summary>
        POINT
    }

    #region Variable

    /// <summary>リトライフラグ</summary>
    private static bool retryFlg;
    /// <summary>リトライする方法</summary>
    private RETRY_TYPE mRetryType;

    #endregion

    /// <summary>リトライフラグ</summary>
    public static bool RetryFlg
    {
        // Static, so it survives the scene reload in StageRetry; Init and StateCreateStage read it
        // to skip the background draw and the touch wait.
        get { return retryFlg; }
        set { retryFlg = value; }
    }

    #region Method

    /// <summary>
    /// ゲーム開始前のタッチ待ち
    /// </summary>
    private void StateTouchWaitInit()
    {
        mGameEndFlg = false;

        // The game pause level holds gameplay while the player waits to start; StateTouchWait
        // lifts it when play begins.
        StateBaseClass.SetPauseFlg(PAUSE_LEVEL.GAME);

        //みんなのステージで遊ぶ場合はタッチはスキップ
        if (SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SCENE_TYPE.CHALLENGE))
        {
            // In the challenge scene the stage is built here through StateCheckGameEndInit, and
            // the Touch Start text sits lower at y -300; elsewhere the edit stage is built
            // directly and the text is centered at y 0.
            StateCheckGameEndInit();
            this.mTouchStart.transform.SetLocalPositionY(-300f);
        }
        else
        {
            SingletonCustom<Challenge_EditStageManager>.Instance.CreateEditStage();
            this.m_Ball = SingletonCustom<Challenge_EditStageManager>.Instance.GetBall();
            this.mTouchStart.transform.SetLocalPositionY(0f);
        }
        //初期値の設定
        this.mTouchStartColor = mTouchStart.color;
        // The color read above is the base whose alpha StateTouchWait animates.
        this.mTouchStart.gameObject.SetActive(true);
        mPauseObject.SetChallengeStanbyFlg(true);
    }

    /// <summary>
    /// ゲーム開始待ち
    /// </summary>
    private void StateTouchWait()
    {
        StateBaseClass.SetPauseFlg(PAUSE_LEVEL.GAME);

        //点滅アニメーション
        this.mTouchStartAniTime += Time.unscaledDeltaTime;
        // Alpha is sin(time × speed) × 0.5 + 0.5, which stays between 0 and 1; with speed 3 at 0.5
        // s, sin(1.5) ≈ 0.997 gives alpha ≈ 1.0. Unscaled time keeps the blink running while the
        // game is paused.
        this.mTouchStartColor.a = Mathf.Sin(this.mTouchStartAniTime * this.START_ANI_SPEED) * 0.5f + 0.5f;
        this.mTouchStart.color = this.mTouchStartColor;

        //画面に触れるもしくは、動画広告→挑戦権付与でスタートする
        if ((SingletonCustom<TouchManager>.Instance.CheckHitObject(mTouchStartArea, 0) && SingletonCustom<TouchManager>.Instance.CheckTouchDown(0)) == true || SingletonCustom<Challenge_StageManager>.Instance.IsGameFailed() == true)
        {
            // Play also starts when the stage already reports failure, not only on a touch inside
            // mTouchStartArea.
            this.mTouchStart.gameObject.SetActive(false);
            // Reset before Start discards any time the stopwatch gathered earlier, so the clock
            // counts from the first touch.
            this.m_StopWatch.Reset();
            this.m_StopWatch.Start();
            mPauseObject.SetGameStartFlg(true);
            mPauseObject.SetChallengeStanbyFlg(false);
            mGiveUpButton.SetActive(true);

            if (StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.TEST))
            {
                this.mReturnButton.SetActive(true);
            }
            SetState(StateCheckGameEnd, true);

            // The pause level is lifted last, after the next state has been set.
            StateBaseClass.SetPauseFlg(PAUSE_LEVEL.NONE);
        }
    }

    /// <summary>
    /// ゲーム終了チェック初期化
    /// </summary>
    public void StateCheckGameEndInit()
    {
        mGameEndFlg = false;
        GameStartFlg = true;
        mPauseObject.SetGameStartFlg(true);

        // A retry reaches this method without a touch wait, so the stopwatch and give-up button
        // start here; TEST also starts the stopwatch here, and StateTouchWait later resets and
        // restarts it.
        if (RetryFlg)
        {
            this.m_StopWatch.Start();
            mGiveUpButton.SetActive(true);
        }

        if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.TEST)
        {
            this.m_StopWatch.Start();
        }

        switch (StageEditDataManager.GetEditModeType())
        {
            // The built-in stage is created with STAGE_LIST_DEBUG, which defaults to -1.
            case StageEditDataManager.EDHIT_MODE.NONE:
                {
                    //チャレンジ
                    SingletonCustom<Challenge_StageManager>.Instance.CreateStage(STAGE_LIST_DEBUG);
                }
                break;
            case StageEditDataManager.EDHIT_MODE.TEST:
            case StageEditDataManager.EDHIT_MODE.RANDOM:
            case StageEditDataManager.EDHIT_MODE.RECOMMENDED:
            case StageEditDataManager.EDHIT_MODE.EASY:
            case StageEditDataManager.EDHIT_MODE.HARD:
            case StageEditDataManager.EDHIT_MODE.NEW:
            case StageEditDataManager.EDHIT_MODE.MYLIST:
            case StageEditDataManager.EDHIT_MODE.SEARCH:
            case StageEditDataManager.EDHIT_MODE.CHALLENGE:
                {
                    //クリエイター
                    SingletonCustom<Challenge_EditStageManager>.Instance.CreateEditStage();
                    // m_Ball is replaced with the edit stage's ball, so Resume acts on the ball
                    // that is actually in play.
                    this.m_Ball = SingletonCustom<Challenge_EditStageManager>.Instance.GetBall();
                }
                break;
        }
    }

    /// <summary>
    /// ゲーム終了チェック
    /// </summary>
    public void StateCheckGameEnd()
    {
        // Updates the time text every frame while play runs.
        this.m_TimeCountMesh.text = (new DateTime(0)).Add(this.m_StopWatch.Elapsed).ToString("mm:ss.ff");

        //ゲーム終了チェック
        if (SingletonCustom<Challenge_StageManager>.Instance.IsGameFailed() || SingletonCustom<Challenge_StageManager>.Instance.IsGameClear())
        {
            //ゲーム終わり停止
            this.m_StopWatch.Stop();

            SetState(StateGameEndWait, true);
        }
    }

    //ゲームエンド時の処理
    public void StateGameEndWait()
    {
        this.m_TimeCountMesh.text = (new DateTime(0)).Add(this.m_StopWatch.Elapsed).ToString("mm:ss.ff");

        //ゲームクリアへ
        if (SingletonCustom<Challenge_StageManager>.Instance.IsGameClear())
        {
            //カットシーンに移行
            if (this.mStateTime >= 0.5f)
            {
                // A clear is processed only after 0.5 s in this state; a failure is processed at
                // once.
                mPauseObject.gameObject.SetActive(false);
                this.mGameEndFlg = true;

                //チャレンジカウント加算
                if (StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.NONE)
                {
                    //クリエイター
                    if (StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.TEST
                     && StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.CHALLENGE)
                    {
                        // A first play or a retry after a clear adds to the stage play count; only
                        // a first play also adds to the global count.
                        if (gsChallengeRetry < (int)Challenge_Data.RETRY_TYPE.GAME_OVER)
                        {
                            StageEditDataManager.AddPlayCount(1);
                            Debug.Log("カウント加算");
                        }

                        // MYLIST plays never add to the global count.
                        if (gsChallengeRetry == (int)Challenge_Data.RETRY_TYPE.INIT
                        && StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.MYLIST)
                        {
                            Challenge_Data.AddPlayCount(1);
                            Debug.Log("カウント加算");
                        }
                    }
                }
                else
                {
                    //チャレンジ
                    Challenge_Data.AddPlayCount(1);
                }

                this.m_StopWatch.Stop();
                SetState(StateGameClear, true);
            }
        }
        else if (SingletonCustom<Challenge_StageManager>.Instance.IsGameFailed())//ゲームオーバーへ
        {
            mPauseObject.gameObject.SetActive(false);
            this.mGameEndFlg = true;
            this.m_StopWatch.Stop();
            SetState(StateGameFailed, true);
        }
        else
        {
            // With neither a clear nor a failure, control goes back to checking.
            this.mGameEndFlg = false;
            SetState(StateCheckGameEnd, true);
        }
    }

    /// <summary>
    /// ゲームオーバー時の処理
    /// </summary>
    public void StateGameFailed()
    {
        Debug.Log("StateGameFailed");
        mRetryButton.SetActive(true);

        if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE)
        {
            this.mGiveUpButton.SetActive(false);
        }
        // ChallengeFailed receives false in NONE mode and true in every edit mode.
        mResultObject.gameObject.SetActive(true);
        //みんなのステージで遊ぶ場合はクリア率を変更するフラグを立てない
        mResultObject.ChallengeFailed(!(StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE));

        // No state is left running; anything after this comes from button presses.
        SetState(null, true);
    }

    /// <summary>
    /// コインAチャレンジクリア時の処理
    /// </summary>
    public void StateGameClear()
    {
        Debug.Log("StateGameClear");
        //挑戦権システム
        if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE)
        {

            this.mGiveUpButton.SetActive(false);
        }

        mResultObject.gameObject.SetActive(true);

        //新記録
        bool _newRecord = false;

        // Clear times are compared only in NONE and CHALLENGE; the other modes use the branch
        // below.
        if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE
        || StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.CHALLENGE)
        {
            float _bestTime = 0, _clearTime;
            // Truncated to hundredths to match the mm:ss.ff text: 12.349 s gives floor(1234.9) /
            // 100 = 12.34.
            _clearTime = Mathf.Floor((float)this.m_StopWatch.Elapsed.TotalSeconds * 100) / 100;

            // NONE compares with the saved local best using strict less-than, so an equal time is
            // no record; CHALLENGE asks isBestScore with the displayed time text.
            if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE)
            {
                //チャレンジ
                _bestTime = GameSaveData.GetChallengeBestTime(GetSelectChallengeNo());
                //比較し値が上回ったら代入、新記録フラグをたてる
                _newRecord = (_clearTime < _bestTime);
            }
            else
            {
                //クリエイター
                _newRecord = SingletonCustom<NiftyNetwork>.Instance.isBestScore(m_TimeCountMesh.text);
            }


            //デバッグ
            if (DebugManager.Instance.IsShowLog())
            {
                Debug.Log("newRecord = " + _newRecord);
                Debug.Log("ClearTime = " + _clearTime
                    + " : ClearTime = " + (new DateTime(0)).AddSeconds(this.m_StopWatch.Elapsed.TotalSeconds).ToString("mm:ss.ff")
                    + " : ClearTime = " + (new DateTime(0)).Add(this.m_StopWatch.Elapsed).ToString("mm:ss.ff"));
            }
            //クリアタイム登録
            if (_newRecord)
            {
                // NONE saves the new best locally. In CHALLENGE, a registered player sees a dialog
                // whose button calls ChallengeNewRecord, and others get the name entry directly;
                // both paths end in UserEnterCallBack, which sends the time.
                if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE)
                {
                    //チャレンジ
                    GameSaveData.SetChallengeBestTime(GetSelectChallengeNo(), _clearTime);
                }
                else if (SingletonCustom<NiftyNetwork>.Instance.GetRegisteredFlg())
                {
                    SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog("Best Time!!"
                                                                    + System.Environment.NewLine + m_TimeCountMesh.text
                                                                    , gameObject, "ChallengeNewRecord");
                    Debug.Log("Best Timeダイアログ");
                }
                else
                {
                    mRankingEntryManager.OpenDialog(UserEnterCallBack, RankingEntryManager.DIALOG_TYPE.USER_NAME);
                    Debug.Log("エントリーダイアログを表示する");
                }
                
            }
        }
        else if (!StageEditDataManager.CheckEditModeType(StageEditDataManager.EDHIT_MODE.TEST)
                //クリエイター
                && SingletonCustom<NiftyNetwork>.Instance.isBestTimeNowData(m_TimeCountMesh.text))
        {
            // For the uploaded-stage modes other than TEST, a displayed time that beats the
            // stage's current best is shown, stored through UpdateNowBestTime and written as the
            // stage's world record.
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog("Best Time!!"
                                                            + System.Environment.NewLine + m_TimeCountMesh.text
                                                            , null);

            SingletonCustom<NiftyNetwork>.Instance.UpdateNowBestTime(m_TimeCountMesh.text);
            StageEditDataManager.SetEditWorldRecord(m_TimeCountMesh.text);
            _newRecord = true;
        }

        // The result panel receives the record flag and the displayed time text.
        mResultObject.ChallengeClear(_newRecord, m_TimeCountMesh.text);

        // TEST offers upload instead of retry.
        if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.TEST)
        {
            mUploadButton.SetActive(true);
        }
        else
        {
            mRetryButton.SetActive(true);
        }
        SetState(null, true);
    }

    /// <summary>
    /// Retry entry point from the result screen.
    /// </summary>
    public void ClickRetryButton()
    {
        if (!IsButtonActive()) return;

        // Ignored while the game pause level is set, as it is during the touch wait and while
        // sharing.
        if (StateBaseClass.CheckPauseFlg(PAUSE_LEVEL.GAME))
        {
            return;
        }

        // RetryFlg is set before any cost check; in CHALLENGE mode the reload itself waits for the
        // server or for a dialog answer.
        RetryFlg = true;
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.CHALLENGE)
        {
            // One heart pays for the retry, and mRetryType records it so CallbackRetryTime can
            // refund it. mConnectStartTime lets _StageRetry wait at least MIN_CONNECTING_TIME
            // after the request.
            if (StageEditDataManager.GetHeartNum() >= 1)
            {
                mHeartListManager.ReduceHeart(1);
                mRetryType = RETRY_TYPE.HEART;
                AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);

                SingletonCustom<NiftyNetwork>.Instance.CallRetryTime(false, CallbackRetryTime);
                mConnectStartTime = Time.realtimeSinceStartup;
                return;
            }
            else if (StageEditDataManager.IsHsVideoAdConfi() && AdManager.Instance.IsCanPlayVideoAd())
            {
                //ハートが不足していて、動画広告をみる回数が２回未満

                SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.HEART_SHORTAGE_VIDEO_AD)
                                                                                    , new GameObject[] { gameObject, gameObject }, new string[] { "VideoAdAddHeartYes", "VideoAdAddHeartNo" }, new string[] { "yes", "no" }, -1, 0f, 650, 450);
            }
            else
            {
                // With no hearts and no video offer, the point dialog's yes button calls
                // RetryPointReduse.
                SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.HEART_SHORTAGE_POINT)
                                                                        , new GameObject[] { gameObject, null }, new string[] { "RetryPointReduse", string.Empty }, new string[] { "yes", "no" }, -1, 0f, 650, 450);
            }
        }
        else
        {
            // Modes other than CHALLENGE reload immediately at no cost.
            StageRetry();
        }
    }

    /// <summary>
    /// The failure flag is set before the fade check, so even during a fade the game ends on the
    /// next StateCheckGameEnd, only without the sound, resume and pause release.
    /// </summary>
    public void ClickGiveUpButton()
    {
        if (!SingletonCustom<Challenge_StageManager>.Instance.IsGameFailed())
        {
            SingletonCustom<Challenge_StageManager>.Instance.SetGameFailed(true);

            if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) return;
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
            Resume();
            StateBaseClass.SetPauseFlg(PAUSE_LEVEL.NONE);

            AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
        }
    }


    /// <summary>
    /// Server answer to a paid retry; on failure the heart or RETRY_NEED_POINT points are given
    /// back and the point displays refreshed, and RetryFlg stays true.
    /// </summary>
    public void CallbackRetryTime(NiftyNetwork.ReturnTime value)
    {
        //成功
        if (value.success)
        {
            Debug.Log("ランクを送信しました");
        }
        else
        {
            AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);

            switch (mRetryType)
            {
                case RETRY_TYPE.HEART:
                    mHeartListManager.AddHeart(1, false);
                    break;
                case RETRY_TYPE.POINT:
                    GameSaveData.AddGamePoint(StageEditDataManager.RETRY_NEED_POINT);
                    
					for (int i = 0; i < this.mPointDisplay.Length; i++)
					{
						this.mPointDisplay[i].SetNumber(GameSaveData.GetGamePoint().ToString());
					}
					break;
            }

            SingletonCustom<NiftyNetwork>.Instance.HideDialog();
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT));
            Debug.Log("通信に失敗しました");
            return;
        }

        // When the server reports a stage switch, no retry happens and the dialog leads to
        // ReturnSelectMenu.
        if (value.switchStage)
        {
            //チャレンジ終了ダイアログ
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.FINISH_CHALLENGE_STAGE)
                                                                                , gameObject, "ReturnSelectMenu", -1, 0f, !Define.IsEnglishLanguage() ? 700 : 625, !Define.IsEnglishLanguage() ? 500 : -1);
            SingletonCustom<NiftyNetwork>.Instance.HideDialog();
        }
        else
        {
            // Otherwise the retry runs after the minimum connecting time.
            StartCoroutine(_StageRetry());
        }
    }

    /// <summary>
    /// ランキングの送信をやり直す
    /// </summary>
    private void RestartSendRank()
    {
        StartCoroutine(_RestartSendRank());
    }
    /// <summary>
    /// エントリーに失敗した場合に戻る用
    /// </summary>
    /// <returns></returns>
    IEnumerator _RestartSendRank()
    {
        // Waits for the retry dialog to close, then resends using the stored name and flag.
        while (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog())
        {
            yield return null;
        }
        UserEnterCallBack(StageEditDataManager.GetUserName(), StageEditDataManager.GetNationalFlag());
    }

    /// <summary>
    /// ステージのリトライのコルーチン
    /// </summary>
    /// <returns></returns>
    private IEnumerator _StageRetry()
    {
        // Yields at least one frame, then keeps yielding until MIN_CONNECTING_TIME (2 s) has
        // passed since the request; a reply at 0.6 s waits about 1.4 s more, and a reply after 3 s
        // continues after one frame.
        do
        {
            yield return null;
        }
        while (Time.realtimeSinceStartup - mConnectStartTime <= MIN_CONNECTING_TIME);

        //リトライ
        StageRetry();
    }

    /// <summary>
    /// ステージのリトライ
    /// </summary>
    private void StageRetry(float _loadingDelay = 0)
    {
        // The current scene objects are destroyed and the challenge scene is loaded again with a
        // fade in; _loadingDelay defaults to 0.
        SingletonCustom<SceneManager>.Instance.DestroyScene(SceneManager.SCENE_TYPE.MAX);
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE
                                                , LoadingManager.FADE_TYPE.IN, false, _loadingDelay);


        // A cleared result sets CLEAR. A failure sets GAME_OVER unless the state is already CLEAR,
        // so once a stage is cleared the state stays CLEAR through later failed retries.
        // StateGameEndWait adds to the stage play count only for states below GAME_OVER.
        if (mResultObject.IsClear())
        {
            //クリアしてリトライ
            gsChallengeRetry = (int)Challenge_Data.RETRY_TYPE.CLEAR;
        }
        else
        {
            if (gsChallengeRetry != (int)Challenge_Data.RETRY_TYPE.CLEAR)
            {
                //ゲームオーバーでリトライ
                gsChallengeRetry = (int)Challenge_Data.RETRY_TYPE.GAME_OVER;
            }
        }
    }

    /// <summary>
    /// クリエイターハート動画広告追加でをハートを追加する
    /// </summary>
    private void VideoAdAddHeartYes()
    {
        // Plays the video ad, and VideoAdAddHeartCallBack runs when it ends.
        AdManager.Instance.PlayVideoAd(VideoAdAddHeartCallBack, true);
    }

    /// <summary>
    /// クリエイターハート動画広告の終了時に呼び出す
    /// </summary>
    void VideoAdAddHeartCallBack()
    {
        Debug.Log("動画視聴でハート回復コールバック");

        // Watching the ad deducts 100 points and sets the saved heart count to the maximum; the
        // dialog's button then calls FullRecoveryHeart, which passes CHALLENGE_HEART_MAX to
        // mHeartListManager.AddHeart.
        GameSaveData.ReduceGamePoint(100);
        StageEditDataManager.SetHeartNum(StageEditDataManager.CHALLENGE_HEART_MAX);

        SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.FULL_RECOVERY_HEART)
                                                                , gameObject, "FullRecoveryHeart", -1, 0f, !Define.IsEnglishLanguage() ? 625 : 600, -1, true);
    }

    private void FullRecoveryHeart()
    {
        mHeartListManager.AddHeart(StageEditDataManager.CHALLENGE_HEART_MAX, true);
    }

    /// <summary>
    /// クリエイターハート動画広告をキャンセルした時l
    /// </summary>
    private void VideoAdAddHeartNo()
    {
        // Declining the ad opens the point-retry dialog once the current dialog has closed.
        StartCoroutine(_VideoAdAddHeartNo());
    }

    IEnumerator _VideoAdAddHeartNo()
    {
        //ダイアログが消えるまで待つ
        while (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog())
        {
            yield return null;
        }

        // The same point dialog that ClickRetryButton shows when no video is offered; after it
        // opens, the count of declined ads is incremented.
        SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.HEART_SHORTAGE_POINT)
                                                                        , new GameObject[] { gameObject, null }, new string[] { "RetryPointReduse", string.Empty }, new string[] { "yes", "no" }, -1, 0f, 650, 450);

        //広告を見ない設定回数をカウント
        StageEditDataManager.AddHsVideoAdConfiCnt();
    }

    private void RetryPointReduse()
    {
        StartCoroutine(_RetryPointReduse());
    }

    IEnumerator _RetryPointReduse()
    {
        //ダイアログが消えるまで待つ
        while (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog())
        {
            yield return null;
        }

        // With at least RETRY_NEED_POINT points, the points are deducted and displayed and the
        // retry request is sent; otherwise only a shortage dialog appears.
        if (GameSaveData.GetGamePoint() >= StageEditDataManager.RETRY_NEED_POINT)
        {
            Debug.Log("ポイントを消費してリトライ");

            GameSaveData.ReduceGamePoint(StageEditDataManager.RETRY_NEED_POINT);
            for (int i = 0; i < this.mPointDisplay.Length; i++)
            {
                this.mPointDisplay[i].SetNumber(GameSaveData.GetGamePoint().ToString());
            }

            mRetryType = RETRY_TYPE.POINT;
            AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);

            SingletonCustom<NiftyNetwork>.Instance.CallRetryTime(false, CallbackRetryTime);
            mConnectStartTime = Time.realtimeSinceStartup;
            // The coroutine ends here, and the retry continues in CallbackRetryTime.
            yield break;

        }
        else
        {
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.POINT_SHORTAGE)
                                    , null, string.Empty, -1, 0f, !Define.IsEnglishLanguage() ? 600 : 625);
        }
    }

    /// <summary>戻るボタン</summary>
    public void ClickReturnButton()
    {
        // Returning clears RetryFlg so the next entry to the scene counts as a first play. NONE
        // goes to challenge select, CHALLENGE to edit mode and TEST to the stage editor; any other
        // mode sends its result through EndGame first.
        if (!IsButtonActive()) return;

        RetryFlg = false;

        if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.NONE)
        {
            //チャレンジ
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE_SELECT
                                                            , LoadingManager.FADE_TYPE.OUT, false);
        }
        else if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.CHALLENGE)
        {
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_MODE
                                , LoadingManager.FADE_TYPE.OUT, false);
        }
        else if (StageEditDataManager.GetEditModeType() == StageEditDataManager.EDHIT_MODE.TEST)
        {
            //編集画面に移動
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.STAGE_EDIT
                                                , LoadingManager.FADE_TYPE.OUT, false);
        }
        else
        {
            //その他はチャレンジ終了確定画面
            EndGame();
        }
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>アップロードボタンが押されたときの処理</summary>
    public void ClickUploadButton()
    {
        if (!IsButtonActive()) return;

        // Yes calls OpenUploadDialog and no calls CancelUpload, which does nothing.
        SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.WANT_TO_UPLOAD)
                                            , new GameObject[] { gameObject, gameObject }, new string[] { "OpenUploadDialog", "CancelUpload" }, new string[] { "yes", "no" }, -1, 0f, 650);
        SingletonCustom<Tk2dDialogManager>.Instance.ShowBackFade();
        Debug.Log("アップロードしますか？");
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>アップロードダイアログを開く</summary>
    public void OpenUploadDialog()
    {
        // The name edit dialog opens with the current stage name, and the confirmed name goes to
        // StageUpload.
        SingletonCustom<UploadDialogManager>.Instance.OpenDialog(StageEditDataManager.GetEditStageName()
                                                                        , StageUpload, UploadDialogManager.DIALOG_TYPE.NAME_EDIT);
    }

    /// <summary>ステージをアップロードする</summary>
    public void StageUpload(string _name)
    {
        // The edited data and name are written into the local myStageData entry at GetEditStageNo
        // before SendMyStageData sends that index, so the server receives the edited version.
        Debug.Log("アップロードする");

        //ステージ情報の更新
        SingletonCustom<NiftyNetwork>.Instance.myStageData.stageList[StageEditDataManager.GetEditStageNo()].stageData
            = StageEditDataManager.GetEditStageData();

        SingletonCustom<NiftyNetwork>.Instance.myStageData.stageList[StageEditDataManager.GetEditStageNo()].stageName = _name;
        StageEditDataManager.SetEditStageNameBackUp(StageEditDataManager.GetEditStageNo(), _name);
        StageEditDataManager.SetEditStageName(_name);

        mStageName.text = _name;
        SendMyStageData(StageEditDataManager.GetEditStageNo());

        //編集ステージのデータをバックアップ
        StageEditDataManager.SetEditStageDataBackUp(StageEditDataManager.GetEditStageNo(), StageEditDataManager.GetEditStageData());
        // The stage-edit flag is cleared after the backup is taken.
        StageEdit_Stage.SetStageEditFlg(false);
    }

    /// <summary>アップロードをキャンセルする</summary>
    public void CancelUpload()
    {
    }

    /// <summary>作ったステージ情報をデータベースへ送信</summary>
    private void SendMyStageData(int index)
    {
        Debug.Log("作ったステージを登録しています...");
        SingletonCustom<NiftyNetwork>.Instance.CallSendMyStageData(index, true, CallbackSendStageData);
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
    }

    /// <summary>「作ったステージ情報」データを受けての処理</summary>
    public void CallbackSendStageData(NiftyNetwork.MyStageData value)
    {
        if (StageEditDataManager.GetEditModeType() != StageEditDataManager.EDHIT_MODE.TEST)
        {
            AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
        }

        //成功
        if (value.success)
        {
            Debug.Log("ステージを登録しました");
        }
        else
        {
            Debug.Log("通信に失敗しました");
            // On failure the dialog is shifted to -250 when ads are available, and the return
            // skips the completion dialog.
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT)
                                                            , null, string.Empty, -1, AdManager.IsAvailablAdFlg ? -250f : 0f);
            SingletonCustom<Tk2dDialogManager>.Instance.ShowBackFade();
            return;
        }

        // The uploaded id comes from the returned list at the same stage index, and the stage is
        // marked as uploaded.
        StartCoroutine(_ShowUploadDialog(value.stageList[StageEditDataManager.GetEditStageNo()].stageId));
        StageEditDataManager.SetSameUploadStage(StageEditDataManager.GetEditStageNo(), true);
    }

    IEnumerator _ShowUploadDialog(string _stageId)
    {
        while (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog())
        {
            yield return null;
        }

        // The completion dialog opens only after any open dialog has closed, and the button
        // pressed is passed to UploadComplete.
        SingletonCustom<UploadDialogManager>.Instance.OpenDialog(_stageId, UploadComplete, UploadDialogManager.DIALOG_TYPE.COMPLETE);
    }

    public void UploadComplete(string _button)
    {
        // "yes" shares the stage and "no" returns to the stage editor; any other string does
        // nothing.
        switch (_button)
        {
            case "yes":

                ShareEditStage();
                break;
            case "no":

                SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.STAGE_EDIT
                                            , LoadingManager.FADE_TYPE.OUT, false);
                break;
        }
    }

    /// <summary>
    /// ステージ共有
    /// </summary>
    private void ShareEditStage()
    {
        Debug.Log("ShareEditStage");
        // The game pause level is held for the whole share coroutine and lifted at its end whether
        // or not sharing happened.
        StateBaseClass.SetPauseFlg(PAUSE_LEVEL.GAME);

        StartCoroutine(_ShareEditStage());
    }

    IEnumerator _ShareEditStage()
    {
        Debug.Log("_ShareEditStage");
        //パーミッション許可ダイヤログ表示
        SingletonCustom<PermissionsCheck>.Instance.ShowPermissionDialog();

        //確認中で抜ける
        while (SingletonCustom<PermissionsCheck>.Instance.IsCheckWait())
        {
            Debug.Log("確認中は処理を止める");
            yield return null;
        }

        Debug.Log("確認完了 : " + SingletonCustom<PermissionsCheck>.Instance.IsPermit());

        // Only a DONE permission result captures and shares; any other result goes straight to
        // releasing the pause.
        if (SingletonCustom<PermissionsCheck>.Instance.IsPermit() == PermissionsCheck.PERMIT_RESULT.DONE)
        {
            Debug.Log("許可されていない場合、処理をしない");

            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_CAMERA);

            mResultObject.gameObject.SetActive(false);
            m_PointView.SetActive(false);
            mChallengePointView.SetActive(false);

            // The share stage is built before the end-of-frame wait so it is what gets captured,
            // and ShowShareEditStage(false) hides it afterwards.
            SingletonCustom<Challenge_EditStageManager>.Instance.CreateShareStage();

            yield return new WaitForEndOfFrame();

            if (Define.IsEnglishLanguage())
            {
                ScreenShotManager.Instance.SetShareText("Check it out! I uploaded a new stage!"
                                                    + System.Environment.NewLine + "Stage Name:" + SingletonCustom<UploadDialogManager>.Instance.GetStageName()
                                                    + System.Environment.NewLine + "ID[" + SingletonCustom<UploadDialogManager>.Instance.GetStageID() + "]" + System.Environment.NewLine
                                                    , TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.STORE_URL));
            }
            else
            {

                ScreenShotManager.Instance.SetShareText("挑戦！ 新ステージをアップロード！"
                                                        + System.Environment.NewLine + "ステージ名:" + SingletonCustom<UploadDialogManager>.Instance.GetStageName()
                                                        + System.Environment.NewLine + "ステージID[" + SingletonCustom<UploadDialogManager>.Instance.GetStageID() + "]" + System.Environment.NewLine
                                                        , TextData.GetOtherText(TextData.OTHER_TEXT_TYPE.STORE_URL));
            }

            // Same capture sequence as the screenshot button: start, poll until complete, restore
            // the result view, then wait for the share dialog to close.
            ScreenShotManager.Instance.ShowScreenShot();
            while (!ScreenShotManager.Instance.IsCompleteScreeShot())
            {
                yield return null;
            }

            mResultObject.gameObject.SetActive(true);
            SingletonCustom<Challenge_EditStageManager>.Instance.ShowShareEditStage(false);

            while (ScreenShotManager.Instance.IsShowDialog())
            {
                yield return null;
            }
        }
        // Reached on both the DONE and non-DONE paths.
        StateBaseClass.SetPauseFlg(PAUSE_LEVEL.NONE);
        Debug.Log("ポーズ解除");
    }

    //通信して終了する
    public void EndGame()
    {
        Debug.Log("結果を送信...");

        RetryFlg = false;
        

        // The clear flag is sent only when the result shows a clear and the game has ended; the
        // heart state is read from the button texture.
        SingletonCustom<NiftyNetwork>.Instance.CallEndGame(StageEditDataManager.GetEditStagePlayNum(), mResultObject.IsClear() && mGameEndFlg, IsHeart(), false, CallbackEndGame);
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);  //#5994 : バナー位置調整
    }

    /// <summary>
    /// Success moves to edit mode. Failure offers a retry dialog whose buttons call RestartConnect
    /// or CancelConnect.
    /// </summary>
    public void CallbackEndGame(NiftyNetwork.StageData value)
    {
        RetryFlg = false;

        //成功
        if (value.success)
        {
            Debug.Log("結果を送信しました");
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT, false);
        }
        else
        {
            Debug.Log("通信に失敗しました");
            AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);  //#5994 : バナー位置調整
            SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT_RETRY)
                                                            , new GameObject[] { gameObject, gameObject }, new string[] { "RestartConnect", "CancelConnect" }, new string[] { "yes", "no" });
            return;
        }
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT, false);
    }

    /// <summary>
    /// 結果を送信し直す
    /// </summary>
    private void RestartConnect()
    {
        StartCoroutine(_RestartConnect());
    }
    /// <summary>
    /// Waits for the failure dialog to close, then sends the result again through EndGame.
    /// </summary>
    IEnumerator _RestartConnect()
    {
        while (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog())
        {
            yield return null;
        }
        EndGame();
    }

    /// <summary>
    /// 通信をやめるか
    /// </summary>
    private void CancelConnect()
    {
        StartCoroutine(_CancelConnect());
    }
    /// <summary>
    /// Cancelling asks whether to return to the select screen, and its button calls
    /// ReturnSelectMenu.
    /// </summary>
    IEnumerator _CancelConnect()
    {
        RetryFlg = false;

        while (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog())
        {
            yield return null;
        }

        SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.RETURN_SELECT), gameObject, "ReturnSelectMenu");
    }

    /// <summary>
    /// セレクト画面に戻る
    /// </summary>
    private void ReturnSelectMenu()
    {
        StartCoroutine(_ReturnSelectMenu());
    }
    IEnumerator _ReturnSelectMenu()
    {
        RetryFlg = false;

        while (SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog())
        {
            yield return null;
        }

        // Reached only after every dialog has closed, so the scene change does not begin under an
        // open dialog.
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.EDIT_MODE, LoadingManager.FADE_TYPE.OUT, false);
    }

    #endregion


}
