/*
 * Picks one text index at Start and marks the event finished; every ReadBook call then shows that
 * same line.
 */
using UnityEngine;

public class PiedestaleEvent : MonoBehaviour {

	int rand;
	public int HowManyDifferentText;
	void Start () {
		rand = UnityEngine.Random.Range(0,HowManyDifferentText);
		GlobalManagerScript.gm.eManager.eventIsFinished = true;
	
	}
	public void ReadBook()
	{
		// Example: rand 2 gives the key "txt2".
		string txt = "txt"+rand;
		DialogueManager.dm.SimpleDial("Event","Piedestal",txt,"Piedestal",1,false);
		GlobalManagerScript.gm.eManager.eventIsFinished = true;
	}
}
