/*
 * Plays the merchant's third tutorial dialogue and marks the event finished when it completes.
 */
using UnityEngine;
using System.Collections;

public class TutoEvent3Script : MonoBehaviour {
	// Use this for initialization
	IEnumerator Start () {
		gameObject.name = "TutoEvent3";
		GlobalManagerScript.gm.eManager.eventIsFinished = false;
		yield return new WaitForSeconds(0.1f);
		// Uses += here, adding to onComplete instead of replacing it as the other tutorial events
		// do.
		DialogueManager.dm.onComplete += RepPositive;
		DialogueManager.dm.MultiDial("Event","MarchandTuto3","txt","Merchant",1,false,3,false,null);
	}

	void RepPositive(){
		GlobalManagerScript.gm.eManager.eventIsFinished = true;
	}
}
