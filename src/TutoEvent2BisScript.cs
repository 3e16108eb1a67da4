/*
 * Swipe tutorial. After the merchant's lines it activates two enemies and waits for three swipe
 * attacks, then unlocks plain and charge attacks. Once both enemies are dead it plays a closing
 * line and marks the event finished. The checks in Update drive each step, and clearing a flag
 * makes each step fire once.
 */
using UnityEngine;
using System.Collections;

public class TutoEvent2BisScript : MonoBehaviour {
	public int swipeCount;
	public GameObject SwipeText;
	public GameObject FinishText;
	[HideInInspector]
	public bool isSwipeTest;
	[HideInInspector]
	public bool isRoomCleaned;

	public GameObject enemy1;
	public GameObject enemy2;
	// Use this for initialization
	IEnumerator Start () {
		gameObject.name = "TutoEvent2bis";
		HeroScript.script.disableAtk = true;
		HeroScript.script.disableDefenseMode = false;
		HeroScript.script.disableChargeAtk = true;
		HeroScript.script.disableSwipeAtk = false;
		GlobalManagerScript.gm.eManager.eventIsFinished = false;
		// Adds two to the enemy count rather than setting it, so enemies already counted stay
		// counted.
		GlobalManagerScript.gm.eManager.howmanyenemies += 2;
		yield return new WaitForSeconds(0.1f);
		DialogueManager.dm.onComplete = TestSwipe;
		DialogueManager.dm.MultiDial("Event","MarchandTuto2Bis","txt","Merchant",1,false,3,false,null);
	}
	
	void Update () {
		// Clearing the flag first means FinishFight starts only once.
		if(isSwipeTest && swipeCount >=3){ //3 swipe attack
			isSwipeTest = false;
			StartCoroutine(FinishFight());
		}

		// This check does not depend on the swipe test, so the event ends as soon as both enemies
		// stop being alive.
		if (!enemy1.GetComponent<EnemyScript>().isAlive && !enemy2.GetComponent<EnemyScript>().isAlive && !isRoomCleaned) {
			isRoomCleaned = true;
			RoomCleaned ();
		}
	}

	void TestSwipe(){
		GlobalManagerScript.gm.eManager.isCombatEvent = true;
		isSwipeTest = true;
		enemy1.GetComponent<BoxCollider>().enabled = true;
		enemy1.GetComponent<EnemyScript>().enabled = true;
		enemy2.GetComponent<BoxCollider>().enabled = true;
		enemy2.GetComponent<EnemyScript>().enabled = true;
		SwipeText.SetActive(true);
	}

	IEnumerator FinishFight(){
		yield return new WaitForSeconds(0.5f);
		SwipeText.SetActive(false);
			FinishText.SetActive(true);
			HeroScript.script.disableAtk = false;
			HeroScript.script.disableChargeAtk = false;
	}

	void RoomCleaned(){
		GlobalManagerScript.gm.eManager.isCombatEvent = false;
		FinishText.SetActive(false);
		DialogueManager.dm.onComplete = EventFinished;
		DialogueManager.dm.SimpleDial("Event","MarchandTuto2Bis","end","Merchant",1,false);
	}

	void EventFinished(){
		GlobalManagerScript.gm.eManager.eventIsFinished = true;
	}
}
