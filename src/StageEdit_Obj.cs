/*
 * Drives one placeable object in a grid-based stage editor as a Unity component. Init must run
 * first: it fixes the type, size in cells and pivot offset, lays out the overlap frame and
 * collider, and caches the child sprites' colours that later ColorUpdate calls restore from. After
 * that, rotation, expansion, reduction and destruction change the shared state: quarter-turn
 * index, size, scaling count and grid position. Each can run at once or after a short coroutine
 * delay. Every change that alters the footprint ends by rebuilding the grid-cell rectangle through
 * GetFourCorners; GetVertexPos derives world-space corners on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 *  ステージエディットオブジェクトクラス
 *    　＊各ステージ
 *    　＊編集の制御、データ管理を行っている
 *       　回転処理は、回転してから隙間ができないように自動でオブジェクトをずらしている
 */
public class StageEdit_Obj : MonoBehaviour {

    /**
     *  オブジェクトタイプ列挙型
     */
    public enum OBJ_TYPE
    {
        /// <summary>
        /// Init casts an int to this enum and GetObjType returns it as an int, so the numeric order
        /// is the value callers exchange. Reordering entries changes which type a number means.
        /// </summary>
        BALL = 0,
        SWITCH,
        BOX,
        TRIANGLE,
        MOVE_LINE,
        CROSS,
        PISTON,
        BALL_LIGHT,
        FAN,
        SPRING,
        FALLING_BAR,
        BOX_LIGHT,
        UNDER_LINE,
        L,
        CIRCLE,
        CURVE,
        ROT_STICK,
        BALOON,
        HALF_CIRCLE,

        MOVE_LINE_UP,
        
        /// <summary>
        /// Counts the real types and is not a placeable object. Every switch in this class sends it
        /// to its default branch, so its size stays 0 x 0 and it never rotates or scales.
        /// </summary>
        MAX
    }

    public const string TAG_EDIT_MOVE_OBJECT = "EditMoveObject";   //!< タグ名　移動できるオブジェクト
    /// <summary>
    /// Layer index paired with the tag above for objects the editor can move.
    /// </summary>
    public const int    LAYER_EDIT_MOVE_OBJECT = 22;                   //!< レイヤー名

    //! オブジェクトサイズ構造体
    public struct OBJ_DATA
    {
        /// <summary>
        /// Width and height measured in grid cells, not world units.
        /// </summary>
        public int x;
        public int y;
    }

    /// <summary>
    /// GetRotationType picks one of these per object type; Rotation only acts on NO_MOVE_ROTATION.
    /// </summary>
    public enum ROTATION_TYPE
    {
        //! 回転しない
        NO_ROTATION = 0,
        //! 通常回転
        NORMAL_ROTATION,
        //! 回転の軸を動かさない回転
        NO_MOVE_ROTATION,
        //! なし
        NONE

    }

    //! オブジェクト方向
    private enum ROT_TYPE
    {
        //! 上
        UP = 0,
        //! 右
        RIGHT,
        //! 下
        UNDER,
        //! 左
        LEFT,

        /// <summary>
        /// Used as the modulus that wraps forward rotation back to UP after LEFT.
        /// </summary>
        MAX
    }

    //! 回転コールバック
    public delegate void CallBackMethod();

    //! 四隅の座標
    public struct VERTEX_POS
    {
        /// <summary>
        /// World coordinates in which y grows upward, so top is greater than bottom, unlike the
        /// grid rectangle.
        /// </summary>
        public float left;          //!< 左
        public float right;         //!< 右
        public float top;           //!< 上
        public float bottom;        //!< 下
    }

    [SerializeField, Header("オブジェクトタイプ")]
    private OBJ_TYPE mObjType;              //!< オブジェクトタイプ
    /// <summary>
    /// Number of expansion steps applied; Reduction does nothing while it is zero. For some types
    /// one step adds two cells.
    /// </summary>
    private int      mScalingNo;            //!< 拡縮番号
    /// <summary>
    /// Quarter-turn index in UP, RIGHT, UNDER, LEFT order. It decides how mSize maps onto the grid
    /// and world rectangles, because mSize itself is never swapped on rotation.
    /// </summary>
    private ROT_TYPE mRotNo;                //!< オブジェクトの回転番号
    /// <summary>
    /// Grid rectangle of the object at mGridPos, where top is the smaller row number. After the
    /// first UpdateFourCorners it refers to the same instance as mFourCornersTemp.
    /// </summary>
    RectOffset       mFourCorners = new RectOffset();
    /// <summary>
    /// Scratch rectangle that GetFourCorners fills and returns on every call.
    /// </summary>
    RectOffset       mFourCornersTemp = new RectOffset();           //!< グリッド上の左上から見たオブジェクトの四隅
    private int      mColorNo;              //!< カラー番号


    [SerializeField, Header("オブジェクトアンカー")]
    private GameObject mObjAnchor;                 //!< オブジェクトのアンカー
    [SerializeField, Header("オブジェクト")]
    private GameObject[] mObj;                     //!< オブジェクト本体
    [SerializeField, Header("重なりフレーム")]
    private tk2dSlicedController mOverlapFrame;    //!< 重なりチェック用フレーム
    /// <summary>
    /// Unrotated size in cells. Scaling helpers change it; rotation does not.
    /// </summary>
    private OBJ_DATA mSize;                        //!< オブジェクトのサイズ
    private OBJ_DATA mSizeTemp;                    //!< オブジェクトのサイズテンプ
    /// <summary>
    /// Cells between the stored grid position and the rectangle's starting edge. A rotating stick
    /// uses 1,1, which puts its grid position on the middle cell of its 3 x 3 area.
    /// </summary>
    private OBJ_DATA mGridPosOffset;               //!< グリッドのオフセット 
    [SerializeField]
    private StageEdit_Stage.GridData mGridPos;     //!< オブジェクトのグリッド座標（左下基準）
    /// <summary>
    /// Last result of UpdateVertexPos; GetVertexPos refreshes it before returning.
    /// </summary>
    private VERTEX_POS               mVertexPos;   //!< オブジェクト四隅座標

    [SerializeField, Header("コライダー")]
    private BoxCollider mCollider;              //!< このコンポーネントのコライダー指定
    /// <summary>
    /// All tk2dSprite components found under this object when ColorUpdate first ran with _init
    /// true.
    /// </summary>
    private tk2dSprite[] mSpriteList;           //!< スプライトリスト
    /// <summary>
    /// Colour of each cached sprite at that moment, by the same index, restored before every later
    /// recolour.
    /// </summary>
    private Color[] mSpriteListDefColor;           //!< スプライトカラーリスト
    /// <summary>
    /// Texture name of each cached sprite at that moment, used to undo sprite swaps that Check
    /// makes.
    /// </summary>
    private string[] mSpriteListDefName;           //!< スプライト名リスト

