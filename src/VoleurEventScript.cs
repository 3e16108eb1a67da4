/*
 * Thief event. After delay it plays the thief's vol animation and hooks every Spine event on it to
 * Steal. When the animation ends it plays a voice, shows poof effects, marks the event finished
 * and destroys Voleur. Steal robs the hero or, if hs.bouclierOn is set, shows a miss and a taunt.
 * A robbery takes a coin amount scaled by the hero's coins and shows it, then chains a result line
 * and a taunt through onComplete, both chosen by whether several coins, one coin or none were
 * taken.
 */
using System.Collections;
using UnityEngine;
using Spine;

public class VoleurEventScript : MonoBehaviour {

	public GameObject poofDisapear;
	[HideInInspector]
	public ParticleSystem PS_Alert;
	public GameObject voleur;
	private HeroScript hs;
    private int value;
	public float delay;

	// Use this for initialization
	IEnumerator Start () {

		PS_Alert = voleur.transform.FindChild("PS_Monster_Alert").GetComponent<ParticleSystem>();
		hs = GlobalManagerScript.gm.hero.GetComponent<HeroScript>();
		yield return new WaitForSeconds(delay);
		voleur.GetComponent<SkeletonAnimation>().state.Event += Steal;
		ThiefAttack ();
	}
	
	void ThiefAttack(){
        StartCoroutine(ExecuteEvent());
	}
	public IEnumerator ExecuteEvent(){
        if (GlobalManagerScript.gm.difficulty <= 2)
        {
            PS_Alert.Play();
        }
        voleur.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "vol", false);
        // Waits the full length of the vol animation before the thief vanishes.
        float time = voleur.GetComponent<SkeletonAnimation>().state.GetCurrent(0).animation.duration;
        yield return new WaitForSeconds(time);
        AudioController.Play ("VoleurVoice");
        ThiefDisapeared();
	}

	void ThiefDisapeared(){
		GameObject.Find ("EventManager").GetComponent<EventManagerScript> ().eventIsFinished = true;
		

        
		GameObject eclat = Instantiate (poofDisapear, voleur.transform.position + new Vector3 (0, 160f, 0), poofDisapear.transform.rotation)as GameObject;

        eclat.transform.parent = GameObject.Find ("EventLoc").transform;
		voleur.GetComponent<MeshRenderer> ().enabled = false;
		GameObject.Find ("EventManager").GetComponent<EventManagerScript> ().eventIsFinished = true;
		Instantiate (poofDisapear, voleur.transform.position + new Vector3 (0, 160f, 0), poofDisapear.transform.rotation);
		Destroy (GameObject.Find ("Voleur"));
	}
	void ThiefRob(){
		// The float Range between 5 + 10% and 20 + 15% of the coins is truncated; with 100 coins
		// the range is 15 to 35, so 27.6 gives 27.
		value = (int)Random.Range(5f + (0.1f*hs.Coin),(20f + (0.15f * hs.Coin)));
		// If the roll exceeds the hero's coins, the whole purse is taken; with 0 coins the value
		// is 0 and the close call line shows.
		if(hs.Coin - value < 0){
			value = hs.Coin;	
		}
		GlobalManagerScript.gm.rManager.ShowHowManyGoldPlayer(value*-1);
		DialogueManager.dm.onComplete = ThiefTaunt;
		if(value>1){
			DialogueManager.dm.Dial(DialogueManager.dm.lm.searchXml("Event","Thief","startresult")+value+DialogueManager.dm.lm.searchXml("Event","Thief","endresult"),"Hero",1,false);//get stolen
		}
		else if (value == 1){
			DialogueManager.dm.Dial(DialogueManager.dm.lm.searchXml("Event","Thief","startresult")+value+DialogueManager.dm.lm.searchXml("Event","Thief","endresult1") ,"Hero",1,false);//get stolen
		}
		else {
			DialogueManager.dm.Dial(DialogueManager.dm.lm.searchXml("Event","Thief","endresult0"),"Hero",1,false);//close call
		}
		DialogueManager.dm.SetCloseDialBtn(true);
	}
	void ThiefTaunt(){
		// onComplete is cleared first so that closing the taunt does not call ThiefTaunt again.
		DialogueManager.dm.onComplete = null;
		if(value>1){
			DialogueManager.dm.Dial(DialogueManager.dm.lm.searchXml("Event","Thief","taunt2"),"Thief",1,false);
		}
		else if (value == 1){
			DialogueManager.dm.Dial(DialogueManager.dm.lm.searchXml("Event","Thief","taunt1"),"Thief",1,false);
		}
		else {
			DialogueManager.dm.Dial(DialogueManager.dm.lm.searchXml("Event","Thief","taunt0"),"Thief",1,false);
		}
		DialogueManager.dm.SetCloseDialBtn(true);
	}
	/// <summary>
	/// Runs for each Spine event raised on the thief's animation state, so an animation with
	/// several events triggers several robberies.
	/// </summary>
	void Steal(Spine.AnimationState state, int trackIndex, Spine.Event e){
		Vector3 eclatpos = GlobalManagerScript.gm.hero.transform.position+new Vector3(0, 100f, 0);
		if (!hs.bouclierOn) {
			ThiefRob ();
			Instantiate (ParticlesManagerScript.pm.PS_Monster_Attack, eclatpos, ParticlesManagerScript.pm.PS_Monster_Attack.transform.rotation);
			GlobalManagerScript.gm.hero.ShakeThis (new Vector3 (0.1f, 0f, 0f), 0.1f);
		} else {
			Instantiate (ParticlesManagerScript.pm.PS_Monster_AttackMissed, eclatpos, ParticlesManagerScript.pm.PS_Monster_AttackMissed.transform.rotation);
			DialogueManager.dm.SimpleDial("Event","Thief","taunt3","Thief",1,false);
		}
	}

}
