/*
 * Generic base that gives each MonoBehaviour type one lazily found instance. Instance caches the
 * first T found among loaded objects, and when there is none it creates a new GameObject named
 * after the type with T added.
 */
using UnityEngine;

/// <summary>
/// シングルトンの基底クラス
/// Instance はロード済みのオブジェクトから T を探し、無ければ作る
/// </summary>
public class SingletonCustom<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T mInstance;

	public static T Instance
	{
		get {
			// 破棄済みなら探し直す
			if(mInstance == null) {
				mInstance = (T)FindObjectOfType(typeof(T));
				if(mInstance == null) {
					mInstance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return mInstance;
		}
	}
}
