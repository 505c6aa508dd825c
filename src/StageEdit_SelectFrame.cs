//----------------------
// 選択フレームの処理
//----------------------

using UnityEngine;

/// <summary>
/// Sizes the sliced selection frame to cover a given number of grid cells plus a fixed margin.
/// </summary>
public class StageEdit_SelectFrame : MonoBehaviour
{
	[SerializeField, Header("フレーム")]
	private tk2dSlicedController mFrame;

	// 何もないときの左右上下の大きさ
	private Vector2 FRAME_SIZE = new Vector2( 4, 4 );

	// フレームのサイズをセットする。
	public void SetFrameSize(int _x, int _y)
	{
		// Width is GRID_SIZE.x per cell plus 4. For example, 2 cells give twice GRID_SIZE.x, plus
		// 4.
		mFrame.DimensionsX = ( StageEdit_Stage.GRID_SIZE.x * _x ) + FRAME_SIZE.x;
		mFrame.DimensionsY = ( StageEdit_Stage.GRID_SIZE.y * _y ) + FRAME_SIZE.y;
	}
}