    /// <summary>
    /// Held in a field so a delayed rotation can invoke it later. A second ObjRotation call
    /// replaces it, even while an earlier delayed one is pending.
    /// </summary>
    private CallBackMethod mCallBack;
    /// <summary>
    /// Zero turns off the position correction in forward rotation. Any other value turns it on.
    /// </summary>
    private int mStageVersion;

    /// <summary>
    /// Wait in seconds used by every delayed operation.
    /// </summary>
    private float DELAY_TIME = 0.25f;

    /// <summary>
    /// Grey reference colour that Check compares sprite red channels against.
    /// </summary>
    private Color AnotherColor = new Color( 0.612f, 0.612f, 0.612f, 1.0f );
    /// <summary>
    /// Centre plus four corners from UpdateVertexPos, drawn by OnDrawGizmos. Slots hold zeros until
    /// the first update.
    /// </summary>
    private Vector3[] mGizmoPoints = new Vector3[5];

    private void Awake()
    {
    }

    /**
     *  エディットオブジェクトの初期化
     *
     *    @param _no オブジェクトタイプ
     *    @param _colorNo カラー番号
     */
    public void Init( int _no,int _colorNo, int _stageVersion )
    {
        // オブジェクトタイプの記憶
        mObjType = (OBJ_TYPE)_no;

        // Stored before any rotation can happen, because Rotation reads it to decide whether to
        // shift the object.
        mStageVersion = _stageVersion; 

        // Size and offset must be set before UpdateFourCorners, since the rectangle is built from
        // both.
        InitSize();
        InitGridPosOffset();

        // グリッド座標の取得
        UpdateFourCorners();

        // オブジェクトのサイズ決め
        mOverlapFrame.DimensionsX = StageEdit_Stage.GRID_SIZE.x * mSize.x;
        // Frame starts exactly size x cell size, for example 3 cells across for a rotating stick.
        // The frame-init Expand then positions it and sizes the collider from these dimensions.
        mOverlapFrame.DimensionsY = StageEdit_Stage.GRID_SIZE.y * mSize.y;
        
        // 手前に表示する
        mOverlapFrame.transform.SetLocalPositionZ(15.0f);

        // 全体の拡縮
        Expand(false,true);

        // カラーの変更
        ColorUpdate(_colorNo, true);
    }

    /// <summary>
    /// Dissolves the editor wrapper for the listed types: their parts move to this object's parent,
    /// or to its grandparent for BALL_LIGHT and BALOON, then the wrapper is destroyed. Other types
    /// keep the wrapper. This needs those ancestors to exist.
    /// </summary>
    public void ObjActive()
    {
        switch ( mObjType )
        {
            case OBJ_TYPE.BALL_LIGHT:
            case OBJ_TYPE.BALOON:
                for ( int i = 0;i < mObj.Length;++i)
                {
                    // Reparenting before Destroy keeps the parts alive, because destroying a
                    // GameObject also destroys its children.
                    mObj[i].transform.parent = this.transform.parent.parent;
                }

                // This resolves to Unity's static Object.Destroy, since a GameObject cannot bind
                // to this class's Destroy(bool).
                Destroy(this.gameObject);
            break;

            // ここにObject移動、削除
            case OBJ_TYPE.BALL:
            case OBJ_TYPE.BOX:
            case OBJ_TYPE.TRIANGLE:
            case OBJ_TYPE.FALLING_BAR:
            case OBJ_TYPE.BOX_LIGHT:
            case OBJ_TYPE.UNDER_LINE:
            case OBJ_TYPE.L:
            case OBJ_TYPE.CIRCLE:
            case OBJ_TYPE.HALF_CIRCLE:
                for (int i = 0; i < mObj.Length; ++i)
                {
                    mObj[i].transform.parent = this.transform.parent;
                }

                Destroy(this.gameObject);
            break;

            default:
            break;
        }
    }
       

    /**
     *  オブジェクトサイズ初期化
     */
    private void InitSize()
    {
        // Default footprint per type. Types not listed keep mSize at 0 x 0, which leaves the
        // overlap frame with no area.
        switch (mObjType)
        {
            case OBJ_TYPE.BALL:
            case OBJ_TYPE.SWITCH:
            case OBJ_TYPE.BOX:
            case OBJ_TYPE.TRIANGLE:
            case OBJ_TYPE.BALL_LIGHT:  
            case OBJ_TYPE.SPRING:
            case OBJ_TYPE.FALLING_BAR:
            case OBJ_TYPE.BOX_LIGHT:
            case OBJ_TYPE.UNDER_LINE:
            case OBJ_TYPE.L:
            case OBJ_TYPE.CIRCLE:
            case OBJ_TYPE.CURVE:
            case OBJ_TYPE.BALOON:
            case OBJ_TYPE.HALF_CIRCLE:
                mSize.x = 1;
                mSize.y = 1;
            break;
            case OBJ_TYPE.FAN:
                mSize.x = 1;
                mSize.y = 2;
            break;
            case OBJ_TYPE.MOVE_LINE:
                mSize.x = 2;
                mSize.y = 1;
            break;
            case OBJ_TYPE.MOVE_LINE_UP:
                mSize.x = 1;
                mSize.y = 2;
            break;
            case OBJ_TYPE.CROSS:
                mSize.x = 1;
                mSize.y = 1;
            break;
            case OBJ_TYPE.PISTON:
                mSize.x = 1;
                mSize.y = 2;
            break;
            case OBJ_TYPE.ROT_STICK:
                mSize.x = 3;
                mSize.y = 3;
            break;
            default:
            break;
        }      
    }

    /**
     *   グリッドオフセット初期化
     */
    private void InitGridPosOffset()
    {
        // Only the rotating stick is shifted. Its 3 x 3 area is offset one cell in each axis so
        // that it extends around its grid position.
        switch (mObjType)
        {
            // 回転棒は位置をずらす
            case OBJ_TYPE.ROT_STICK:
                mGridPosOffset.x = 1;
                mGridPosOffset.y = 1;
            break;

            // それ以外は変更しない
            default:
                mGridPosOffset.x = 0;
                mGridPosOffset.y = 0;
            break;

        }

    }

    /**
     *  グリッド座標を設定
     *
     *    @param _gridPos : オブジェクトの左下基準のグリッド座標
     */
    public void SetGridPos(StageEdit_Stage.GridData _gridPos)
    {
        // Recomputes the grid rectangle at once, so GetFourCorners() and GetSize() reflect the new
        // position without waiting for another change.
        mGridPos = _gridPos;
        UpdateFourCorners();
    }

