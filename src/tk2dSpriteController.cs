/*
 * Wraps the tk2dSprite on the same object, fetched on first use and cached, and gives access to
 * its color and to the shown sprite by name.
 */
using UnityEngine;

/// <summary>
/// tk2dSprite の操作
/// </summary>
public class tk2dSpriteController : MonoBehaviour
{
	private tk2dSprite mSprite;

	private tk2dSprite Sprite
	{
		get {
			if(mSprite == null)
				mSprite = GetComponent<tk2dSprite>();
			return mSprite;
		}
	}

	// 色
	public Color SpriteColor
	{
		get { return Sprite.color; }
		set { Sprite.color = value; }
	}

	// 表示する絵の名前
	public string TextureName
	{
		get { return Sprite.GetTextureName(); }
		set { Sprite.SetSprite(value); }
	}
}
