/*
 * Finds a ball sprite by name in one linear pass, noting the WhiteBall sprite along the way.
 */
using UnityEngine;

// ボール画像のデータ
public class BallSpriteData : MonoBehaviour
{
	// ボール画像 (Define.BALL_NUM 個)
	[SerializeField, Header("ボール画像")]
	private Sprite[] mBallSprite;

	// 名前がない時のボール
	private const string DEFAULT_BALL_NAME = "WhiteBall";

	// 名前のボール画像を返す (見つからない時は白いボール)
	public Sprite GetBallSprite(string _name)
	{
		Sprite defaultSprite = null;
		for(int i = 0; i < mBallSprite.Length; ++i) {
			if(mBallSprite[i].name == _name)
				return mBallSprite[i];
			if(mBallSprite[i].name == DEFAULT_BALL_NAME)
				defaultSprite = mBallSprite[i];
		}
		// When _name is absent, the WhiteBall sprite is returned, or null if neither name is in
		// the array.
		return defaultSprite;
	}
}