    /**
     *   オブジェクトの四隅のワールド座標を取得
     */
    public VERTEX_POS GetVertexPos()
    {
        // Always recomputed from the live transform, so the result follows any movement made
        // elsewhere.
        UpdateVertexPos();
        return mVertexPos;
    }
    
    /**
     *   オブジェクトの四隅のワールド座標を更新
     */
    public void UpdateVertexPos()
    {
        // オブジェクトの現在位置
        mVertexPos.left = mVertexPos.right = transform.position.x;
        // Both edges start at the transform position, which is the centre of the anchor cell. Each
        // case then moves one edge back by half a cell plus the offset, and pushes the opposite
        // edge out by the size.
        mVertexPos.top = mVertexPos.bottom = transform.position.y;

        // オブジェクトの回転状態を考慮してオブジェクトの四隅を出す
        switch ( mRotNo )
        {
            case ROT_TYPE.UP:
                // UP: a 1 x 1 object at x has left = x - G/2 and right = x + G/2, where G is the
                // cell width. The box grows right and up by mSize.
                mVertexPos.right = mVertexPos.left -= StageEdit_Stage.GRID_SIZE.x * 0.5f + mGridPosOffset.x * StageEdit_Stage.GRID_SIZE.x;
                mVertexPos.right += mSize.x * StageEdit_Stage.GRID_SIZE.x;
                mVertexPos.top = mVertexPos.bottom -= StageEdit_Stage.GRID_SIZE.y * 0.5f + mGridPosOffset.y * StageEdit_Stage.GRID_SIZE.y;
                mVertexPos.top += mSize.y * StageEdit_Stage.GRID_SIZE.y;
                break;
            case ROT_TYPE.RIGHT:
                // RIGHT: width comes from mSize.y and height from mSize.x, growing right and
                // downward from half a cell above the centre.
                mVertexPos.right = mVertexPos.left -= StageEdit_Stage.GRID_SIZE.x * 0.5f + mGridPosOffset.x * StageEdit_Stage.GRID_SIZE.x;
                mVertexPos.right += mSize.y * StageEdit_Stage.GRID_SIZE.x;
                mVertexPos.top = mVertexPos.bottom += StageEdit_Stage.GRID_SIZE.y * 0.5f + mGridPosOffset.y * StageEdit_Stage.GRID_SIZE.y;
                mVertexPos.bottom -= mSize.x * StageEdit_Stage.GRID_SIZE.y;
                break;
            case ROT_TYPE.UNDER:       
                // UNDER: grows left and downward from half a cell right of and above the centre,
                // as UP mirrored through the anchor.
                mVertexPos.right = mVertexPos.left += StageEdit_Stage.GRID_SIZE.x * 0.5f + mGridPosOffset.x * StageEdit_Stage.GRID_SIZE.x;
                mVertexPos.left -= mSize.x * StageEdit_Stage.GRID_SIZE.x;
                mVertexPos.top = mVertexPos.bottom += StageEdit_Stage.GRID_SIZE.y * 0.5f + mGridPosOffset.y * StageEdit_Stage.GRID_SIZE.y;
                mVertexPos.bottom -= mSize.y * StageEdit_Stage.GRID_SIZE.y;
                break;
            case ROT_TYPE.LEFT:
                // LEFT: width from mSize.y and height from mSize.x, growing left and upward.
                mVertexPos.right = mVertexPos.left += StageEdit_Stage.GRID_SIZE.x * 0.5f + mGridPosOffset.x * StageEdit_Stage.GRID_SIZE.x;
                mVertexPos.left -= mSize.y * StageEdit_Stage.GRID_SIZE.x;
                mVertexPos.top = mVertexPos.bottom -= StageEdit_Stage.GRID_SIZE.y * 0.5f + mGridPosOffset.y * StageEdit_Stage.GRID_SIZE.y;
                mVertexPos.bottom += mSize.x * StageEdit_Stage.GRID_SIZE.y;
            break;
          
        }

        // Point 0 is the centre and points 1 to 4 run top-left, top-right, bottom-right,
        // bottom-left, giving OnDrawGizmos a visible outline.
        mGizmoPoints[0].x = transform.position.x;
        mGizmoPoints[0].y = transform.position.y;
        mGizmoPoints[1].x = mVertexPos.left;
        mGizmoPoints[1].y = mVertexPos.top;
        mGizmoPoints[2].x = mVertexPos.right;
        mGizmoPoints[2].y = mVertexPos.top;
        mGizmoPoints[3].x = mVertexPos.right;
        mGizmoPoints[3].y = mVertexPos.bottom;
        mGizmoPoints[4].x = mVertexPos.left;
        mGizmoPoints[4].y = mVertexPos.bottom;
    }

    /**
     *  オブジェクトの四隅(現在のオブジェクトの座標とサイズに応じて判定を取る)
     */
    private void UpdateFourCorners( )
    {
        // オブジェクトがグリッド上の左上から見てどの位置にいるか
        mFourCorners = GetFourCorners( mGridPos );
    }
    

    /// <summary>
    /// Builds the grid rectangle the object would cover at any given cell with its current rotation
    /// and size; rows increase downward. Example for a rotating stick, 3 x 3 with offset 1,1, at
    /// column 5 and row 5 facing UP: left 4, right 6, bottom 6, top 4. The returned object is the
    /// shared scratch instance, so a call with another position also changes what GetFourCorners()
    /// returns until UpdateFourCorners runs again.
    /// </summary>
    public RectOffset GetFourCorners(StageEdit_Stage.GridData _gridData)
    {
        // オブジェクトの回転状態を考慮してオブジェクトの四隅を出す
        switch (mRotNo)
        {
            case ROT_TYPE.UP:
                // UP anchors the left column and bottom row. The other cases anchor different
                // edges, so the object stays attached to its grid position as it turns.
                mFourCornersTemp.left = _gridData.horizontalNo - mGridPosOffset.x;
                mFourCornersTemp.bottom = _gridData.vertiaclNo + mGridPosOffset.y;
                mFourCornersTemp.right = mFourCornersTemp.left + (mSize.x - 1);
                mFourCornersTemp.top = mFourCornersTemp.bottom - (mSize.y - 1);

                break;
            case ROT_TYPE.RIGHT:
                // Sideways rotations swap the axes: mSize.y becomes the column span and mSize.x
                // the row span.
                mFourCornersTemp.left = _gridData.horizontalNo - mGridPosOffset.y;
                mFourCornersTemp.top = _gridData.vertiaclNo - mGridPosOffset.x;
                mFourCornersTemp.right = mFourCornersTemp.left + (mSize.y - 1);
                mFourCornersTemp.bottom = mFourCornersTemp.top + (mSize.x - 1);

                break;
            case ROT_TYPE.UNDER:
                mFourCornersTemp.right = _gridData.horizontalNo + mGridPosOffset.x;
                mFourCornersTemp.top = _gridData.vertiaclNo - mGridPosOffset.y;
                mFourCornersTemp.left = mFourCornersTemp.right - (mSize.x - 1);
                mFourCornersTemp.bottom = mFourCornersTemp.top + (mSize.y - 1);

                break;
            case ROT_TYPE.LEFT:
                mFourCornersTemp.right = _gridData.horizontalNo + mGridPosOffset.y;
                mFourCornersTemp.bottom = _gridData.vertiaclNo + mGridPosOffset.x;
                mFourCornersTemp.left = mFourCornersTemp.right - (mSize.y - 1);
                mFourCornersTemp.top = mFourCornersTemp.bottom - (mSize.x - 1);

            break;

        }

        // Returns the scratch instance itself, not a copy.
        return mFourCornersTemp ;
    }
    /// <summary>
    /// Returns the rectangle for the stored grid position, as last rebuilt by UpdateFourCorners.
    /// </summary>
    public RectOffset GetFourCorners()
    {
        return mFourCorners;
    }

