using UnityEngine;

public class Scene_Loading : MonoBehaviour
{
	void Awake()
	{
		// Loads the main scene as soon as this scene wakes, replacing it.
		Application.LoadLevel( "Scene_Main" );
	}
}
