using UnityEngine;

/// <summary>
/// tk2d のボタンの絵の操作
/// </summary>
public class tk2dButtonController : MonoBehaviour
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

	// ボタンの絵の名前
	public string TextureName
	{
		get { return Sprite.GetTextureName(); }
		set { Sprite.SetSprite(value); }
	}
}
