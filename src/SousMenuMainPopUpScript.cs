/*
 * Exposes its menu interface and arrow objects through the static script field set in Awake.
 */
using UnityEngine;

public class SousMenuMainPopUpScript : MonoBehaviour {
	public static SousMenuMainPopUpScript script;
	public GameObject newGameInterface, continueGameInterface;
	public GameObject arrowLeft, arrowRight;

	void Awake () {
		script = this;
	}	
}
