/*
 * Statue event driven by a yes/no dialogue, where answer A rewards coins and wakes the statue and
 * answer B just ends the event. Waking spawns an awakestatue instance under StatueEvent, destroys
 * the Statue object and then rolls whether it fights or leaves.
 */
using UnityEngine;
using Spine;

public class StatueScript : MonoBehaviour
{		

	[HideInInspector]
	public SkeletonAnimation
		sprite;
	public GameObject awakestatue;
	public int rubisValueMin;
	public int rubisValueMax;
	/// <summary>
	/// Registers the answer callbacks on the shared DialogueManager, replacing whatever an earlier
	/// event set.
	/// </summary>
	void Awake(){
		DialogueManager.dm.onAnswerA = AwakeStatue;
		DialogueManager.dm.onAnswerB = DoNothing;
	}
	// Use this for initialization
	void Start () {
		
		// AwakeStatue looks up StatueEvent by name, so the clone suffix is stripped here.
		GameObject.Find("StatueEvent(Clone)").name = "StatueEvent";
		GlobalManagerScript.gm.eManager.eventIsFinished = true;

	}
	
	public void StartEvent(){
		DialogueManager.dm.ChoiceDial("Event","Statue","txt","Hero",1,false,2,false,null,"a0","a1");
	}
	public void DoNothing(){
		GlobalManagerScript.gm.eManager.eventIsFinished = true;
	}
	public void AwakeStatue(){
		// Spawn le reward
		GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Coin += Random.Range(rubisValueMin,rubisValueMax);
		GameObject.Find("CoinNumber").GetComponent<tk2dTextMesh>().text = "" + GlobalManagerScript.gm.hero.GetComponent<HeroScript>().Coin;
		int nombre = Random.Range(0,100);
		// Rolls of 31 to 99 (69 of 100) start a one-enemy combat with a looping idle_combat
		// animation, and rolls of 0 to 30 end the event with the spawned EnemyScript disabled.
		if (nombre>30){
			GlobalManagerScript.gm.eManager.howmanyenemies=1;
			GlobalManagerScript.gm.eManager.eventIsFinished = false;
			GlobalManagerScript.gm.eManager.currentEvent = Evenements.Combat;
			GameObject eclat = Instantiate(awakestatue,transform.position,transform.rotation) as GameObject;
			eclat.name = "AwakeStatue";
			eclat.transform.parent = GameObject.Find("StatueEvent").transform;
			eclat.GetComponent<SkeletonAnimation>().state.SetAnimation(0,"wakeup",false);
			eclat.GetComponent<SkeletonAnimation>().state.AddAnimation(0,"idle_combat",true,0);
			Destroy(GameObject.Find("Statue"));
		}
		else{
			GlobalManagerScript.gm.eManager.eventIsFinished = true;
			
			GameObject eclat = Instantiate(awakestatue,transform.position,transform.rotation) as GameObject;
			eclat.name = "AwakeStatue";
			eclat.transform.parent = GameObject.Find("StatueEvent").transform;
			eclat.GetComponent<EnemyScript>().enabled = false;
			eclat.GetComponent<SkeletonAnimation>().state.SetAnimation(0,"wakeup",false);
			Destroy(GameObject.Find("Statue"));
			DialogueManager.dm.SimpleDial("Event","Statue","nofight","Hero",1,false);//The Statue jumps and throws riches before running away
		}
	}
}
