/*
 * Runs a fire event: it spawns one random object as a child, plays an opening line, and once that
 * dialogue completes, burns the hero repeatedly until firenumber reaches zero.
 */
using UnityEngine;
using System.Collections;

public class FireEventScript : MonoBehaviour 
{
	public int firenumber;
	public float timetoburn;
	public float hitbrulure;
	public GameObject[] objects;

	private GlobalManagerScript gm;
	bool isburning;
	bool eventStart;

	IEnumerator Start()
	{
		eventStart = false;
		gm = GameObject.Find("GlobalManager").GetComponent<GlobalManagerScript>();
		isburning = false;
		gm.eManager.eventIsFinished = false;
		name = "FireEvent";
		int rand = Random.Range(0,objects.Length);
		GameObject obj = (GameObject)Instantiate(objects[rand],objects[rand].transform.position,objects[rand].transform.rotation);
		obj.transform.parent = gameObject.transform;
		yield return new WaitForSeconds(0.1f);
		// StartFire is registered before the dialogue starts, so burning begins only when the line
		// completes.
		DialogueManager.dm.onComplete = StartFire;
		DialogueManager.dm.RandomDial("Event","Fire","txt","Hero",1,false,1);
	}

	void Update()
	{
		// The isburning guard keeps at most one burn cycle running at a time.
		if(firenumber > 0 && isburning==false && eventStart)
		{
			StartCoroutine(IsBurning());
		}
		// Checked every frame, so a firenumber of zero ends the event at once, even before the
		// fire starts.
		if(firenumber == 0)
		{
			StopAllCoroutines();
			GameObject.Find("FireRain").GetComponent<ParticleSystem>().Stop();
			gm.eManager.eventIsFinished = true;
		}
	}

	public void Dust()
	{
		GameObject dust = GameObject.Find("Dust 01");
		// Each call lowers the dust emission rate by 20.
		dust.GetComponent<ParticleSystem>().emissionRate -= 20;
	}

	IEnumerator IsBurning()
	{
		isburning = true;
		// Example: timetoburn 2 and hitbrulure 5 take 5 life about every 2 seconds.
		yield return new WaitForSeconds(timetoburn);
		gm.hero.GetComponent<HeroScript>().Life -= hitbrulure;
		isburning = false;
	}

    void StartFire()
    {
        eventStart = true;
        // Clearing the callback keeps later dialogues from restarting the fire.
        DialogueManager.dm.onComplete = null;
    }
}
