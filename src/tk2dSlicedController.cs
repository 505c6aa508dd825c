/*
 * Wraps the tk2dSlicedSprite on the same object, fetched on first use and cached, and exposes its
 * width, height, color and alpha.
 */
using UnityEngine;

/// <summary>
/// tk2dSlicedSprite の操作
/// </summary>
public class tk2dSlicedController : MonoBehaviour
{
	private tk2dSlicedSprite mSprite;

	private tk2dSlicedSprite Sprite
	{
		get {
			if(mSprite == null)
				mSprite = GetComponent<tk2dSlicedSprite>();
			return mSprite;
		}
	}

	// 横幅
	public float DimensionsX
	{
		get { return Sprite.dimensions.x; }
		set {
			// Because dimensions is a Vector2 value, one axis is changed on a copy that is then
			// assigned back, leaving the other axis as it was.
			Vector2 size = Sprite.dimensions;
			size.x = value;
			Sprite.dimensions = size;
		}
	}

	// 縦幅
	public float DimensionsY
	{
		get { return Sprite.dimensions.y; }
		set {
			Vector2 size = Sprite.dimensions;
			size.y = value;
			Sprite.dimensions = size;
		}
	}

	// 色
	public Color SpriteColor
	{
		get { return Sprite.color; }
		set { Sprite.color = value; }
	}

	// 透明度
	public float ColorA
	{
		get { return Sprite.color.a; }
		set {
			Color color = Sprite.color;
			color.a = value;
			Sprite.color = color;
		}
	}
}
