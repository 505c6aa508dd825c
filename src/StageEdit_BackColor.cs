/*
 * A background-color button: it holds a color index and tints its panel. When clicked, it sends
 * that index to a target object through SendMessage("ClickBackColor").
 */
using UnityEngine;

public class StageEdit_BackColor : MonoBehaviour
{
	/// <summary>
	/// Its SpriteColor is both the shown color and the value GetColor returns.
	/// </summary>
	[SerializeField, Header("色パネル")]
	private tk2dSpriteController mColorPanel;

	// メソッドを呼び出すゲームオブジェクト
	private GameObject mSendTarget;

	// カラーNo
	private int mColorNo;

	// メソッドを呼び出すゲームオブジェクトを結ぶ
	public void SetSendTarget( GameObject _target ) { mSendTarget = _target; }

	// カラー番号をセットする
	public void SetColorNo( int _no ) { mColorNo = _no; }

	// 色をセットする
	public void SetColor( Color _color ) { mColorPanel.SpriteColor = _color; }

	// 背景色ボタンをクリックしたとき
	public void ClickBackColor() { mSendTarget.SendMessage( "ClickBackColor", mColorNo ); }

	// 色を受け取る
	public Color GetColor() { return mColorPanel.SpriteColor; }
}
