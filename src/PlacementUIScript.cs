/*
 * Moves the object to a screen corner at startup. Each flag picks the full width or height, or
 * zero, on its axis. The main camera converts that point to world space, and the object keeps its
 * own z.
 */
using UnityEngine;

public class PlacementUIScript : MonoBehaviour
{
	public bool screenWidth;
	public bool screenHeight;
	// Use this for initialization
	
	void Start ()
	{	
		
		var screenPosition = new Vector2();
		
		
		if (screenWidth){
			screenPosition.x = Screen.width;
		} else {
			screenPosition.x = 0;
		}
		
		if (screenHeight){
			screenPosition.y = Screen.height;
		} else {
			screenPosition.y = 0;
		}
		
		
		screenPosition = Camera.main.ScreenToWorldPoint(new Vector2 (screenPosition.x, screenPosition.y));
		
		transform.position = new Vector3(screenPosition.x , screenPosition.y , transform.position.z);
	}
}