    /**
     *  重なり判定用コライダーの取得
     */
    public GameObject GetHitCheck()
    {
        // Gives callers the overlap frame's object to test for overlaps with other pieces.
        return mOverlapFrame.gameObject;
    }

    /**
     *  エディットオブジェクトを回転
     */
    public void ObjRotation( int _num = 1, bool _reverse = false ,CallBackMethod _callback = null ,bool _delay = false)
    {
        // The callback is stored before branching, so the delayed path invokes whatever is stored
        // when the wait ends.
        mCallBack = _callback;

        // A delayed rotation changes nothing until DELAY_TIME passes. Queries made meanwhile still
        // see the old rotation and position.
        if ( _delay )
        {
            StartCoroutine( _Rotation( _num ,_reverse ,DELAY_TIME ) );
        }
        else
        {
            Rotation( _num, _reverse );
        }

        
    }
    /// <summary>
    /// Coroutine wrapper that waits and then rotates; this component must be active for it to run.
    /// </summary>
    private IEnumerator _Rotation(int _num,bool _reverse, float _waitTime)
    {
        yield return new WaitForSeconds(_waitTime);
        Rotation( _num, _reverse );
    }
    /// <summary>
    /// Applies _num quarter turns, clockwise by default or counter-clockwise when _reverse is set,
    /// then rebuilds the grid rectangle. BALOON never turns, but its callback still fires.
    /// </summary>
    private void Rotation(int _num,bool _reverse = false)
    {
        if (mObjType != OBJ_TYPE.BALOON)
        {
            for (int i = 0; i < _num; ++i)
            {
                if (_reverse)
                {
                    // Decrementing UP would fall below the first value, so it wraps to LEFT.
                    if (--mRotNo < ROT_TYPE.UP)
                    {
                        mRotNo = ROT_TYPE.LEFT;
                    }
                    transform.Rotate(0, 0, 90);
                }
                else
                {
                    // Forward steps run UP, RIGHT, UNDER, LEFT, then back to UP through the
                    // modulus.
                    mRotNo = (ROT_TYPE)((int)(mRotNo + 1) % (int)ROT_TYPE.MAX);
                    // 270 degrees about z is a quarter turn clockwise in screen terms, the
                    // opposite of the reverse branch's 90.
                    transform.Rotate(0, 0, 270);

                    // 通常回転の時は回転の中心がbase.transform.positionになるように回転してから移動させる
                    if (GetRotationType() == ROTATION_TYPE.NO_MOVE_ROTATION && mStageVersion != 0 )
                    {


                        // 回転後のオブジェクトのサイズ状態にしておいて、動かした数値を記録しておく
                        // 現在のグリッド座標からオブジェクトの回転角度に応じたグリッド座標を入れておき、マイナスすることで差分をとる
                        StageEdit_Stage.GridData gridData = mGridPos;
                        // The new rotation decides which edge absorbs the extent. Example: an
                        // expanded 2 x 2 box turning from UP to RIGHT lowers the row by 1, so the
                        // transform moves up one cell and mGridPos follows.
                        switch (mRotNo)
                        {
                            case ROT_TYPE.UP:
                                gridData.horizontalNo -= (mSize.x - 1);
                                break;
                            case ROT_TYPE.RIGHT:
                                gridData.vertiaclNo -= (mSize.y - 1);
                                break;
                            case ROT_TYPE.UNDER:
                                gridData.horizontalNo += (mSize.x - 1);
                                break;
                            case ROT_TYPE.LEFT:
                                gridData.vertiaclNo += (mSize.y - 1);
                                break;
                        }
                        // Rows count downward while world y goes up, so the row difference is
                        // negated before it becomes a world offset.
                        int _workHorizontalNo = gridData.horizontalNo - mGridPos.horizontalNo;
                        int _workVertilclNo = -(gridData.vertiaclNo - mGridPos.vertiaclNo);
                        Vector3 pos = transform.position + new Vector3(StageEdit_Stage.GRID_SIZE.x * _workHorizontalNo, StageEdit_Stage.GRID_SIZE.y * _workVertilclNo, 0);
                        transform.position = pos;

                        // Stored after moving the transform, so the grid position and the visual
                        // stay in step. Reverse rotation never applies this correction.
                        mGridPos = gridData;
                    }
                }

            }
            // Run once after all steps, since only the final rotation matters for the rectangle.
            UpdateFourCorners();
        }

        // Invoked even when no rotation happened, so callers can rely on it for every type.
        if (mCallBack != null)
        {
            mCallBack.Invoke();
        }

    }

 
    /**
     *  エディットオブジェクトの回転タイプを取得
     */
    private ROTATION_TYPE GetRotationType( )
    {
        // Maps each type to how it rotates. Types not listed get NONE, which Rotation treats like
        // NORMAL_ROTATION, with no position correction.
        switch ( mObjType )
        {
        // 回転無し
            case OBJ_TYPE.BALL:
            case OBJ_TYPE.BOX:
            case OBJ_TYPE.TRIANGLE:
            case OBJ_TYPE.CROSS:
            case OBJ_TYPE.BALL_LIGHT:
            case OBJ_TYPE.SPRING:
            case OBJ_TYPE.FALLING_BAR:
            case OBJ_TYPE.BOX_LIGHT:
            case OBJ_TYPE.UNDER_LINE:
            case OBJ_TYPE.L:
            case OBJ_TYPE.CIRCLE:
            case OBJ_TYPE.CURVE:
            case OBJ_TYPE.BALOON:
            case OBJ_TYPE.HALF_CIRCLE:

                // These types, all 1 x 1 by default, get the position correction in forward
                // rotation once the stage version is non-zero.
                return ROTATION_TYPE.NO_MOVE_ROTATION;

        // 通常回転
            case OBJ_TYPE.SWITCH:
            case OBJ_TYPE.MOVE_LINE:
            case OBJ_TYPE.PISTON:
            case OBJ_TYPE.FAN:
            case OBJ_TYPE.ROT_STICK:
            case OBJ_TYPE.MOVE_LINE_UP:

                return ROTATION_TYPE.NORMAL_ROTATION;
            
            default:
                break;
        }
        return ROTATION_TYPE.NONE;

    }

