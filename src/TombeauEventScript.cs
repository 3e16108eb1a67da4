/*
 * Tomb event with a yes/no dialogue. Opening plays the tomb's open animation, its poussiere
 * particles and a sound, pops its rewards and then usually costs the hero life, while refusing
 * just ends the event. The event is flagged finished as soon as it starts.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class TombeauEventScript : MonoBehaviour {
	public GameObject tomb;
	
	// Use this for initialization
	IEnumerator Start () {
		GlobalManagerScript.gm.eManager.eventIsFinished = true;
		yield return new WaitForSeconds(0.1f);
		// The callbacks are registered only after the 0.1 second wait, and they replace those of
		// the previous event on the shared DialogueManager.
		DialogueManager.dm.onAnswerA = OpenTomb;
		DialogueManager.dm.onAnswerB = DontOpenTomb;

	}
	
	public void StartEvent(){
		DialogueManager.dm.ChoiceDial("Event","Tomb","txt","Hero",1,false,2,false,null,"a0","a1");//Wanna take a look at this Coffin ?
	}
	private void OpenTomb(){
		// The tomb's opened flag makes any later opening do nothing.
		if(!tomb.GetComponent<TombeauScript>().tombeauOpened){
			tomb.GetComponent<TombeauScript>().tombeauOpened = true;
			tomb.GetComponent<BoxCollider>().enabled = false;
			tomb.GetComponent<SkeletonAnimation>().state.SetAnimation(0,"open",false);
			tomb.transform.Find("poussiere").GetComponent<ParticleSystem>().Play();
			AudioController.Play("OpenTomb");
			foreach(Reward rw in tomb.transform.GetComponent<TombeauScript>().rewards){
				GlobalManagerScript.gm.rManager.PopReward(rw,tomb.transform.position);
			}
			int nombre = Random.Range(0,100);
			//Draw is only there to tease player to choose NO
			if(nombre < 75){
				// Rolls of 0 to 74 hurt the hero: life of 2.5 or more loses 2 (3 becomes 1), and
				// anything lower is set to 0.5, so this never drops life below 0.5.
				if(GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Life >= 2.5f){
					GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Life -= 2f;
				}
				else{
					GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Life = 0.5f;
				}

				tomb.transform.FindChild("particlebad").GetComponent<ParticleSystem>().Play();
				DialogueManager.dm.Dial(DialogueManager.dm.lm.searchXml("Event","Tomb","startresult"),"Hero",1,false);//You take -2 lives
				DialogueManager.dm.SetCloseDialBtn(true);
				
			}
			GlobalManagerScript.gm.eManager.eventIsFinished = true;
		}
	}
	private void DontOpenTomb(){
		GlobalManagerScript.gm.eManager.eventIsFinished = true;
	}
}
