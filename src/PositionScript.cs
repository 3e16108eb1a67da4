/*
 * Positions the object at Awake by converting screen pixels to world space. Each flag replaces
 * width or height with the full screen size, and zIndex is the distance from the main camera.
 */
using UnityEngine;

public class PositionScript : MonoBehaviour
{
	public	bool	ScreenWidth;
	public	bool	ScreenHeight;
	
	public float 	width;
	public float 	height;	
	public float 	zIndex;

	// Use this for initialization
	void Awake ()
	{

		if (ScreenWidth == true) {
			width = Screen.width;
		}
		
		if (ScreenHeight == true) {
			height = Screen.height;
		}

		Vector3 screenPosition = new Vector3 (width, height, zIndex);
		transform.position = Camera.main.ScreenToWorldPoint (screenPosition);
	}
}