    /**
     *  エディットオブジェクトを拡大
     */
    public void ObjExpand( bool _delay = false, bool _init = false)
    {
        // With _delay the expansion happens after DELAY_TIME through a coroutine; otherwise it
        // happens now.
        if (_delay)
        {
            StartCoroutine(_Expand( DELAY_TIME, _init ));
        }
        else
        {
            Expand(_init);
        }

    }

    private IEnumerator _Expand(float _waitTime, bool _init )
    {
        yield return new WaitForSeconds(_waitTime);
        Expand( _init );
    }

    /// <summary>
    /// Grows the object by one step for its type. With _frameInit every helper is called with zero
    /// deltas, which only lays out the frame and collider; Init uses this. _init chooses a one-cell
    /// step instead of the normal two for line and piston types.
    /// </summary>
    private void Expand( bool _init, bool _frameInit = false)
    {

        switch (mObjType)
        {
            // ボール、スイッチ
            case OBJ_TYPE.BALL:
            case OBJ_TYPE.BOX:
            case OBJ_TYPE.TRIANGLE:
            case OBJ_TYPE.CROSS:
            case OBJ_TYPE.BALL_LIGHT:
            case OBJ_TYPE.SPRING:
            case OBJ_TYPE.FALLING_BAR:
            case OBJ_TYPE.BOX_LIGHT:
            case OBJ_TYPE.UNDER_LINE:
            case OBJ_TYPE.L:
            case OBJ_TYPE.CIRCLE:
            case OBJ_TYPE.CURVE:
            case OBJ_TYPE.BALOON:
            case OBJ_TYPE.HALF_CIRCLE:
                // オブジェクトの初期化
                if (_frameInit)
                {
                    // Zero deltas keep the size and only place the frame and set the collider from
                    // its current dimensions.
                    UpdateScaling(0, 0);
                }
                else
                {
                    // Adds one cell on both axes each call with no upper bound. A 1 x 1 box
                    // becomes 2 x 2, then 3 x 3.
                    UpdateScaling(1, 1);
                    ++mScalingNo;
                }
                break;
            // A fan is laid out once and never grows.
            case OBJ_TYPE.FAN:
                if (_frameInit)
                {
                    UpdateScaling(0, 0);
                }
                break;
            // 移動ライン
            case OBJ_TYPE.MOVE_LINE:
                if ( _frameInit )
                {
                    UpdateScalingMoveLine(0, 0);
                }
                else if ( _init )
                {
                    // An _init expansion adds one column, for example 2 x 1 to 3 x 1. The normal
                    // path adds two, for example 2 x 1 to 4 x 1, and counts both as scaling steps.
                    ++mScalingNo;
                    UpdateScalingMoveLine(1, 0);
                }
                else
                {
                    mScalingNo += 2;
                    UpdateScalingMoveLine(2, 0);
                }
                break;
            case OBJ_TYPE.MOVE_LINE_UP:
                if (_frameInit)
                {
                    UpdateScalingMoveLine(0, 0);
                }
                else if (_init)
                {
                    ++mScalingNo;
                    UpdateScalingMoveLine(0, 1);
                }
                else
                {
                    mScalingNo += 2;
                    UpdateScalingMoveLine(0, 2);
                }
                break;
            // ピストン
            case OBJ_TYPE.PISTON:
                if ( _frameInit )
                {

                    UpdateScalingPiston(0, 0);
                }
                else if ( _init)
                {
                    UpdateScalingPiston(0, 1);
                    ++mScalingNo;
                }
                else
                {
                    UpdateScalingPiston(0, 2);
                    mScalingNo += 2;
                }
                break;

            // スイッチ
            case OBJ_TYPE.SWITCH:
                // A switch can widen only once: further calls do nothing while mScalingNo is above
                // zero.
                if (_frameInit)
                {
                    UpdateScalingSwitch(0);
                }
                else if (mScalingNo == 0)
                {
                    UpdateScalingSwitch(1);
                    ++mScalingNo;
                }
                break;

            // 回転棒
            case OBJ_TYPE.ROT_STICK:
                if( _frameInit)
                {
                    UpdateScalingRotStick(0,0);
                }
                else
                {
                    // Grows two cells per axis per step, one on each side, yet counts as a single
                    // scaling step. A 3 x 3 stick becomes 5 x 5.
                    UpdateScalingRotStick(2, 2);
                    ++mScalingNo;
                }
                break;

            // 入りません
            default:
                break;

        }
    }

    /**
     *  エディットオブジェクトを縮小
     */
    public void ObjReduction(bool _cancel = false, bool _delay = false)
    {
        // Mirrors ObjExpand: either shrink now or after DELAY_TIME.
        if (_delay)
        {
            StartCoroutine(_Reduction( _cancel, DELAY_TIME));

        }
        else
        {
            Reduction(_cancel);
        }
    }

