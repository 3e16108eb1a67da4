/*
 * Draws an editor gizmo sphere of the given radius at the object's position, colored by matching
 * the color string against a fixed set of names.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUI_Location : MonoBehaviour {

	public string color;
	public float radius;
	static private Dictionary<string, int> ahs;

	void OnDrawGizmos() {
		switch (color) {
		case "red":
			Gizmos.color = Color.red;
			break;
		case "yellow":
			Gizmos.color = Color.yellow;
			break;
		case "magenta":
			Gizmos.color = Color.magenta;
			break;
		case "green":
			Gizmos.color = Color.green;
			break;
		case "black":
			Gizmos.color = Color.black;
			break;
		case "cyan":
			Gizmos.color = Color.cyan;
			break;
		case "blue":
			Gizmos.color = Color.blue;
			break;
		case "grey":
			Gizmos.color = Color.grey;
			break;
		// Any other value, null included, and any difference in case such as "Red" falls back to
		// white.
		default:
			Gizmos.color = Color.white;
			break;
		}


		Gizmos.DrawSphere(transform.position, radius);
	}

}
