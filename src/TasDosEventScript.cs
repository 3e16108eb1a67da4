/*
 * Stops the CFXM_DoubleFlameB particles on Torche1, Torche2 and so on, one per second for time
 * seconds. It then disables every TasDos collider, stops every ShinyEffect particle system and
 * marks the event finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TasDosEventScript : MonoBehaviour {

    public int time;
    GlobalManagerScript gm;
    // Use this for initialization
    void Start() {
        gm = GameObject.Find("GlobalManager").GetComponent<GlobalManagerScript>();
		StartCoroutine (Timer ());
    }

	IEnumerator Timer(){

		int i = 0;
		while(i<time){
			yield return new WaitForSeconds(1);

			// With time 3, Torche1 goes out at 1 s, Torche2 at 2 s and Torche3 at 3 s, and the
			// cleanup follows at once.
			GameObject.Find("Torche"+(i+1)).transform.FindChild("CFXM_DoubleFlameB").GetComponent<ParticleSystem>().Stop();
			i++;	
		}
		GameObject[] tasdoss = GameObject.FindGameObjectsWithTag("TasDos");
		
		foreach(GameObject tasdos in tasdoss){
			tasdos.GetComponent<BoxCollider>().enabled = false;
		}
		GameObject[] shinyeffects = GameObject.FindGameObjectsWithTag("ShinyEffect");
		foreach (GameObject shinyeffect in shinyeffects) {
			shinyeffect.GetComponent<ParticleSystem>().Stop();
		}

        gm.eManager.eventIsFinished = true;
	}
}
