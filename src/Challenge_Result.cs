/*
 * Shows the clear or failed result and remembers it. NextStage then reports the finished stage
 * through CallEndGame, whose callback chains into CallFindStage for a favorite stage. Both paths
 * end in CallbackNextStage, which either opens a connection dialog or stores the new stage and
 * reloads the challenge scene.
 */
using UnityEngine;

/// <summary>
/// リザルト画面 (クリア・失敗の表示)
/// </summary>
public class Challenge_Result : MonoBehaviour
{
	/// <summary>結果の文字</summary>
	[SerializeField, Header("結果")]
	private TextMesh mResultText;

	/// <summary>クリアタイム</summary>
	[SerializeField, Header("クリアタイム")]
	private TextMesh mTimeText;

	/// <summary>新記録表示</summary>
	[SerializeField, Header("新記録")]
	private GameObject mNewRecord;

	/// <summary>ハート表示</summary>
	[SerializeField, Header("ハート")]
	private GameObject mHeart;

	/// <summary>クリアしたか</summary>
	private bool mClearFlg;
	/// <summary>ハートのON,OFF</summary>
	private bool mHeartFlg;

	/// <summary>
	/// クリア表示
	/// </summary>
	public void ChallengeClear(bool _newRecord, string _time)
	{
		// mClearFlg is what NextStage reports, so ChallengeClear or ChallengeFailed must have been
		// called first.
		mClearFlg = true;
		mResultText.text = "CLEAR!!";
		mTimeText.text = _time;
		mNewRecord.SetActive(_newRecord);
		mHeart.SetActive(mHeartFlg);
	}

	/// <summary>
	/// 失敗表示 (_creatorFlg : クリエイターのステージ)
	/// </summary>
	public void ChallengeFailed(bool _creatorFlg)
	{
		mClearFlg = false;
		mResultText.text = "FAILED";
		mTimeText.text = "−−:−−.−−";
		mNewRecord.SetActive(false);
		// On failure, the heart shows only for a creator's stage with the heart flag on.
		mHeart.SetActive(_creatorFlg && mHeartFlg);
	}

	public bool IsClear()
	{
		return mClearFlg;
	}

	public void SetHeartFlg(bool _flg)
	{
		mHeartFlg = _flg;
		mHeart.SetActive(_flg);
	}

	/// <summary>
	/// マイリストの次のステージへ
	/// </summary>
	public void NextStage()
	{
		//もどる時と同じく、遊んだステージの結果(プレイ数・クリア・ハート)を送ってから次へ
		SingletonCustom<NiftyNetwork>.Instance.CallEndGame(StageEditDataManager.GetEditStagePlayNum(), mClearFlg, mHeartFlg, false, CallbackEndGame);
	}

	/// <summary>結果の送信を受けての処理 (失敗はこのステージのまま通信エラー)</summary>
	void CallbackEndGame(NiftyNetwork.StageData value)
	{
		if (!value.success)
		{
			// The failed data is passed on, so CallbackNextStage shows the connection error.
			CallbackNextStage(value);
			return;
		}
		SingletonCustom<NiftyNetwork>.Instance.CallFindStage(NiftyNetwork.FIND_MODE.FAVORITE, false, CallbackNextStage);
	}

	/// <summary>次のステージを受けての処理</summary>
	void CallbackNextStage(NiftyNetwork.StageData value)
	{
		if (!value.success)
		{
			SingletonCustom<Tk2dDialogManager>.Instance.OpenDialog(TextData.GetDialogText(TextData.DIALOG_TEXT_TYPE.CONNECTION_TIME_OUT));
			return;
		}

		//取得されたデータを保存しておく
		StageEditDataManager.SetEditStageData(value.stageData, value.stageName, value.stageId,
			NiftyNetwork.CheckClearRate(value.playNum, value.clearNum).ToString("F2"), value.bestTime);
		// The clear rate is stored as text with two decimals (0.5 becomes "0.50"), then the play
		// count starts again for the new stage.
		StageEditDataManager.ResetEditStagePlayNum();

		//新しいステージなのでリトライ状態を戻す
		Scene_Challenge.gsChallengeRetry = (int)Challenge_Data.RETRY_TYPE.INIT;
		Scene_Challenge.RetryFlg = false;

		// Reloads the challenge scene itself to play the stage that was just stored.
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SCENE_TYPE.CHALLENGE, LoadingManager.FADE_TYPE.OUT, false);
	}
}
