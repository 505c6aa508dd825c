/*
 * Tints the serialized text label and lock sprite grey when DontUnlock is called.
 */
using UnityEngine;

public class EditSelect_Lock : MonoBehaviour
{
	[Header("1000P")]
	[SerializeField]
	private TextMesh mText;

	[SerializeField]
	[Header("鍵画像")]
	private tk2dSpriteController mLock;

	public void DontUnlock()
	{
		this.mText.color = Color.gray;
		// Greys the sprite with the same colour so label and lock match.
		this.mLock.SpriteColor = Color.gray;
	}
}