    private IEnumerator _Reduction(bool _cancel = false , float _waitTime = 0.0f )
    {
        yield return new WaitForSeconds(_waitTime);
        Reduction(_cancel);
    }
    /// <summary>
    /// Undoes one expansion step per type with the opposite deltas. _cancel removes a two-cell step
    /// from line and piston types instead of a one-cell step. Nothing happens when mScalingNo is
    /// zero, and a fan never shrinks.
    /// </summary>
    private void Reduction(bool _cancel = false)
    {
        // 拡大が一回以上してたら
        if (mScalingNo > 0)
        {
            // オブジェクトごとの縮小
            switch (mObjType)
            {
                // ボール、スイッチ、ボックス
                case OBJ_TYPE.BALL:
                case OBJ_TYPE.BOX:
                case OBJ_TYPE.TRIANGLE:
                case OBJ_TYPE.CROSS:
                case OBJ_TYPE.BALL_LIGHT:
                case OBJ_TYPE.SPRING:
                case OBJ_TYPE.FALLING_BAR:
                case OBJ_TYPE.BOX_LIGHT:
                case OBJ_TYPE.UNDER_LINE:
                case OBJ_TYPE.L:
                case OBJ_TYPE.CIRCLE:
                case OBJ_TYPE.CURVE:
                case OBJ_TYPE.BALOON:
                case OBJ_TYPE.HALF_CIRCLE:
                    // Removes one cell from each axis, the reverse of a simple-type Expand.
                    UpdateScaling(-1, -1);
                    --mScalingNo;
                    break;
                case OBJ_TYPE.FAN:
                break;
                // 移動ライン
                case OBJ_TYPE.MOVE_LINE:
                    if ( _cancel )
                    {
                        // Takes away two columns and two scaling steps, matching a normal,
                        // non-init expansion.
                        UpdateScalingMoveLine(-2, 0);
                        mScalingNo -= 2;
                    }
                    else
                    {
                        UpdateScalingMoveLine(-1, 0);
                        --mScalingNo;
                    }
                    break;
                case OBJ_TYPE.MOVE_LINE_UP:
                    if (_cancel)
                    {
                        UpdateScalingMoveLine(0, -2);
                        mScalingNo -= 2;
                    }
                    else
                    {
                        UpdateScalingMoveLine(0, -1);
                        --mScalingNo;
                    }
                    break;
                // ピストン
                case OBJ_TYPE.PISTON:
                    if ( _cancel )
                    {
                        UpdateScalingPiston(0,-2);
                        mScalingNo -= 2;
                    }
                    else
                    {
                        UpdateScalingPiston(0,-1);
                        --mScalingNo;
                    }
                    break;

                // スイッチ
                case OBJ_TYPE.SWITCH:
                    UpdateScalingSwitch(-1);
                    --mScalingNo;
                    break;

                // 回転棒
                case OBJ_TYPE.ROT_STICK:
                    // Matches the stick's Expand: four cells total per axis pair and a single
                    // counter step.
                    UpdateScalingRotStick(-2, -2);
                    --mScalingNo;
                    break;

                // 入りません
                default:
                    break;

            }
        }
    }

    /**
     *  拡大
     */
    private void UpdateScaling( int _x, int _y )
    {
        // 当たり判定フレーム     
        mObjAnchor.transform.Translate(StageEdit_Stage.GRID_SIZE.x * _x * 0.5f, StageEdit_Stage.GRID_SIZE.y * _y * 0.5f, 0);
        mObjAnchor.transform.AddLocalScale(_x,_y,0f);

        // The frame grows by whole cells and the collider is resized to match it. The shared
        // CalcManager vector is only a scratch value and is overwritten by the next user.
        mOverlapFrame.DimensionsX += StageEdit_Stage.GRID_SIZE.x * _x;
        mOverlapFrame.DimensionsY += StageEdit_Stage.GRID_SIZE.y * _y;
        CalcManager.mCalcVector3.x = mOverlapFrame.DimensionsX;
        CalcManager.mCalcVector3.y = mOverlapFrame.DimensionsY;
        CalcManager.mCalcVector3.z = 1.0f;
        mCollider.size = CalcManager.mCalcVector3;

        // The frame is offset by half its extra size, so its first cell stays centred on the
        // object's origin. Two cells wide gives a local x of G/2.
        mOverlapFrame.transform.SetLocalPositionX((mOverlapFrame.DimensionsX - StageEdit_Stage.GRID_SIZE.x) * 0.5f);
        mOverlapFrame.transform.SetLocalPositionY((mOverlapFrame.DimensionsY - StageEdit_Stage.GRID_SIZE.y) * 0.5f);
        mSize.x += _x;
        mSize.y += _y;
        UpdateFourCorners();

    }


    /**
     *  ピストンの拡縮
     */
    private void UpdateScalingPiston(int _x, int _y)
    {

        // 横には広がらないので、大きさが変わらないようにする
        mObjAnchor.transform.AddLocalScale(_y, _x, 0f);
        // The anchor's scale arguments are passed y first, so that the piston's growth follows the
        // y delta.
        mOverlapFrame.DimensionsX += StageEdit_Stage.GRID_SIZE.x * _x;
        mOverlapFrame.DimensionsY += StageEdit_Stage.GRID_SIZE.y * _y;
        
        CalcManager.mCalcVector3.x = mOverlapFrame.DimensionsX;
        CalcManager.mCalcVector3.y = mOverlapFrame.DimensionsY;
        CalcManager.mCalcVector3.z = 1.0f;
        mCollider.size = CalcManager.mCalcVector3;

        mOverlapFrame.transform.SetLocalPositionX((mOverlapFrame.DimensionsX - StageEdit_Stage.GRID_SIZE.x) * 0.5f);
        mOverlapFrame.transform.SetLocalPositionY((mOverlapFrame.DimensionsY - StageEdit_Stage.GRID_SIZE.y) * 0.5f);
        mSize.x += _x;
        mSize.y += _y;
        UpdateFourCorners();

        // Re-aligns the first part with the second after resizing, which requires mObj to hold at
        // least two entries.
        mObj[0].transform.position = mObj[1].transform.position;
    }

    /**
     *  移動ラインの拡縮
     */
    private void UpdateScalingMoveLine(int _x, int _y)
    {

        // Only the frame, collider, size and rectangle change. Line parts are not scaled here.
        mOverlapFrame.DimensionsX += StageEdit_Stage.GRID_SIZE.x * _x;
        mOverlapFrame.DimensionsY += StageEdit_Stage.GRID_SIZE.y * _y;
       
        CalcManager.mCalcVector3.x = mOverlapFrame.DimensionsX;
        CalcManager.mCalcVector3.y = mOverlapFrame.DimensionsY;
        CalcManager.mCalcVector3.z = 1.0f;
        mCollider.size = CalcManager.mCalcVector3;

        mOverlapFrame.transform.SetLocalPositionX((mOverlapFrame.DimensionsX - StageEdit_Stage.GRID_SIZE.x) * 0.5f);
        mOverlapFrame.transform.SetLocalPositionY((mOverlapFrame.DimensionsY - StageEdit_Stage.GRID_SIZE.y) * 0.5f);
        mSize.x += _x;
        mSize.y += _y;
        UpdateFourCorners();
    }


    /**
     *  スイッチの拡縮
     */
    private void UpdateScalingSwitch(int _x)
    {
        // オブジェクトのアンカーを移動拡大
        mObjAnchor.transform.Translate(StageEdit_Stage.GRID_SIZE.x * _x * 0.5f, StageEdit_Stage.GRID_SIZE.y*(_x*0.5f) * 0.5f, 0);
        // The anchor gains a full cell of scale in x but half in y, and moves half and a quarter
        // cell to match.
        mObjAnchor.transform.AddLocalScale(_x, _x*0.5f, 0f);

        // 当たり判定フレーム     
        mOverlapFrame.DimensionsX += StageEdit_Stage.GRID_SIZE.x * _x;

        // The frame only widens, so the collider keeps its height and mSize.y is untouched.
        CalcManager.mCalcVector3.x = mOverlapFrame.DimensionsX;
        CalcManager.mCalcVector3.y = mOverlapFrame.DimensionsY;
        CalcManager.mCalcVector3.z = 1.0f;
        mCollider.size = CalcManager.mCalcVector3;

        mOverlapFrame.transform.SetLocalPositionX((mOverlapFrame.DimensionsX - StageEdit_Stage.GRID_SIZE.x) * 0.5f);
        mOverlapFrame.transform.SetLocalPositionY((mOverlapFrame.DimensionsY - StageEdit_Stage.GRID_SIZE.y) * 0.5f);
        mSize.x += _x;
        UpdateFourCorners();

    }

