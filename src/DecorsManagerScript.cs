/*
 * Keeps the room's scenery in step with the event manager. Each frame, Update turns the door eye
 * green, with particles and a sound, once the event is finished, and turns a green eye back to red
 * while it is not. LoadDecors resets a room in order: it clears spawned objects, toggles ambiance
 * particles and rerolls textures. It then either spawns a random object or switches the background
 * and floor sprites to the event's name.
 */
using UnityEngine;
using System;

public class DecorsManagerScript : MonoBehaviour
{

	public	GameObject[]	objetsPrefabs;
	private	GlobalManagerScript gm;
	public	static DecorsManagerScript dm;
	// Use this for initialization
    void Awake()
    {
        dm = this;
    }
	void Start ()
	{
       gm = GameObject.Find("GlobalManager").GetComponent<GlobalManagerScript>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Checking the current sprite name makes the unlock effects fire once, on the frame the
		// eye switches from red to green.
		if (gm.eManager.eventIsFinished && GameObject.Find("Door_Eye").GetComponent<tk2dSprite>().CurrentSprite.name == "eye_red"){
			GameObject.Find("Door_Eye").GetComponent<tk2dSprite>().SetSprite("eye_green");			
			GameObject.Find("PS_OpenDoor").GetComponent<ParticleSystem>().Play();
			AudioController.Play("UnlockDoor");
			
		}else if (!gm.eManager.eventIsFinished && GameObject.Find("Door_Eye").GetComponent<tk2dSprite>().CurrentSprite.name == "eye_green"){
			GameObject.Find("Door_Eye").GetComponent<tk2dSprite>().SetSprite("eye_red");
		}
	}
	
	public void LoadObjects()
	{
       if (objetsPrefabs.Length > 0)
        {
            // The int overload of Random.Range excludes its max, so every prefab index from 0 to
            // Length - 1 can be picked.
            int IndexRdmObj = UnityEngine.Random.Range(0, objetsPrefabs.Length);
            GameObject obj = Instantiate(objetsPrefabs[IndexRdmObj], GameObject.Find("Decors_Objects").transform.position, objetsPrefabs[IndexRdmObj].transform.rotation) as GameObject;
            obj.name = "Objects";
            obj.transform.parent = GameObject.Find("Decors_Objects").transform;
        }
	}
	
	public void LoadDecors()
	{
		 foreach (Transform child in transform.FindChild("Decors_Objects"))
    	{
        	Destroy(child.gameObject);
    	}
    	
    	foreach (Transform child in transform.FindChild("Decors_Ambiance"))
    	{
        	// A system that is already playing falls to the else branch and is stopped. On stage
        	// 0, every system is stopped.
        	if (child.GetComponent<ParticleSystem>().isPlaying == false && HeroScript.script.stage != 0)
        	{
        		child.GetComponent<ParticleSystem>().Play();
        	}else{
        		child.GetComponent<ParticleSystem>().Stop();
        	}
    	}
    	
    	foreach (DecorsScript d in GetComponentsInChildren<DecorsScript>())
    	{
    		d.ChoseTexture();
    	}
    	
    	if (gm != null){
	    	Debug.Log(gm.eManager.currentEvent);
	    	// Combat and Nothing rooms get a random object; other events use background and floor
	    	// sprites named after the event.
	    	if ( gm.eManager.currentEvent == Evenements.Combat || gm.eManager.currentEvent == Evenements.Nothing)
	    	{
	    		LoadObjects();
	    		
	    	}else{
	    		
	    		// For an event whose name is X, this selects the sprites Fond_Pierre_X and
	    		// Sol_Pierre_X.
	    		SetBackground(gm.eManager.currentEvent.ToString());
	    		SetFloor(gm.eManager.currentEvent.ToString());
	    	}
	    }
	}
	
	public void SetBackground(string spritename)
	{
		GameObject.Find("Decors_Background").GetComponent<tk2dSprite>().SetSprite("Fond_Pierre_" + spritename);
	}
	
	public void SetFloor(string spritename)
	{
		GameObject.Find("Decors_Floor").GetComponent<tk2dSprite>().SetSprite("Sol_Pierre_" + spritename );
	}
}
