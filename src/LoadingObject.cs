/*
 * Each time this object is enabled, it picks one of five loading sprites by a weighted random
 * roll.
 */
using UnityEngine;

public class LoadingObject : MonoBehaviour
{
	[SerializeField]
	private tk2dSpriteController mSprite;

	// 登場割合
	private int mCreateRand;
	private int[] CREATE_PERCENT = { 70, 80, 85, 88, 100 };

	// Use this for initialization
	void Start ()
	{
	
	}

	void OnEnable()
	{
		mCreateRand = Random.Range( 0, 100 );

		Debug.Log( "mCreateRand = " + mCreateRand );

		for(int i=0; i<CREATE_PERCENT.Length; ++i) {
			// Random.Range with int bounds gives 0 to 99, and the first threshold at or above the
			// roll wins. For example, 75 picks index 1, so the sprite is "loading_obj_1".
			if( mCreateRand <= CREATE_PERCENT[i] ) {
				Debug.Log( "Create No = " + i );
				mSprite.TextureName = "loading_obj_" + i;
				break;
			}
		}
	}
}