    /**
     *   回転棒の拡縮
     */
    private void UpdateScalingRotStick(int _x, int _y)
    {

        // The stick grows symmetrically, so its frame must stay centred on the pivot cell.
        mOverlapFrame.DimensionsX += StageEdit_Stage.GRID_SIZE.x * _x;
        mOverlapFrame.DimensionsY += StageEdit_Stage.GRID_SIZE.y * _y;
        
        CalcManager.mCalcVector3.x = mOverlapFrame.DimensionsX;
        CalcManager.mCalcVector3.y = mOverlapFrame.DimensionsY;
        CalcManager.mCalcVector3.z = 1.0f;
        mCollider.size = CalcManager.mCalcVector3;

        // Integer halving: a delta of 2 moves the offset by one cell, a delta of -2 moves it back,
        // and 0 leaves it alone.
        mGridPosOffset.x += _x / 2;
        mGridPosOffset.y += _y / 2;


        // Subtracting the offset keeps the frame centred. At 3 x 3 with offset 1 the local x is
        // (3G - G)/2 - G = 0, and at 5 x 5 with offset 2 it is again 0.
        mOverlapFrame.transform.SetLocalPositionX((mOverlapFrame.DimensionsX - StageEdit_Stage.GRID_SIZE.x) * 0.5f - mGridPosOffset.x * StageEdit_Stage.GRID_SIZE.x);
        mOverlapFrame.transform.SetLocalPositionY((mOverlapFrame.DimensionsY - StageEdit_Stage.GRID_SIZE.y) * 0.5f - mGridPosOffset.y * StageEdit_Stage.GRID_SIZE.y);
        mSize.x += _x;
        mSize.y += _y;


        // スプライトの拡縮
        mObj[0].GetComponent<tk2dSlicedController>().DimensionsX += StageEdit_Stage.GRID_SIZE.x * _x;
        // The stick sprite and its 2D collider widen by the same number of cells as the frame, but
        // their height is left alone.
        CalcManager.mCalcVector2 = mObj[0].GetComponent<BoxCollider2D>().size;
        CalcManager.mCalcVector2.x += StageEdit_Stage.GRID_SIZE.x * _x;
        mObj[0].GetComponent<BoxCollider2D>().size = CalcManager.mCalcVector2;

        UpdateFourCorners();


    }

    /**
     *  エディットオブジェクトを破棄
     */
    public void Destroy( bool _delay = false )
    {
        // Full frame opacity is set immediately, even when removal is delayed.
        mOverlapFrame.ColorA = 1.0f;

        // A coroutine is used on both paths; without _delay the wait is zero seconds.
        StartCoroutine(_Destroy( _delay == false ? 0 : DELAY_TIME));
    }

    private IEnumerator _Destroy(float _waitTime)
    {
        yield return new WaitForSeconds(_waitTime);

        // Qualified call to Unity's static destroy, not this class's Destroy(bool).
        UnityEngine.Object.Destroy(this.gameObject);
    }

    /**
     *  オブジェクトフレームを非表示
     */
    public void ShowOverlapFrame(bool _flg)
    {
        // Shows or hides only the overlap frame; the object's collider and parts are unaffected.
        mOverlapFrame.gameObject.SetActive(_flg);
    }

  
    /**
     *  エディットオブジェクトのサイズを正規化
     *    ＊ゲーム開始前にに回転棒を正規のサイズに戻す
     */
    public void NormalizeSize( )
    {
        // Only the rotating stick changes: its sprite shrinks back to one cell wide and half its
        // current height, and its 2D collider back to one cell wide.
        switch ( mObjType )
        {
            // ボール、スイッチ、ボックス
            case OBJ_TYPE.BALL:
            case OBJ_TYPE.SWITCH:
            case OBJ_TYPE.BOX:
            case OBJ_TYPE.TRIANGLE:
            case OBJ_TYPE.MOVE_LINE:
            case OBJ_TYPE.CROSS:
            case OBJ_TYPE.PISTON:
            case OBJ_TYPE.BALL_LIGHT:
            case OBJ_TYPE.FAN:
            case OBJ_TYPE.SPRING:
            case OBJ_TYPE.FALLING_BAR:
            case OBJ_TYPE.BOX_LIGHT:
            case OBJ_TYPE.UNDER_LINE:
            case OBJ_TYPE.L:
            case OBJ_TYPE.CIRCLE:
            case OBJ_TYPE.CURVE:
            case OBJ_TYPE.BALOON:
            case OBJ_TYPE.HALF_CIRCLE:
            case OBJ_TYPE.MOVE_LINE_UP:
                break;
            // 回転棒
            case OBJ_TYPE.ROT_STICK:
                mObj[0].GetComponent<tk2dSlicedController>().DimensionsX      = StageEdit_Stage.GRID_SIZE.x;
                // Halves whatever the current height is, so the result depends on how many times
                // this has run.
                mObj[0].GetComponent<tk2dSlicedController>().DimensionsY      = mObj[0].GetComponent<tk2dSlicedController>().DimensionsY / 2;
                CalcManager.mCalcVector2 = mObj[0].GetComponent<BoxCollider2D>().size;
                CalcManager.mCalcVector2.x = StageEdit_Stage.GRID_SIZE.x;
                mObj[0].GetComponent<BoxCollider2D>().size = CalcManager.mCalcVector2;
        
                break;

            // 入りません
            default:
                break;

        }
    }

    /**
     *  オブジェクトのグリッド上での位置を取得
     */
    public StageEdit_Stage.GridData GetGridPos()
    {
        // Returned by value, so editing the result does not move the object; use SetGridPos for
        // that.
        return mGridPos;
    }

    /**
     *  オブジェクトのサイズを取得
     *    ＊拡大したらこの値が更新される
     */
    public OBJ_DATA GetSize( bool _local = false )
    {
        // The local size ignores rotation: a 2 x 1 line turned RIGHT still reports 2 x 1 here.
        if ( _local )
        {
            return mSize;
        }

        // Rotated footprint read from the grid rectangle: the same line turned RIGHT spans one
        // column and two rows, so it reports 1 x 2.
        mSizeTemp.x = mFourCorners.right - mFourCorners.left + 1;
        mSizeTemp.y = mFourCorners.bottom - mFourCorners.top + 1;

        return mSizeTemp;
    }

