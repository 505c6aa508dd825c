//--------------------------
// エディットステージで使用するオブジェクトボタンの処理
//--------------------------

using UnityEngine;

/// <summary>
/// Marker component. The manager uses only its transform and game object.
/// </summary>
public class StageEdit_ObjButton : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
