/*
 * Draws a string as a row of tk2d sprites, one per character, centred on this object. Sprites are
 * created from mNumberPref only when the string is longer than any before, and are kept in mNumber
 * for reuse. Sprites beyond the current length are hidden rather than destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 数字をスプライトで並べて表示する
/// </summary>
public class NumberSpriteManager : MonoBehaviour
{
	public enum FONT_TYPE{
		NORMAL,
		/// <summary>
		/// SetNumber treats this value as "keep the current font".
		/// </summary>
		MAX,		// 今のフォントのまま
	}

	static readonly string[] FONT_NAME = { "number_" };

	[SerializeField][Header("数字スプライト")]
	tk2dSprite mNumberPref;

	[SerializeField][Header("フォント")]
	FONT_TYPE mFontType = FONT_TYPE.NORMAL;

	[SerializeField][Header("文字間隔")]
	float mSpace = 30f;

	[SerializeField][Header("大きさ")]
	float mScale = 1f;

	List<tk2dSprite> mNumber = new List<tk2dSprite>();

	/// <summary>
	/// _num の文字を中央揃えで並べる。_space,_scale は負なら今のまま、FONT_TYPE.MAX はフォントを変えない
	/// </summary>
	public void SetNumber(string _num, float _space = -1f, float _scale = -1f, FONT_TYPE _type = FONT_TYPE.MAX)
	{
		if(_space >= 0f) mSpace = _space;
		if(_scale >= 0f) mScale = _scale;
		if(_type != FONT_TYPE.MAX) mFontType = _type;

		while(mNumber.Count < _num.Length)
		{
			tk2dSprite sprite = Instantiate(mNumberPref);
			sprite.transform.SetParent(transform);
			mNumber.Add(sprite);
		}

		for(int i = 0; i < mNumber.Count; i++)
		{
			mNumber[i].gameObject.SetActive(i < _num.Length);
			if(i >= _num.Length) continue;

			// The sprite name is the font prefix followed by the character itself, so every
			// character shown needs a sprite of that name.
			mNumber[i].SetSprite(FONT_NAME[(int)mFontType] + _num[i]);
			// Centred layout: 3 characters sit at -1, 0 and 1 times mSpace*mScale; 2 characters
			// sit at -0.5 and 0.5.
			mNumber[i].transform.SetLocalPosition((i - (_num.Length - 1) * 0.5f) * mSpace * mScale, 0f, 0f);
			mNumber[i].transform.localScale = Vector3.one * mScale;
		}
	}
}
