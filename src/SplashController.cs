using UnityEngine;

public class SplashController : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		Invoke("LoadGame", 1);
	}

	void LoadGame()
	{
		Application.LoadLevel("_menu");
	}
}
