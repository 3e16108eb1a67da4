/*
 * Drops a set number of bombs at random generator points, then shows a hero line and marks the
 * shared event finished once the bomb counter reaches zero or below.
 */
using UnityEngine;
using System.Collections;

public class BombEventScript : MonoBehaviour {
	public int howmanybombs;
	public int howmanygenerator;
	public GameObject bomb;

	GlobalManagerScript gm;

	bool end = false;

    IEnumerator Start()
    {
		gm = GameObject.Find("GlobalManager").GetComponent<GlobalManagerScript>();
		gm.eManager.eventIsFinished = false;
        gameObject.name = "BombEvent";

        // The loop bound is copied here, so later changes to howmanybombs don't change how many
        // bombs spawn.
        int bombs = howmanybombs;
        for (int i = 0; i < bombs; i++)
        {
           yield return new WaitForSeconds(Random.Range(0.5f, 2f));

           // Integer Range excludes its max, so generators 1 to howmanygenerator can be picked.
           int generatornum = Random.Range(1, howmanygenerator+1);
           GameObject generator = GameObject.Find("BombGenerator"+generatornum);

			GameObject go = Instantiate(bomb, generator.transform.position, transform.rotation) as GameObject;
			Quaternion rot = go.transform.rotation;
			rot.eulerAngles = new Vector3(0, 0, Random.Range(-360,360));
			go.transform.rotation = rot;
			go.name = "Bomb";
        }
	}

	void Update () {
		if(howmanybombs <=0 && !end)
        {
			// The end flag keeps the dialogue and the finish flag from repeating every frame.
			end = true;
            DialogueManager.dm.SimpleDial("Event", "Bomb", "txt", "Hero", 1, false);
			gm.eManager.eventIsFinished = true;
		}
	}

}