    /**
     *  オブジェクトの種類を取得
     */
    public int GetObjType( )
    {
        // Same numeric value that Init received.
        return (int)mObjType;
    }

    /**
     *  オブジェクトの拡縮番号を取得
     */
    public int GetScalingNo()
    {
        return mScalingNo;
    }

    /**
     *  オブジェクトの回転番号を取得
     */
    public int GetRotNo( )
    {
        return (int)mRotNo;
    }

    /**
     *  オブジェクトの色番号を取得
     */
    public int GetColorNo()
    {
        return mColorNo;
    }

    /// <summary>
    /// Zero disables the position correction in forward rotation; other values enable it.
    /// </summary>
    public void SetStageVersion( int _version )
    {
        mStageVersion = _version;
    }
    /// <summary>
    /// Sets a non-zero version, so forward rotations from now on apply the position correction.
    /// </summary>
    public void ConvertDifferentVersionStage()
    {
        mStageVersion = 1;
    }


    /// <summary>
    /// Returns the serialized parts array itself, not a copy.
    /// </summary>
    public GameObject[] GetObj()
    {
        return mObj;
    }

    /**
     *  色変更
     */
    public void ColorUpdate(int _no, bool _init = false )
    {
        // The index must be valid in both FRAME_COLOR and BLOCK_COLOR, since both are indexed with
        // it.
        mColorNo = _no;

        mOverlapFrame.SpriteColor = StageEditDataManager.FRAME_COLOR[mColorNo];

        if ( _init == true )
        {
            // スプライトの配色
            mSpriteList = GetComponentsInChildren<tk2dSprite>();
            // The first call snapshots every child sprite's colour and texture name. This must
            // happen before any non-init call, which reads these arrays.
            mSpriteListDefColor = new Color[mSpriteList.Length];
            mSpriteListDefName = new string[mSpriteList.Length];
            for (int i = 0; i < mSpriteListDefColor.Length; ++i)
            {
                mSpriteListDefColor[i] = mSpriteList[i].color;
            }
            for (int i = 0; i < mSpriteList.Length; ++i)
            {
                mSpriteListDefName[i] = mSpriteList[i].GetTextureName();
            }
        }
        else
        {
            // Later calls first restore each sprite's original colour and texture. This undoes
            // earlier tinting and swaps to white textures, so colours do not build up across
            // changes.
            for (int i = 0; i < mSpriteList.Length; ++i)
            {
                mSpriteList[i].color = mSpriteListDefColor[i];
            }
            for (int i = 0; i < mSpriteList.Length; ++i)
            {
                // Only sprites whose texture changed are reset, looked up again by their saved
                // name.
                if (mSpriteList[i].GetTextureName() != mSpriteListDefName[i])
                {
                    mSpriteList[i].spriteId = mSpriteList[i].GetSpriteIdByName(mSpriteListDefName[i]);
                }
            }

        }
            
        // A sprite gets the block colour here only when Check returns true. Check may have tinted
        // other sprites already while returning false.
        foreach (tk2dSprite sprite in mSpriteList)
        {
            // Null entries, such as sprites destroyed since caching, are skipped.
            if ( !Check(sprite, _no) )
            {
                continue;
            }

            sprite.color = StageEditDataManager.BLOCK_COLOR[_no];
        }
    }
    
    // 例外処理等色替えしない
    private bool Check(tk2dSprite _sprite,int _no)
    {
        // Decides per sprite whether ColorUpdate should tint it, and tints some sprites itself. It
        // returns true only for the pure-white case below.
        if ( _sprite == null )
        {
            return false;

        }
        // For these two sprite ids the texture is swapped to the same name with _white appended,
        // and the sprite is then tinted by the caller.
        if ( (_sprite.spriteId == 2 || _sprite.spriteId == 29) )
        {
            if ( _sprite.color == Color.white )
            {
                _sprite.spriteId = _sprite.GetSpriteIdByName(_sprite.GetTextureName() + "_white");
                return true;
            }
        }

        // For the following ids the sprite is tinted directly when its red channel passes the
        // comparison with the grey reference, and the method still returns false.
        if (_sprite.spriteId ==4 )
        {
            Color color = _sprite.color;
            if ( ( color.r - AnotherColor.r ) < 0.01f )
            {
                _sprite.color = StageEditDataManager.BLOCK_COLOR[_no];
            }
        }

        if ( _sprite.spriteId == 6 )
        {
            Color color = _sprite.color;
            if ( ( color.r - AnotherColor.r ) < 0.01f )
            {
                _sprite.color = StageEditDataManager.BLOCK_COLOR[_no];
            }
        }
        if (_sprite.spriteId == 22)
        {
            Color color = _sprite.color;
            if ((color.r - AnotherColor.r) < 0.01f)
            {
                _sprite.color = StageEditDataManager.BLOCK_COLOR[_no];
            }
        }
        if ( _sprite.spriteId == 31 )
        {
            Color color = _sprite.color;
            if ( ( color.r - AnotherColor.r ) < 0.01f )
            {
                 _sprite.color = StageEditDataManager.BLOCK_COLOR[_no];
            }
        }

        // 救援の箱
        if ( _sprite.spriteId == 8 )
        {
            Color color = _sprite.color;
            if ((color.r - AnotherColor.r) < 0.01f)
            {
                _sprite.color = StageEditDataManager.BLOCK_COLOR[_no];
            }
        }
        
        if (_sprite.spriteId == 9)
        {
            Color color = _sprite.color;
            if ((color.r - AnotherColor.r) < 0.01f)
            {
                _sprite.color = StageEditDataManager.BLOCK_COLOR[_no];
            }
        }
        if (_sprite.spriteId == 32)
        {
            if ((_sprite.color.r - AnotherColor.r) < 0.01f)
            {
                _sprite.color = StageEditDataManager.BLOCK_COLOR[_no];
            }
        }

            // Reached by every sprite not handled by the white-texture case, including those
            // already tinted above.
            return false;
    }

    // gizmosの描画
    void  OnDrawGizmos()
    {

        // Draws the last points computed by UpdateVertexPos. Until that has run they all sit at
        // the origin.
        if ( mGizmoPoints != null )
        {
            Gizmos.color = Color.red;

            for ( int i = 0;i < mGizmoPoints.Length;++i )
            {
                CalcManager.mCalcVector3 = mGizmoPoints[i];
                CalcManager.mCalcVector3.z = transform.position.z;
                // Each point is drawn as a small red wire box at the object's depth, so the
                // corners show up in the scene view.
                Gizmos.DrawWireCube(CalcManager.mCalcVector3, new Vector3(10, 10, 1));
            }
        }
    }



}
