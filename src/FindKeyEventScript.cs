/*
 * Runs a timed key hunt: it places the key at random, then puts out one torch per second and, if
 * the key is still collectable when time runs out, disables it and plays a failure line.
 */
using UnityEngine;
using System.Collections;

public class FindKeyEventScript : MonoBehaviour 
{
	public int time;
	public GameObject key;
	public bool chestOpened;

	private GlobalManagerScript gm;

	IEnumerator Start ()
	{
		gm = GameObject.Find("GlobalManager").GetComponent<GlobalManagerScript>();
		// Waits 0.05 seconds before marking the event unfinished.
		yield return new WaitForSeconds(0.05f);
		gm.eManager.eventIsFinished = false;
		chestOpened = false;
		PlacerKey();
		StartCoroutine(Timer());
	}

	void PlacerKey()
	{
		// Integer Range gives local x and y from -160 to 159.
		Vector3 posKey = new Vector3(UnityEngine.Random.Range(-160,160),UnityEngine.Random.Range(-160,160),0);
		key.transform.localPosition = posKey;
	}

	IEnumerator Timer()
	{
		gm.eManager.eventIsFinished = false;
		for(int i = 0; i < time; i++)
		{
			yield return new WaitForSeconds(1f);
			// Needs objects Torche1 up to Torche<time> in the scene, one per second of the timer.
			GameObject.Find("Torche"+(i+1)).transform.FindChild("CFXM_DoubleFlameB").GetComponent<ParticleSystem>().Stop();
		}
		// A still-enabled key collider at timeout is treated as a failure; in every case the event
		// ends after the loop.
		if(GameObject.Find("Key").GetComponent<BoxCollider>().enabled == true)
		{
			GameObject.Find("Key").GetComponent<BoxCollider>().enabled = false;
			DialogueManager.dm.SimpleDial("Event","FindKey","fail","Hero",1,false);
		}
		gm.eManager.eventIsFinished = true;
	}
}
