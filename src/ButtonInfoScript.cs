using UnityEngine;

[ExecuteInEditMode]
public class ButtonInfoScript : MonoBehaviour
{

	// Update is called once per frame
	void Update()
	{
		SizeUtils.PutInBottomLeft(gameObject, 0.05f, 0.05f);
	}

	void OnMouseUp()
	{
		Application.LoadLevel("_about");
	}
}
