/*
 * Runs a 10 by 10 grid stage editor where stage objects are loaded from saved text, then stamped,
 * dragged in from a button, moved, rotated, resized, deleted and recoloured by touch, and finally
 * written back out as text. Update drives a three-way mode (BUTTON, SLIDE, DELETE) from
 * TouchManager events, while the public and Click methods change the mode, the chosen object type
 * and the selected object from outside. Stamps, moves, rotations and enlargements test a footprint
 * with IsNgPlacement against the grid bounds and the per-cell use counts, and UpdateGridUseData
 * then releases the old footprint and claims the new one. mIntervalTime, set after most edits and
 * counted down each frame, blocks input through IsCanNotOperated so animations and single
 * placements finish before the next input. The static mStageEditFlg records that something was
 * changed and is shared by every instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageEdit_Stage : MonoBehaviour
{
    /// <summary>
    /// One colour button per background colour; Start gives button i the colour BACK_COLOR[i] and
    /// the number i, so this array must not be longer than that table.
    /// </summary>
    [Header("背景色")]
    [SerializeField]
    StageEdit_BackColor[] mBackGroundColor = null;

    [SerializeField]
    [Header("背景パネル")]
    tk2dSpriteController mBackGround = null;

    /// <summary>
    /// Index of the current background colour; it is passed to every object made in the editor and
    /// saved with the stage.
    /// </summary>
    int mBackColorNo = 0;

    /// <summary>
    /// Shown only while in DELETE mode; Update sets its active state every frame from mSelectType.
    /// </summary>
    [SerializeField]
    [Header("ボタンフレーム")]
    GameObject mButtonFrame = null;

    // 配置可能なグリッドの大きさ
    public static int GRID_HORIZONTAL_NUM = 10; // 水平
    public static int GRID_VERTICAL_NUM = 10;   // 垂直
    /// <summary>
    /// World size of one cell; the grid spans 10 × 56 = 560 units each way, and GetGridPos places
    /// cell centres 56 units apart starting at the anchor.
    /// </summary>
    public static Vector3 GRID_SIZE = new Vector3(56f, 56f, 0f);

    // オブジェクトを配置したグリッド
    int[,] mGridUseData = null;

    // グリッド座標
    public struct GridData
    {
        /// <summary>
        /// Rows count downward from the anchor: GetGridPos subtracts vertiaclNo cells from y and
        /// adds horizontalNo cells to x.
        /// </summary>
        public int vertiaclNo;      // 縦軸番号
        public int horizontalNo;    // 横軸番号
    }
    /// <summary>
    /// Cell of the selected object, set on load, on drag start and on placement; a refused drop
    /// puts the object back at this cell.
    /// </summary>
    GridData mGridData = new GridData();
    /// <summary>
    /// Scratch cell that GetGridData fills and returns; GridData is a struct, so callers get a
    /// copy, but the next call or ShowSelectFrame(RectOffset) overwrites this field.
    /// </summary>
    GridData mGridDataTemp = new GridData();
    /// <summary>
    /// Last cell where a slide stamp or an object touch happened, so a slide stamps at most once
    /// per cell; -2 means none, which no on-grid touch can produce because on-grid points map to
    /// cells 0..10.
    /// </summary>
    GridData mGridDataPrev = new GridData();

    [SerializeField]
    [Header("オブジェクトアンカー")]
    GameObject mObjectAnchor = null;

    /// <summary>
    /// Placed objects in placement order; the list index is the selection number, and deleting one
    /// shifts later indices down by one.
    /// </summary>
    List<StageEdit_Obj> mStageObjList = new List<StageEdit_Obj>();
    /// <summary>
    /// Index into mStageObjList of the selected object; it only points at an object while the list
    /// is non-empty.
    /// </summary>
    int mSelectObjNo = 0;
    /// <summary>
    /// Result of GetTouchObjectNo, -1 when no object was hit.
    /// </summary>
    int mSelectObjNoTemp = 0;

    /// <summary>
    /// Object type chosen with ButtonSelect, used for slide stamps and by ObjSlide; it stays -1
    /// until a button is selected.
    /// </summary>
    int mSelectButtonNo = -1;

    /// <summary>
    /// True while a selected object follows the touch; ObjSelect sets it when the already-selected
    /// object is touched again, and the touch-up branch in Update clears it.
    /// </summary>
    bool mObjDragFlg = false;

    [Header("選択フレーム")]
    [SerializeField]
    StageEdit_SelectFrame mSelectFrame = null;

    [Header("生成オブジェクトリスト")]
    [SerializeField]
    StageEdit_ObjList mStageObjPref = null;
    /// <summary>
    /// Update checks this so a tap on the delete button is not taken as a tap off the grid that
    /// would leave delete mode.
    /// </summary>
    [SerializeField]
    [Header("削除ボタン")]
    GameObject mDeleteButton = null;

    // 待機(配置前)管理
    StageEdit_Obj mStageObjTemp;

    // セレクトモード
    enum SELECT_TYPE
    {
        /// <summary>
        /// BUTTON handles taps and slides on the grid, SLIDE moves mStageObjTemp (the unlisted
        /// object made by ObjSlide) until release, and DELETE removes objects the touch passes
        /// over.
        /// </summary>
        BUTTON = 0,   // ボタンからオブジェクトタッチ
        SLIDE,        // ボタンからスライド
        DELETE,       // 削除用
    };
    /// <summary>
    /// Update returns to BUTTON from SLIDE on release and from DELETE on a new tap that is off the
    /// grid and misses the delete button.
    /// </summary>
    SELECT_TYPE mSelectType = SELECT_TYPE.BUTTON;

    RaycastHit mRaycastHit;

    /// <summary>
    /// Seconds of input lock left; Update lowers it every frame and IsDuringInterval reports true
    /// while it is above zero.
    /// </summary>
    float mIntervalTime;
    /// <summary>
    /// Lock after most button actions; rotations and refused enlargements add ANIMATION_TIME per
    /// animated step on top of it.
    /// </summary>
    float MISS_INTERVAL_TIME = 0.25f;
    float PLACEMENT_INTERVAL_TIME = 0.1f; // (スライド中に連続でobjが生成されることを防ぐ為)

    bool mBallPlacementFlg = false;     // ボールの配置済みフラグ
    bool mSwitchPlacementFlg = false;   // スイッチの配置済みフラグ

    /// <summary>
    /// Static, so the changed flag is shared by all instances and stays set until SetStageEditFlg
    /// changes it.
    /// </summary>
    static bool mStageEditFlg = false;

    /// <summary>
    /// Last stage parsed by CreateEditStage, static like mStageEditFlg.
    /// </summary>
    static StageEditDataManager.EditStageData mEditStageData;

    /// <summary>
    /// Rotation steps counted by ClickRotation; once that method returns, the value is the number
    /// of steps _RotComplete still has to play.
    /// </summary>
    int mRotationNum = 0;

    /// <summary>
    /// Time allowed for one rotate or resize animation step when the input lock is computed.
    /// </summary>
    float ANIMATION_TIME = 0.25f;
    float EDIT_SE_VOLUME = 0.55f;

    // オブジェクト挙動管理クラス
    StageEdit_ObjManager mObjManager = null;

    // 色ボタンスクロール
    [Header("色ボタンスクロール")]
    [SerializeField]
    ScrollManager mColorButtonScroll = null;

    // テンポラリ
    RectOffset mRectTemp = new RectOffset();
    /// <summary>
    /// Scratch rectangles: mRectTemp is shared by the footprint checks and the frame display, while
    /// mFourCornersTemp keeps a footprint from before a rotate or enlarge so it can be released or
    /// claimed again after GetFourCorners has changed.
    /// </summary>
    RectOffset mFourCornersTemp = new RectOffset();

    //============================================
    // 初期化処理
    //============================================
    void Awake()
    {
        // Per-cell use counts: each placed object adds one to every cell of its footprint and
        // removing it subtracts one, so a cell is free at zero and overlapping loaded objects can
        // push a count above one.
        mGridUseData = new int[GRID_VERTICAL_NUM, GRID_HORIZONTAL_NUM];
    }

    //============================================
    // 初期化処理
    //============================================
    void Start()
    {
        // Each button gets this object as its send target, its own index and the matching colour
        // from BACK_COLOR.
        for (int i = 0; i < mBackGroundColor.Length; i++)
        {
            mBackGroundColor[i].SetSendTarget(gameObject);
            mBackGroundColor[i].SetColorNo(i);
            mBackGroundColor[i].SetColor(StageEditDataManager.BACK_COLOR[i]);
        }

        // 前回グリッド初期化
        mGridDataPrev.horizontalNo = mGridDataPrev.vertiaclNo = -2;

        // 編集ステージ情報生成
        if(SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SCENE_TYPE.CHALLENGE))
        {
            // Coming back from the challenge scene reloads the current edit data; any other entry
            // loads the backup for the stage number StageEditDataManager holds.
            CreateEditStage(StageEditDataManager.GetEditStageData());
        }
        else
        {
            CreateEditStage(StageEditDataManager.GetEditStageDataBackUp(StageEditDataManager.GetEditStageNo()));
        }
    }

    //============================================
    // ステージオブジェクト生成
    //============================================
    public void CreateEditStage(string _stageData)
    {
        // Empty text leaves the stage empty and mEditStageData unchanged.
        if (_stageData != string.Empty)
        {
            mEditStageData = StageEditDataManager.ConvertEditStageData(_stageData);

            // ステージオブジェクト生成
            if (mEditStageData.objData != null)
            {
                for (int i = 0; i < mEditStageData.objData.Length; i++)
                {
                    // Each saved object is rebuilt at its saved cell with its rotation and
                    // enlargement steps replayed; no overlap check is made, so stored data is
                    // placed as it is.
                    ObjCreate(mEditStageData.objData[i].h,
                             mEditStageData.objData[i].v,
                             mEditStageData.objData[i].objNo,
                             mEditStageData.objData[i].scaling,
                             mEditStageData.objData[i].rot,
                             mEditStageData.backColor,
                             mEditStageData.stageVersion);
                }
            }
            else
            {
                Debug.Log("ステージデータ無し");
            }

            // Both assignments set the background; the one taken from BACK_COLOR just below is the
            // colour that remains.
            mBackGround.SpriteColor = mBackGroundColor[mEditStageData.backColor].GetColor();
            mBackColorNo = mEditStageData.backColor;

            mBackGround.SpriteColor = StageEditDataManager.BACK_COLOR[mBackColorNo];

            // フレーム表示
            if (mStageObjList.Count > 0)
            {
                // After loading, mSelectObjNo points at the last object created, so that object
                // gets the frame.
                ShowSelectFrame(mStageObjList[mSelectObjNo].GetFourCorners());
            }
        }
    }

    //============================================
    // 更新処理
    //============================================
    void Update()
    {
        // The lock counts down before the operability check so that it still runs out while input
        // is blocked.
        mIntervalTime -= Time.deltaTime;

        // ボタンから配置&ボタンに戻す
        if(mButtonFrame.activeSelf
           && SingletonCustom<TouchManager>.Instance.CheckTouchDown(0)
           && !IsOnGrid(SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0), false)
           && !SingletonCustom<TouchManager>.Instance.CheckHitObject(mDeleteButton))
        {
            // This runs before the frame's active state is set below, so leaving delete mode hides
            // the frame in the same frame.
            mSelectType = SELECT_TYPE.BUTTON;
        }

        // ボタンモードに戻す
        mButtonFrame.SetActive(mSelectType == SELECT_TYPE.DELETE);

        // 操作不可能時はタッチの検知を行わない
        if (IsCanNotOperated())
        {
            // The mode changes above still happen while input is locked; only the touch handling
            // below is skipped.
            return;
        }

        switch (mSelectType)
        {
            // ステージ編集
            case SELECT_TYPE.BUTTON:
                if (SingletonCustom<TouchManager>.Instance.CheckTouchDown(0))
                {
                    Debug.Log("ボタン操作:押した時");

                    // フリック中にスタンプを押した場合の処理
                    if (!mObjDragFlg && IsOnGrid(SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0), false))
                    {
                        // 選択しているオブジェクトの座標とタッチした座標を合わせる
                        mSelectObjNoTemp = GetTouchObjectNo();
                        // Touching an empty cell selects nothing and leaves mGridDataPrev as it
                        // was, so the first move that follows may stamp in that same cell.
                        if (mSelectObjNoTemp != -1)
                        {
                            // Touching the already-selected object starts a drag, and touching
                            // another one only moves the selection; the touched cell is then
                            // stored in mGridDataPrev so a slide does not stamp onto it right
                            // away.
                            ObjSelect(mSelectObjNoTemp);
                            Debug.Log("オブジェクト選択");

                            // フリックでオブジェクト配置をする際のグリッドデータ取得
                            mGridDataPrev = GetGridData(SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0));

                            // オブジェクトが選択されていたら移動する
                            if (mObjDragFlg)
                            {
                                // オブジェクト移動
                                // タッチ座標とオブジェクトアンカーを考慮した座標
                                CalcManager.mCalcVector3 = SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0);
                                // The moving object sits 10 units below the anchor's z while it
                                // follows the touch; GetGridPos later restores the anchor's depth
                                // when it snaps.
                                CalcManager.mCalcVector3.z = mObjectAnchor.transform.position.z - 10f;
                                mStageObjList[mSelectObjNo].transform.position = CalcManager.mCalcVector3;

                                // スライド中は選択フレーム非表示
                                mSelectFrame.gameObject.SetActive(false);
                                // flg管理
                                mStageEditFlg = true;
                            }

                            // The sound plays on every object touch, whether it selects the object
                            // or starts a drag.
                            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SWITCH,
                                                                          false,
                                                                          0f,
                                                                          EDIT_SE_VOLUME);
                        }
                    }
                }

                // ボタンモード
                if (SingletonCustom<TouchManager>.Instance.CheckTouchMove(0))
                {
                    // オブジェクトが選択されていたら移動する
                    if (mObjDragFlg)
                    {
                        Debug.Log("オブジェクトを移動");
                        // オブジェクト移動
                        // タッチ座標とオブジェクトアンカーを考慮した座標
                        CalcManager.mCalcVector3 = SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0);
                        CalcManager.mCalcVector3.z = mObjectAnchor.transform.position.z - 10f;
                        mStageObjList[mSelectObjNo].transform.position = CalcManager.mCalcVector3;

                        // スライド中は選択フレーム非表示
                        mSelectFrame.gameObject.SetActive(false);
                        // flg管理
                        mStageEditFlg = true;
                    }

                    // ステージ上でスライド
                    else if (IsOnGrid(SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0), false) &&
                            (mGridDataPrev.horizontalNo != GetGridData(SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0)).horizontalNo
                    || mGridDataPrev.vertiaclNo != GetGridData(SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0)).vertiaclNo))
                    {
                        // タッチ座標とオブジェクトアンカーを考慮した座標
                        CalcManager.mCalcVector3 = SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0);
                        // Stamping: when no drag is running, each move into a cell different from
                        // mGridDataPrev makes a new object of the chosen type at the touch point.
                        // The object is kept only if its outline is within the grid margin, its
                        // footprint at that cell is in range and free, and it is not a second
                        // ball; otherwise it is destroyed at once.
                        CalcManager.mCalcVector3.z = mObjectAnchor.transform.position.z - 10f;

                        // オブジェクト生成
                        ObjCreate(mSelectButtonNo, CalcManager.mCalcVector3);

                        // 配置可能な場合は配置
                        if (IsOnGrid(mStageObjTemp))
                        {
                            // 配置不可
                            if (IsNgPlacement(mStageObjTemp, GetGridData(mStageObjTemp.transform.position)))
                            {
                                // 生成破棄
                                mStageObjTemp.Destroy(true);
                            }
                            // ボール数超過
                            else if (mStageObjTemp.GetObjType() == (int)StageEdit_Obj.OBJ_TYPE.BALL
                                && IsAlreadyBallPlacement())
                            {
                                // 生成破棄
                                mStageObjTemp.Destroy(true);
                            }
                            // 配置
                            else
                            {
                                // flg管理
                                mStageEditFlg = true;
                                // 配置
                                ObjAdd(mStageObjTemp.transform.position);

                                // Sound only for a kept stamp; refused stamps are silent.
                                SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SWITCH,
                                                                              false,
                                                                              0f,
                                                                              EDIT_SE_VOLUME);
                            }
                        }
                        else
                        {
                            // 生成破棄
                            mStageObjTemp.Destroy(true);
                        }

                        Debug.Log("オブジェクト生成");

                        // タッチ
                        mGridDataPrev.horizontalNo = GetGridData(SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0)).horizontalNo;
                        // mGridDataPrev is updated whether the stamp was kept or not, so a refused
                        // cell is not tried again until the touch leaves it.
                        mGridDataPrev.vertiaclNo = GetGridData(SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0)).vertiaclNo;
                    }
                }

                // ステージ編集
                if (SingletonCustom<TouchManager>.Instance.CheckTouchUp(0))
                {
                    // スライド
                    if (mObjDragFlg)
                    {
                        // マウスのポジションとオブジェクトアンカーを考慮した座標
                        CalcManager.mCalcVector3 = SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0);
                        // On release the dragged object jumps to the final touch point before the
                        // drop test, so the test uses where the finger ended.
                        CalcManager.mCalcVector3.z = mObjectAnchor.transform.position.z - 10f;
                        mStageObjList[mSelectObjNo].transform.position = CalcManager.mCalcVector3;

                        if (IsOnGrid(mStageObjList[mSelectObjNo])) { Debug.Log("エリア外"); }
                        if (!IsNgPlacement(mStageObjList[mSelectObjNo], GetGridData(mStageObjList[mSelectObjNo].transform.position))) { Debug.Log("配置不可"); }

                        // 配置可能かつ他オブジェクトと被ってない場合は配置位置に動かす
                        if (IsOnGrid(mStageObjList[mSelectObjNo])
                            && !IsNgPlacement(mStageObjList[mSelectObjNo], GetGridData(mStageObjList[mSelectObjNo].transform.position)))
                        {
                            // The drop snaps to the cell under the touch point; ObjSelect released
                            // the object's old cells at drag start, so here only ObjPlacement
                            // claims cells.
                            ObjPlacement(SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0));
                            mStageEditFlg = true;
                        }
                        // スライドの前の位置に戻す
                        else
                        {
                            // Refused drop: the object goes back to the cell saved at drag start
                            // and claims again the cells ObjSelect released, keeping the counts
                            // balanced.
                            mStageObjList[mSelectObjNo].transform.position = GetGridPos(mGridData);
                            UpdateGridUseData(mStageObjList[mSelectObjNo].GetFourCorners(mGridData), false);
                            ShowSelectFrame(mStageObjList[mSelectObjNo].GetFourCorners(mGridData));
                        }

                        // A short lock after any drop keeps the same release from starting a new
                        // stamp or selection.
                        mIntervalTime = PLACEMENT_INTERVAL_TIME;
                        mObjDragFlg = false;

                        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SWITCH,
                                                                      false,
                                                                      0f,
                                                                      EDIT_SE_VOLUME);
                    }
                    // その他
                    else
                    {
                        // A release without a drag clears the last stamped cell, so the next slide
                        // may stamp in any cell.
                        mGridDataPrev.horizontalNo = mGridDataPrev.vertiaclNo = -2;
                    }
                }

                break;

            // ボタンからスライド
            case SELECT_TYPE.SLIDE:
                // ボタンオブジェクト生成
                if (SingletonCustom<TouchManager>.Instance.CheckTouchMove(0))
                {
                    // タッチ座標とオブジェクトアンカーを考慮した座標
                    CalcManager.mCalcVector3 = SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0);
                    // SLIDE: the object made in ObjSlide follows the touch; it is not in
                    // mStageObjList yet and holds no grid cells.
                    CalcManager.mCalcVector3.z = mObjectAnchor.transform.position.z - 10f;
                    mStageObjTemp.transform.position = CalcManager.mCalcVector3;
                }

                // オブジェクトを配置
                if (SingletonCustom<TouchManager>.Instance.CheckTouchUp(0))
                {
                    // 配置可能かつ他オブジェクトと被ってない場合は配置
                    if (IsOnGrid(mStageObjTemp) && !IsNgPlacement(mStageObjTemp, GetGridData(mStageObjTemp.transform.position)))
                    {
                        // Only here does the object join the list and claim cells; the ball limit
                        // was already checked in ObjSlide before it was made.
                        ObjAdd(mStageObjTemp.transform.position);
                        mStageEditFlg = true;

                        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SWITCH,
                                                                      false,
                                                                      0f,
                                                                      EDIT_SE_VOLUME);
                    }
                    // 生成したオブジェクトの破棄
                    else
                    {
                        // A refused drop destroys the object; as it was never listed or counted in
                        // the grid, nothing else needs undoing.
                        mStageObjTemp.Destroy(true);
                    }
                    mIntervalTime = PLACEMENT_INTERVAL_TIME;
                    // After either outcome the editor returns to BUTTON mode with a short lock.
                    mSelectType = SELECT_TYPE.BUTTON;
                }
                break;
            case SELECT_TYPE.DELETE:
                // DELETE: each move over the grid deletes the object under the touch, so one swipe
                // can remove several objects.
                if (SingletonCustom<TouchManager>.Instance.CheckTouchMove(0)
                    && IsOnGrid(SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0), false))
                {
                    mSelectObjNoTemp = GetTouchObjectNo();
                    if (mSelectObjNoTemp != -1)
                    {
                        // The true flag only selects, so no drag starts and ObjeDelete receives
                        // this object's index through mSelectObjNo.
                        ObjSelect(mSelectObjNoTemp, true);
                        ObjeDelete(mSelectObjNo);
                        // flg管理
                        mStageEditFlg = true;

                        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SWITCH,
                                                                      false,
                                                                      0f,
                                                                      EDIT_SE_VOLUME);
                    }
                }
                break;
            default:
                break;
        }
    }

    //============================================
    // オブジェクト生成
    //============================================
    public void ObjCreate(int _h, int _v, int _no, int _scaling, int _rot, int _colorNo, int _stageVersion)
    {
        // Type numbers at or above OBJ_TYPE.MAX are skipped, so unknown objects in saved data are
        // left out of the stage.
        if (_no < (int)StageEdit_Obj.OBJ_TYPE.MAX)
        {
            // グリッドデータ
            mGridData.horizontalNo = _h;
            mGridData.vertiaclNo = _v;

            // オブジェクト生成
            mStageObjTemp = Instantiate(mStageObjPref.GetEditStageObjList()[_no], GetGridPos(mGridData), Quaternion.identity);
            // The saved colour and stage version go to the object; ConvertDifferentVersionStage
            // below runs only after the rotation and enlargement replay.
            mStageObjTemp.Init(_no, _colorNo, _stageVersion);
            // アンカーとの紐づけ
            mStageObjTemp.transform.parent = mObjectAnchor.transform;

            // リストにオブジェクトを格納
            mStageObjList.Add(mStageObjTemp);
            // The new object becomes the selection, which is why the last loaded object ends up
            // selected.
            mSelectObjNo = mStageObjList.Count - 1;

            mStageObjList[mSelectObjNo].SetGridPos(mGridData);

            // 回転
            for (int i = 0; i < _rot; i++)
            {
                // Saved rotation and enlargement are counts of single steps, replayed one at a
                // time in that order.
                mStageObjList[mSelectObjNo].ObjRotation(1, false);
            }

            // 拡大
            for (int i = 0; i < _scaling; i++)
            {
                mStageObjList[mSelectObjNo].ObjExpand(false, true);
            }

            mStageObjList[mSelectObjNo].ConvertDifferentVersionStage();

            // Release first, then claim; a release never takes a count below zero.
            UpdateGridUseData(mStageObjList[mSelectObjNo].GetFourCorners(), true);
            UpdateGridUseData(mStageObjList[mSelectObjNo].GetFourCorners(), false);
        }
    }
    /// <summary>
    /// Makes an unlisted object at a free position for slide stamping, with version 1 as for every
    /// object made in the editor; the caller must either pass it to ObjAdd or destroy it.
    /// </summary>
    public void ObjCreate(int _no, Vector3 _pos)
    {
        // オブジェクト生成
        mStageObjTemp = Instantiate(mStageObjPref.GetEditStageObjList()[_no], _pos, Quaternion.identity);
        mStageObjTemp.Init(_no, mBackColorNo, 1);

        // アンカーとの紐づけ
        mStageObjTemp.transform.parent = mObjectAnchor.transform;
    }

    //============================================
    // オブジェクトスライドの処理
    //============================================
    public void ObjSlide()
    {
        // 操作不可能時は処理を行わない
        if (IsCanNotOperated() || mObjDragFlg)
        {
            return;
        }

        // A second ball is refused here; otherwise the mode becomes SLIDE and an unlisted object
        // of the selected type is made at the touch point, which Update moves and then places or
        // destroys on release.
        if (!(mSelectButtonNo == (int)StageEdit_Obj.OBJ_TYPE.BALL && IsAlreadyBallPlacement()))
        {
            mSelectType = SELECT_TYPE.SLIDE;
            // ボタンドラッグ開始時にオブジェクト生成
            // マウスのポジションとオブジェクトアンカーを考慮した座標
            CalcManager.mCalcVector3 = SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, 0);
            // Made at the anchor's depth; from the first move Update places it 10 units below
            // that, like a dragged object.
            CalcManager.mCalcVector3.z = mObjectAnchor.transform.position.z;

            // オブジェクト生成
            mStageObjTemp = Instantiate(mStageObjPref.GetEditStageObjList()[mSelectButtonNo], CalcManager.mCalcVector3, Quaternion.identity);
            mStageObjTemp.Init(mSelectButtonNo, mBackColorNo, 1);
            // アンカーとの紐づけ
            mStageObjTemp.transform.parent = mObjectAnchor.transform;

            Debug.Log("オブジェクト生成(ボタンからスライド)");
        }
    }

    //============================================
    // オブジェクトタッチ選択の際の処理
    //============================================
    public void ObjSelect(int _selectNo, bool _delete = false)
    {
        // 同じ物体選択時ドラッグ開始
        if (mSelectObjNo == _selectNo && !_delete)
        {
            // A drag needs a second touch on the same object, and delete mode never drags. When a
            // drag starts, the object's current cell is saved and its cells are released, so its
            // own footprint does not block its drop test.
            mObjDragFlg = true;
        }
        else
        {
            mSelectObjNo = _selectNo;
        }
        // 選択フレーム表示
        ShowSelectFrame(mStageObjList[mSelectObjNo].GetFourCorners());

        // ドラッグ開始時はグリッド情報を更新する
        if (mObjDragFlg)
        {
            // グリッド上のオブジェクト位置情報
            mGridData = GetGridData(mStageObjList[mSelectObjNo].transform.position);
            // グリッド上で使用しているオブジェクト登録
            // 当たり判定含めた回転後のオブジェクト位置情報
            UpdateGridUseData(mStageObjList[mSelectObjNo].GetFourCorners(), true);
        }
    }

    //============================================
    // オブジェクト追加の処理
    //============================================
    void ObjAdd(Vector3 _pos)
    {
        // リストにオブジェクトを格納
        mStageObjList.Add(mStageObjTemp);
        // mStageObjTemp is appended and selected before ObjPlacement, which works on the selected
        // index.
        mSelectObjNo = mStageObjList.Count - 1;

        // オブジェクトの配置
        ObjPlacement(_pos);
    }

    //============================================
    // オブジェクトの配置
    //============================================
    void ObjPlacement(Vector3 _pos)
    {
        // オブジェクト配置情報,playerpref登録データ
        mGridData = GetGridData(_pos);

        // Snaps the selected object to the cell that holds _pos, releases and then claims its
        // footprint there, and shows the frame; releases stop at zero, so on cells that were free
        // the first update changes nothing.
        mStageObjList[mSelectObjNo].SetGridPos(mGridData);

        // グリッドフラグ:ON
        // 前回の配置情報と追加分を更新
        UpdateGridUseData(mStageObjList[mSelectObjNo].GetFourCorners(), true);
        // Snapping to the cell centre also brings the object back to the anchor's depth.
        mStageObjList[mSelectObjNo].transform.position = GetGridPos(mGridData);
        mStageObjList[mSelectObjNo].SetGridPos(mGridData);

        // グリッドフラグ:OFF
        // 前回の配置情報と追加分を更新
        UpdateGridUseData(mStageObjList[mSelectObjNo].GetFourCorners(), false);

        // 配置後描画選択枠
        ShowSelectFrame(mStageObjList[mSelectObjNo].GetFourCorners());
    }

    //============================================
    // オブジェクト配置位置取得
    //============================================
    GridData GetGridData(Vector3 _pos)
    {
        // マウスカーソルがアンカーのどの座標にいるかを変換(原点が起点)
        // スタートラインから生成オブジェクトの一つ分の大きさを足した大きさが原点
        CalcManager.mCalcVector3 = mObjectAnchor.transform.position;
        // The origin moves half a cell left and up from the anchor so cell borders fall halfway
        // between centres. Example: a touch at anchor + (60, -30) gives local (88, 58) after the y
        // flip, which is cell (1, 1), whose centre GetGridPos puts at anchor + (56, -56).
        CalcManager.mCalcVector3.x -= GRID_SIZE.x * 0.5f;
        CalcManager.mCalcVector3.y += GRID_SIZE.y * 0.5f;
        CalcManager.mCalcVector3 = _pos - CalcManager.mCalcVector3;
        // x 0 - 10, y 0 - 10
        CalcManager.mCalcVector3.y *= -1;

        // マウスのポジションをグリッドサイズで割ったもの
        mGridDataTemp.horizontalNo = (int)(CalcManager.mCalcVector3.x / GRID_SIZE.x);
        // The int cast truncates toward zero, so points up to one cell left of or above the origin
        // also map to 0 rather than -1; points further out give negative numbers.
        mGridDataTemp.vertiaclNo = (int)(CalcManager.mCalcVector3.y / GRID_SIZE.y);

        // A copy is returned; the shared field is overwritten by the next call.
        return mGridDataTemp;
    }

    //============================================
    // オブジェクト配置座標取得
    //============================================
    Vector3 GetGridPos(GridData _data)
    {
        // オブジェクトアンカー座標との位置関係を補正
        CalcManager.mCalcVector3 = mObjectAnchor.transform.position;
        // Inverse of GetGridData: it gives cell centres, with the anchor at the centre of cell (0,
        // 0) and rows going down.
        CalcManager.mCalcVector3.x += GRID_SIZE.x * _data.horizontalNo;
        CalcManager.mCalcVector3.y -= GRID_SIZE.y * _data.vertiaclNo;

        return CalcManager.mCalcVector3;
    }

    //============================================
    // 配置可能なグリッドか
    //============================================
    bool IsOnGrid(Vector3 _pos, bool _local)
    {
        // The local test takes a point already relative to the grid corner; the world test uses
        // edges half a cell outside the first and last centres, inclusive. On the right edge, x =
        // anchor.x + 532, GetGridData gives column 10, which IsNgPlacement then refuses.
        if (_local)
        {
            // マウスカーソルがエリア内か
            if (0f <= _pos.x && _pos.x <= GRID_SIZE.x * GRID_HORIZONTAL_NUM
                && 0f <= _pos.y && _pos.y <= GRID_SIZE.y * GRID_VERTICAL_NUM)
            {
                return true;
            }
        }
        else
        {
            // マウスカーソルがエリア内か
            if (mObjectAnchor.transform.position.x - GRID_SIZE.x * 0.5f <= _pos.x &&
                _pos.x <= mObjectAnchor.transform.position.x + GRID_SIZE.x * GRID_HORIZONTAL_NUM - GRID_SIZE.x * 0.5f &&
                _pos.y <= mObjectAnchor.transform.position.y + GRID_SIZE.y * 0.5f &&
                mObjectAnchor.transform.position.y - GRID_SIZE.y * GRID_VERTICAL_NUM + GRID_SIZE.y * 0.5f <= _pos.y
            )
            {
                return true;
            }
        }
        return false;
    }

    //============================================
    // 配置可能なグリッドか
    //============================================
    bool IsOnGrid(StageEdit_Obj _obj)
    {
        // オブジェクトがエリア内か
        if (_obj.GetVertexPos().left >= mObjectAnchor.transform.position.x - GRID_SIZE.x &&
            _obj.GetVertexPos().right <= mObjectAnchor.transform.position.x + GRID_SIZE.x * GRID_HORIZONTAL_NUM &&
             _obj.GetVertexPos().top <= mObjectAnchor.transform.position.y + GRID_SIZE.y &&
             _obj.GetVertexPos().bottom >= mObjectAnchor.transform.position.y - GRID_SIZE.y * GRID_VERTICAL_NUM)
        {
            // Reached when the outline's left, right, top and bottom all lie no more than one
            // whole cell beyond the grid edges (world y grows upward); exact per-cell limits are
            // left to IsNgPlacement.
            return true;
        }
        return false;
    }

    //============================================
    // 選択しているオブジェクトの描画
    //============================================
    void ShowSelectFrame(RectOffset _gridData, Vector3 _pos)
    {
        // オブジェクト座標
        CalcManager.mCalcVector3 = _pos;

        // 左上座標
        Debug.Log("pX = " + GetGridData(_pos).horizontalNo + " : pY = " + GetGridData(_pos).vertiaclNo);
        Debug.Log("wX = " + GetGridData(_pos).horizontalNo + " : wY = " + GetGridData(_pos).vertiaclNo);

        // Puts the frame at a given world point and sizes it in cells; the size is the inclusive
        // width and height, so columns 2 to 4 give a width of 3.
        SetSelectFramePos(CalcManager.mCalcVector3);
        SetSelectFrameSize(_gridData.right - _gridData.left + 1, _gridData.bottom - _gridData.top + 1);
        mSelectFrame.gameObject.SetActive(true);
    }
    void SetSelectFramePos(Vector3 _pos)
    {
        // 座標
        CalcManager.mCalcVector3 = _pos;
        // The frame keeps its own depth; only x and y follow _pos.
        CalcManager.mCalcVector3.z = mSelectFrame.transform.position.z;
        mSelectFrame.transform.position = CalcManager.mCalcVector3;
    }
    void SetSelectFrameSize(int _x, int _y)
    {
        // 大きさ
        mSelectFrame.SetFrameSize(_x, _y);
    }

    //============================================
    // 選択している座標に四方の座標を追加する
    //============================================
    void ShowSelectFrame(StageEdit_Obj _obj, GridData _gridData)
    {
        // Copies the footprint at the given cell into the shared mRectTemp before showing it; a
        // later IsNgPlacement call overwrites that rectangle.
        mRectTemp.left = _obj.GetFourCorners(_gridData).left;
        mRectTemp.right = _obj.GetFourCorners(_gridData).right;
        mRectTemp.top = _obj.GetFourCorners(_gridData).top;
        mRectTemp.bottom = _obj.GetFourCorners(_gridData).bottom;

        ShowSelectFrame(mRectTemp);
    }
    void ShowSelectFrame(RectOffset _gridData)
    {
        // 左上座標
        mGridDataTemp.horizontalNo = _gridData.left;
        // The frame is placed at the centre of the cell in column left and row bottom, which is
        // the lowest-left cell because rows grow downward, and is then sized in cells.
        mGridDataTemp.vertiaclNo = _gridData.bottom;
        CalcManager.mCalcVector3 = GetGridPos(mGridDataTemp);
        CalcManager.mCalcVector3.z = mSelectFrame.transform.position.z;
        mSelectFrame.transform.position = CalcManager.mCalcVector3;

        // 大きさ
        mSelectFrame.SetFrameSize(_gridData.right - _gridData.left + 1, _gridData.bottom - _gridData.top + 1);
        mSelectFrame.gameObject.SetActive(true);
    }

    //============================================
    // タッチオブジェクト追加
    //============================================
    int GetTouchObjectNo()
    {
        // HitCheck設定箇所
        for (int i = 0; i < mStageObjList.Count; i++)
        {
            // どこを操作したか
            if (SingletonCustom<TouchManager>.Instance.CheckHitObject(mStageObjList[i].GetHitCheck()))
            {
                // The first hit in list order wins, so when objects overlap, the one placed
                // earliest is chosen.
                return i;
            }
        }
        // -1 when no object's hit check was touched.
        return -1;
    }

    //============================================
    // グリッド登録確認
    //============================================
    bool IsNgPlacement(StageEdit_Obj _obj, GridData _gridData)
    {
        // Footprint the object would have at _gridData, so a move or stamp can be tested before
        // the object's own grid position changes.
        mRectTemp.left = _obj.GetFourCorners(_gridData).left;
        mRectTemp.right = _obj.GetFourCorners(_gridData).right;
        mRectTemp.top = _obj.GetFourCorners(_gridData).top;
        mRectTemp.bottom = _obj.GetFourCorners(_gridData).bottom;

        return IsNgPlacement(mRectTemp);
    }
    bool IsNgPlacement(RectOffset _gridData)
    {
        // Copying into mRectTemp changes nothing when the caller passes mRectTemp itself, as the
        // overload above does.
        mRectTemp.left = _gridData.left;
        mRectTemp.right = _gridData.right;
        mRectTemp.top = _gridData.top;
        mRectTemp.bottom = _gridData.bottom;

        Debug.Log("LEFT = " + mRectTemp.left + " : RIGHT" + mRectTemp.right);
        Debug.Log("TOP = " + mRectTemp.top + " : BOTTOM" + mRectTemp.bottom);

        // 範囲外
        if (mRectTemp.left < 0)
        {
            Debug.Log("if(mRectTemp.left < 0)");
            // Any edge outside columns 0..GRID_HORIZONTAL_NUM-1 or rows 0..GRID_VERTICAL_NUM-1
            // refuses the placement; for example, a footprint two cells wide at column 9 has right
            // = 10 and is refused.
            return true;
        }
        if (mRectTemp.left >= GRID_HORIZONTAL_NUM)
        {
            Debug.Log("if(mRectTemp.left >= GRID_HORIZONTAL_NUM)");
            return true;
        }
        if (mRectTemp.right < 0)
        {
            Debug.Log("if(mRectTemp.right < 0)");
            return true;
        }
        if (mRectTemp.right >= GRID_HORIZONTAL_NUM)
        {
            Debug.Log("if(mRectTemp.right >= GRID_HORIZONTAL_NUM)");
            return true;
        }
        if (mRectTemp.top < 0)
        {
            Debug.Log("if(mRectTemp.top < 0)");
            return true;
        }
        if (mRectTemp.top >= GRID_VERTICAL_NUM)
        {
            Debug.Log("if(mRectTemp.top >= GRID_VERTICAL_NUM)");
            return true;
        }
        if (mRectTemp.bottom < 0)
        {
            Debug.Log("if(mRectTemp.bottom < 0)");
            return true;
        }
        if (mRectTemp.bottom >= GRID_VERTICAL_NUM)
        {
            Debug.Log("if(mRectTemp.bottom >= GRID_VERTICAL_NUM)");
            return true;
        }

        // Every cell of the inclusive rectangle must have a use count of zero, so an object that
        // is being moved or reshaped must have released its own cells before this test.
        for (int x = mRectTemp.left; x <= mRectTemp.right; x++)
        {
            for (int y = mRectTemp.top; y <= mRectTemp.bottom; y++)
            {
                // 配置済み
                if (mGridUseData[x, y] > 0) { return true; }
            }
        }

        // In range and every cell free.
        return false;
    }

    //============================================
    // グリッド使用情報の更新
    //============================================
    void UpdateGridUseData(RectOffset _gridData, bool _disable = false)
    {
        // Both loops stop at the first out-of-range index instead of skipping it, so a rectangle
        // whose left or top is negative updates nothing at all, while one running past the right
        // or bottom edge updates only its in-range part.
        for (int x = _gridData.left; x <= _gridData.right && (x >= 0 && x < GRID_HORIZONTAL_NUM); x++)
        {
            for (int y = _gridData.top; y <= _gridData.bottom && (y >= 0 && y < GRID_VERTICAL_NUM); y++)
            {
                if (_disable)
                {
                    // A release never goes below zero, so releasing cells that are already free
                    // has no effect.
                    if (mGridUseData[x, y] > 0)
                    {
                        mGridUseData[x, y]--;
                    }
                }
                else
                {
                    // A claim adds one even if the cell is already used, which is how overlapping
                    // loaded objects stack.
                    mGridUseData[x, y]++;
                }
            }
        }
    }

    //============================================
    // オブジェクトの削除
    //============================================
    void ObjeDelete(int _selectNo)
    {
        // Releases the object's cells, destroys it and removes it from the list; the selection
        // then moves to the last remaining object, or the frame hides when none remain.
        Debug.Log("削除ボタンを押した時");
        // 配置済み位置情報削除
        UpdateGridUseData(mStageObjList[_selectNo].GetFourCorners(), true);
        // オブジェクト削除
        mStageObjList[_selectNo].Destroy(false);
        mStageObjList.RemoveAt(mSelectObjNo);

        // 選択枠描画
        if (mStageObjList.Count > 0)
        {
            ShowSelectFrame(mStageObjList[mStageObjList.Count - 1].GetFourCorners());
            mSelectObjNo = mStageObjList.Count - 1;
        }
        else
        {
            mSelectFrame.gameObject.SetActive(false);
        }
    }

    //============================================
    // デバッグ描画
    //============================================
    private void OnDrawGizmos()
    {
        // Editor-only view: a small wire sphere marks each cell whose count is above zero, drawn
        // at a z one cell width (56 units) less than the anchor's; nothing is drawn before Awake
        // has made the array.
        if (mGridUseData != null)
        {
            // エディターで確認用
            Gizmos.color = Color.white;

            for (int x = 0; x < mGridUseData.GetLength(0); x++)
            {
                for (int y = 0; y < mGridUseData.GetLength(1); y++)
                {
                    if (mGridUseData[x, y] > 0)
                    {
                        CalcManager.mCalcVector3 = mObjectAnchor.transform.position;
                        CalcManager.mCalcVector3.x += (float)x * GRID_SIZE.x;
                        CalcManager.mCalcVector3.y -= (float)y * GRID_SIZE.y;
                        CalcManager.mCalcVector3.z -= GRID_SIZE.x;
                        Gizmos.DrawWireSphere(CalcManager.mCalcVector3, 10.0f);
                    }
                }
            }
        }
    }

    //============================================
    // メニューボタンの処理
    //============================================

    // 背景色
    void ClickBackColor(int _no)
    {
        // 操作不可能時は処理を行わない
        if (IsCanNotOperated() || mColorButtonScroll.IsDidScrool())
        {
            // Ignored while input is locked or while mColorButtonScroll reports a scroll, so
            // ending a scroll on a button does not change the colour.
            return;
        }
        // 通常時以外は処理を行わない
        if (mSelectType != SELECT_TYPE.BUTTON || mObjDragFlg)
        {
            // Also ignored in SLIDE or DELETE mode and during a drag.
            return;
        }

        // 背景色の切り替え
        mBackGround.SpriteColor = mBackGroundColor[_no].GetColor();
        // Every placed object is recoloured with the new number, matching what new objects receive
        // from mBackColorNo.
        mBackColorNo = _no;

        // 生成済みの全オブジェクトの色を差し替える
        for (int i = 0; i < mStageObjList.Count; i++)
        {
            mStageObjList[i].ColorUpdate(mBackColorNo);
        }

        // flg管理
        mStageEditFlg = true;

        // SE
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0f);
    }

    // ボタン選択
    public void ButtonSelect(int _no)
    {
        // 操作不可能時は処理を行わない
        if (IsCanNotOperated())
        {
            return;
        }

        // 通常時以外は処理を行わない
        if ((mSelectType != SELECT_TYPE.BUTTON) || mObjDragFlg)
        {
            return;
        }
        // Only reached in BUTTON mode, so the mode stays as it is and the chosen type is stored
        // for later stamps and for ObjSlide.
        mSelectType = SELECT_TYPE.BUTTON;
        mSelectButtonNo = _no;
    }

    // 回転
    void ClickRotation()
    {
        // 操作不可能時は処理を行わない
        if (IsCanNotOperated())
        {
            return;
        }

        // 通常時以外は処理を行わない
        if ((mSelectType != SELECT_TYPE.BUTTON) || mObjDragFlg)
        {
            return;
        }
        // The current footprint is copied and released first, so the rotated footprint is tested
        // without colliding with the object's own cells.
        if (mStageObjList.Count > 0)
        {
            // 更新前のグリッド数値保持
            mFourCornersTemp.left = mStageObjList[mSelectObjNo].GetFourCorners().left;
            mFourCornersTemp.right = mStageObjList[mSelectObjNo].GetFourCorners().right;
            mFourCornersTemp.top = mStageObjList[mSelectObjNo].GetFourCorners().top;
            mFourCornersTemp.bottom = mStageObjList[mSelectObjNo].GetFourCorners().bottom;

            // 更新前のグリッド数値削除
            UpdateGridUseData(mFourCornersTemp, true);

            // 回転
            mRotationNum = 0;
            // One step is tried; if it fits, its cells are claimed and the object manager is told
            // the new rotation number.
            mStageObjList[mSelectObjNo].ObjRotation(1, false);
            mRotationNum++;

            // 配置できたら
            if (!IsNgPlacement(mStageObjList[mSelectObjNo].GetFourCorners()))
            {
                // 更新後のグリッド数値保持
                UpdateGridUseData(mStageObjList[mSelectObjNo].GetFourCorners());
                ShowSelectFrame(mStageObjList[mSelectObjNo].GetFourCorners());
                // mObjManager must have been set with SetObjManager before a rotation succeeds.
                mObjManager.SetRotNo(mStageObjList[mSelectObjNo].GetObjType(), mStageObjList[mSelectObjNo].GetRotNo());
                mIntervalTime = MISS_INTERVAL_TIME;
            }
            else
            {
                // 配置可能な回転数を算出する
                do
                {
                    // Blocked: more steps are tried until one fits, and every step is counted in
                    // mRotationNum.
                    mStageObjList[mSelectObjNo].ObjRotation(1, false);
                    mRotationNum++;
                }
                while (IsNgPlacement(mStageObjList[mSelectObjNo].GetFourCorners()));

                // 逆回転
                for (int i = 0; i < mRotationNum; i++)
                {
                    // All counted steps are undone in reverse and then one is redone, so the
                    // object shows one step now and _RotComplete plays the rest.
                    mStageObjList[mSelectObjNo].ObjRotation(1, true);
                }
                mStageObjList[mSelectObjNo].ObjRotation(1, false);

                // 選択枠を表示
                ShowSelectFrame(mStageObjList[mSelectObjNo].GetFourCorners());
                // Example: if the object is blocked after 1 and 2 steps and fits at 3,
                // mRotationNum is 3, the lock is 0.25 × 3 + 0.25 = 1.0 s, and 2 steps are left for
                // _RotComplete, which end at 0.5 s, inside the lock.
                mIntervalTime = ANIMATION_TIME * mRotationNum + MISS_INTERVAL_TIME;
                Debug.Log("mIntervalTime = " + mIntervalTime);
                mRotationNum -= 1;
                // The object's cells stay released until _RotComplete ends; the lock set above
                // keeps other edits out until then.
                StartCoroutine(_RotComplete());
            }
            mStageEditFlg = true;
        }

        // The sound plays even when there is no object to rotate.
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SWITCH,
                                                      false,
                                                      0f,
                                                      EDIT_SE_VOLUME);
    }
    IEnumerator _RotComplete()
    {
        // Plays the remaining rotation steps, one per ANIMATION_TIME, updating the frame and the
        // manager at each step, then claims the final footprint once.
        for (int i = 0; i < mRotationNum; i++)
        {
            yield return new WaitForSeconds(ANIMATION_TIME);
            mStageObjList[mSelectObjNo].ObjRotation(1, false);
            ShowSelectFrame(mStageObjList[mSelectObjNo].GetFourCorners());
            mObjManager.SetRotNo(mStageObjList[mSelectObjNo].GetObjType(), mStageObjList[mSelectObjNo].GetRotNo());

            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SWITCH,
                                                          false,
                                                          0f,
                                                          EDIT_SE_VOLUME);
        }
        // 更新後のグリッド数値保持
        UpdateGridUseData(mStageObjList[mSelectObjNo].GetFourCorners());
    }

    // 拡大
    void ClickExpand()
    {
        // 操作不可能時は処理を行わない
        if (IsCanNotOperated())
        {
            return;
        }

        // 通常時以外は処理を行わない
        if ((mSelectType != SELECT_TYPE.BUTTON) || mObjDragFlg)
        {
            return;
        }
        // The pre-enlarge footprint is copied before release because GetFourCorners returns the
        // new size once ObjExpand has run.
        if (mStageObjList.Count > 0)
        {
            // 更新前のグリッド数値保持
            mFourCornersTemp.left = mStageObjList[mSelectObjNo].GetFourCorners().left;
            mFourCornersTemp.right = mStageObjList[mSelectObjNo].GetFourCorners().right;
            mFourCornersTemp.top = mStageObjList[mSelectObjNo].GetFourCorners().top;
            mFourCornersTemp.bottom = mStageObjList[mSelectObjNo].GetFourCorners().bottom;

            // 更新前のグリッド数値削除
            UpdateGridUseData(mFourCornersTemp, true);

            // 拡大
            mStageObjList[mSelectObjNo].ObjExpand(false, false);

            // 配置できたら
            if (!IsNgPlacement(mStageObjList[mSelectObjNo].GetFourCorners()))
            {
                // 更新後のグリッド数値保持
                UpdateGridUseData(mStageObjList[mSelectObjNo].GetFourCorners());

                ShowSelectFrame(mStageObjList[mSelectObjNo].GetFourCorners());
                mIntervalTime = MISS_INTERVAL_TIME;
            }
            // 出来ない場合は元に戻す
            else
            {
                Debug.Log("拡大不可");
                // A refused enlargement is undone with ObjReduction and the saved pre-enlarge
                // footprint is claimed again; the lock covers one animation step.
                mIntervalTime = ANIMATION_TIME + MISS_INTERVAL_TIME;
                mStageObjList[mSelectObjNo].ObjReduction(true, true);
                UpdateGridUseData(mFourCornersTemp);
            }
            mStageEditFlg = true;
        }

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SWITCH,
                                                      false,
                                                      0f,
                                                      EDIT_SE_VOLUME);
    }

    // 縮小
    void ClickReduction()
    {
        // 操作不可能時は処理を行わない
        if (IsCanNotOperated())
        {
            return;
        }

        // 通常時以外は処理を行わない
        if ((mSelectType != SELECT_TYPE.BUTTON) || mObjDragFlg)
        {
            return;
        }
        if (mStageObjList.Count > 0)
        {
            // 更新前のグリッド数値削除
            UpdateGridUseData(mStageObjList[mSelectObjNo].GetFourCorners(), true);

            // 縮小
            mStageObjList[mSelectObjNo].ObjReduction(false, false);

            // 更新後のグリッド数値保持
            UpdateGridUseData(mStageObjList[mSelectObjNo].GetFourCorners());

            ShowSelectFrame(mStageObjList[mSelectObjNo].GetFourCorners());
            mStageEditFlg = true;
        }
        // The lock and sound apply even when the list is empty.
        mIntervalTime = MISS_INTERVAL_TIME;

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SWITCH,
                                                      false,
                                                      0f,
                                                      EDIT_SE_VOLUME);
    }

    // 削除ボタン
    void ClickDelete()
    {
        // 操作不可能時は処理を行わない
        if (IsCanNotOperated())
        {
            return;
        }

        // 削除モード以外は処理を行わない
        if (!((mSelectType == SELECT_TYPE.BUTTON) || (mSelectType == SELECT_TYPE.DELETE)) || mObjDragFlg)
        {
            // Allowed in BUTTON and DELETE modes only, and not during a drag.
            return;
        }

        if (mStageObjList.Count > 0)
        {
            Debug.Log("削除ボタンを押した時");
            // The selected object is deleted at once, and the editor then stays in DELETE mode,
            // where moving over objects removes them.
            ObjeDelete(mSelectObjNo);
            // flg管理
            mStageEditFlg = true;
        }
        mSelectType = SELECT_TYPE.DELETE;
        mIntervalTime = MISS_INTERVAL_TIME;

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SWITCH,
                                                      false,
                                                      0f,
                                                      EDIT_SE_VOLUME);
    }

    //============================================
    // ステージオブジェクトの種類数を取得
    //============================================
    public StageEdit_Obj[] GetStageObjPref()
    {
        // Prefab list indexed by object type number, the same list both ObjCreate overloads and
        // ObjSlide instantiate from.
        return mStageObjPref.GetEditStageObjList();
    }

    //============================================
    // 操作不可能状態だったらtrue
    //============================================
    public bool IsCanNotOperated()
    {
        // インターバル中又はダイアログ表示中
        // フェード中
        if (IsDuringInterval()
            || SingletonCustom<Tk2dDialogManager>.Instance.IsOpenDialog()
            || SingletonCustom<SceneManager>.Instance.GetFadeFlg()
            || SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg())
        {
            // Input is blocked during the post-action lock, while a dialog is open, during a scene
            // fade or during a network access.
            return true;
        }
        return false;
    }

    //============================================
    // インターバル中かどうか
    //============================================
    bool IsDuringInterval()
    {
        if (mIntervalTime > 0f)
        {
            return true;
        }
        return false;
    }

    //============================================
    // オブジェクトをドラッグしている状態かどうか
    //============================================
    public bool IsObjDragFlg()
    {
        return mObjDragFlg;
    }

    //============================================
    // 削除選択モードかどうか
    //============================================
    public bool IsDeleteMode()
    {
        return mSelectType == SELECT_TYPE.DELETE;
    }

    //============================================
    // オブジェクトの挙動管理クラスセット
    //============================================
    public void SetObjManager(StageEdit_ObjManager _manager)
    {
        // Must be set before ClickRotation or _RotComplete use it.
        mObjManager = _manager;
    }

    //============================================
    // ステージ情報作成
    //============================================
    public string GetEditStageData()
    {
        // オブジェクト情報
        return StageEditDataManager.ConvertEditStageData("ステージ名", mStageObjList, mBackColorNo);
    }

    //============================================
    // 標準過ぎると判定されないか
    //============================================
    public bool IsNomalStage()
    {
        // True only when at least one ball and at least one switch are placed; objects of other
        // types make no difference.
        bool isBall = false;
        bool isSwitch = false;

        for (int i = 0; i < mStageObjList.Count; i++)
        {
            if (mStageObjList[i].GetObjType() == (int)StageEdit_Obj.OBJ_TYPE.BALL)
            {
                isBall = true;
            }
            if (mStageObjList[i].GetObjType() == (int)StageEdit_Obj.OBJ_TYPE.SWITCH)
            {
                isSwitch = true;
            }
        }

        // ボールとスイッチ両方置いていればtrue
        if (isBall && isSwitch)
        {
            return true;
        }
        return false;
    }

    //============================================
    // ボールが2個以上置かれているかどうか
    //============================================
    public bool IsManyBall()
    {
        // Returns as soon as a second ball is found; zero or one ball gives false.
        bool isBall = false;

        for (int i = 0; i < mStageObjList.Count; i++)
        {
            if (mStageObjList[i].GetObjType() == (int)StageEdit_Obj.OBJ_TYPE.BALL)
            {
                if(isBall)
                {
                    return true;
                }
                isBall = true;
            }
        }
        return false;
    }

    //============================================
    // ボールが配置されているか
    //============================================
    public bool IsAlreadyBallPlacement()
    {
        // True if any ball is placed; stamping and ObjSlide refuse a new ball while this is true.
        for (int i = 0; i < mStageObjList.Count; i++)
        {
            if (mStageObjList[i].GetObjType() == (int)StageEdit_Obj.OBJ_TYPE.BALL)
            {
                return true;
            }
        }
        return false;
    }

    //============================================
    // オブジェクトが配置可能上限を超えていないか
    //============================================
    public bool IsObjectNumOver()
    {
        // True only above 100 objects, that is, more objects than the 10 × 10 grid has cells;
        // exactly 100 is allowed.
        return mStageObjList.Count > (GRID_VERTICAL_NUM * GRID_HORIZONTAL_NUM);
    }

    //============================================
    // ステージ編集フラグ取得
    //============================================
    public bool IsStageEditFlg()
    {
        // Reports whether any edit has set the shared static flag since it was last changed with
        // SetStageEditFlg.
        return mStageEditFlg;
    }
    public static void SetStageEditFlg(bool _flg)
    {
        // Static, so code without an instance can set or clear the flag.
        mStageEditFlg = _flg;
    }

    //============================================
    // 背景色番号取得
    //============================================
    public int GetBackColorNo()
    {
        return mBackColorNo;
    }
}
