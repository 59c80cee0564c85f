using UnityEngine;

public class SettingsController : MonoBehaviour
{
	// when back is pressed, settings are closed and main menu is loaded now
	public void OnBack()
	{
		Application.LoadLevel("_menu");
	}
}
