/*
 * Drives the editor's object palette. Start places a preview of each stage prefab on its button,
 * selects button 0 and registers itself with the stage. Each frame, a touch on a button selects
 * it, and dragging off the selected button asks the stage to slide an object out. Rotation numbers
 * per button are kept for the stage.
 */
using UnityEngine;

public class StageEdit_ObjManager : MonoBehaviour
{
	[SerializeField, Header("ステージ")]
	private StageEdit_Stage mStage;

	// 選択するボタン
	[SerializeField, Header("オブジェクトボタン")]
	private StageEdit_ObjButton[] mObjButton;

	// 選択フレーム
	[SerializeField, Header("選択フレーム")]
	private GameObject mSelectFrame;

	// 表示しているボタンNo
	private int mSelectNo;

	/// <summary>
	/// True only from a touch-down on a button until release or the first drag that leaves the
	/// button.
	/// </summary>
	private bool mTouchFlg;

	//ドラッグ先を取るオブジェクトが先にTouchDownされると、弾かれた時に引っ張ってこれなくなるから持っておいて弾く時に渡す
	private StageEdit_Obj mObjTemp;

	//回転・拡縮
	private int[] mRotNo;
	private int[] mScaleNo;

	// Use this for initialization
	void Start()
	{
		// The initial selection passes true, so no button sound plays at startup.
		ButtonSelect(0, true);

		for(int i = 0; i < mObjButton.Length; i++) {
			// オブジェクトを生成
			mObjTemp = Instantiate(
				mStage.GetStageObjPref()[i],
				mObjButton[i].transform.position + new Vector3(0.0f, 0.0f, 10.0f),
				Quaternion.identity
				);

			// ボタンのテクスチャ番号にセットする
			if(Define.IsEnglishLanguage())
				mObjTemp.ColorUpdate(3, true);
			else
				mObjTemp.ColorUpdate(0, true);

			// The preview hides its overlap frame and returns to its normal size so it fits the
			// button.
			mObjTemp.ShowOverlapFrame(false);  // オーバーラップフレームを消す
			mObjTemp.NormalizeSize();          // ボタンのサイズにあわせるために大きさを元に戻す

			// Parenting makes the preview move with its button.
			mObjTemp.transform.parent = mObjButton[i].transform;
		}

		// 回転数を記録する配列を作成
		mRotNo = new int[mObjButton.Length];

		// 配置時拡縮
		mScaleNo = new int[mObjButton.Length];

		// オブジェクトマネージャーをセットする
		mStage.SetObjManager(this);
	}

	// Update is called once per frame
	void Update()
	{
		// The selection frame is hidden while the stage is in delete mode.
		mSelectFrame.SetActive(!mStage.IsDeleteMode());

		// Every button is tested, so if several are hit, the last one becomes the selection.
		if( SingletonCustom<TouchManager>.Instance.CheckTouchDown( 0 ) ) {
			for(int i = 0; i < mObjButton.Length; i++) {
				if( SingletonCustom<TouchManager>.Instance.CheckHitObject( mObjButton[i].gameObject, 0 ) ) {
					ButtonSelect(i);
					mTouchFlg = true;
				}
			}
		}

		// スワイプ
		if( mTouchFlg && SingletonCustom<TouchManager>.Instance.CheckTouchMove( 0 ) ) {
			// ObjSlide fires once per touch, since the flag is lowered right after.
			if(!SingletonCustom<TouchManager>.Instance.CheckHitObject(mObjButton[mSelectNo].gameObject, 0)) {
				mStage.ObjSlide();
				mTouchFlg = false;
			}
		}

		if(SingletonCustom<TouchManager>.Instance.CheckTouchUp(0))
			mTouchFlg = false;
	}

	private void ButtonSelect(int _no, bool _init = false)
	{
		mSelectFrame.SetActive(true);

		// The frame takes the button's x and y but keeps its own z, so its draw depth does not
		// change.
		CalcManager.mCalcVector3 = mObjButton[_no].transform.position;
		CalcManager.mCalcVector3.z = mSelectFrame.transform.position.z;
		mSelectFrame.transform.position = CalcManager.mCalcVector3;

		mSelectNo = _no;

		// ステージ側にボタンの選択情報を与える
		mStage.ButtonSelect(mSelectNo);

		if(!_init) {
			// 操作音
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		}
	}

	/// <summary>
	/// mRotNo is created in Start, so these calls must not come before Start runs.
	/// </summary>
	public void SetRotNo(int _no, int _rotNo) { mRotNo[_no] = _rotNo; }
	public int GetRotNo(int _no) { return mRotNo[_no]; }
}
