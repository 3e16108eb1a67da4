/*
 * Three-step tutorial against a training scarecrow: parry, then plain attack, then charge attack.
 * Each step opens with a merchant dialogue whose onComplete callback starts it. Update watches the
 * parry count, the mob's life and whether it is alive, and it moves on once per step by clearing
 * that step's test flag. Start zeroes the hero's Attack, which returns after three parries. Other
 * methods find this object through the name TutoEvent2 that Start sets.
 */
using UnityEngine;
using System.Collections;

public class TutoEvent2Script : MonoBehaviour {
	public int paradeCount;
	public GameObject AttackText;
	public GameObject ParadeText;
	public GameObject ChargeText;
	private float saveAttack;
	[HideInInspector]
	public bool isAttackTest;
	[HideInInspector]
	public bool isChargeAtkTest;
	public EnemyScript esTrainingMob;
	// Use this for initialization
	IEnumerator Start () {
		gameObject.name = "TutoEvent2";
		GlobalManagerScript.gm.eManager.eventIsFinished = false;
		GlobalManagerScript.gm.eManager.howmanyenemies ++;
		// The value is saved so Update can put it back; for example, Attack 5 becomes 0 and
		// returns to 5 after the third parry.
		saveAttack = HeroScript.script.Attack;
		HeroScript.script.Attack = 0;
		yield return new WaitForSeconds(0.1f);
		DialogueManager.dm.onComplete = TestDefense;
		DialogueManager.dm.MultiDial("Event","MarchandTuto2","txt","Merchant",1,false,3,false,null);

	}
	
	// Update is called once per frame
	void Update () {

		// Checking for 0 restores the value once and leaves any nonzero Attack alone.
		if (paradeCount>=3 && HeroScript.script.Attack==0) {
			HeroScript.script.Attack = saveAttack;
		}
		if (esTrainingMob.life < 10.0f && isAttackTest) {
			isAttackTest = false;
			PartTwoDone ();
		}
		if (!esTrainingMob.isAlive && isChargeAtkTest) {
			isChargeAtkTest = false;
			RoomCleaned ();
		}
	}

	void TestDefense(){
		GlobalManagerScript.gm.eManager.isCombatEvent = true;
		GameObject.Find("Monster_Scarecrow_Tuto").GetComponent<BoxCollider>().enabled = true;
		GameObject.Find("Monster_Scarecrow_Tuto").GetComponent<EnemyScript>().enabled = true;
		GameObject.Find("Monster_Scarecrow_Tuto").GetComponent<EnemyScript>().defenseMode = true;
		GameObject.Find ("TutoEvent2").GetComponent<TutoEvent2Script>().ParadeText.SetActive(true);
		HeroScript.script.disableDefenseMode = false;
	}

	/// <summary>
	/// Restores the arme slot alpha that TutoEvent1Script set to 0, and unlocks plain attack before
	/// the attack dialogue.
	/// </summary>
	public void PartOneDone(){
		GameObject.Find("Hero").GetComponent<SkeletonAnimation>().skeleton.FindSlot("arme").a = 1f;
		DialogueManager.dm.onComplete = TestAttack;
		DialogueManager.dm.MultiDial("Event","MarchandTuto2","fight","Merchant",1,false,2,false,null);
		HeroScript.script.disableAtk = false;

	}
	void TestAttack(){
		GameObject.Find ("TutoEvent2").GetComponent<TutoEvent2Script>().ParadeText.SetActive(false);
		GameObject.Find ("TutoEvent2").GetComponent<TutoEvent2Script>().AttackText.SetActive(true);
		GameObject.Find("Monster_Scarecrow_Tuto").GetComponent<EnemyScript>().defenseMode = false;
		isAttackTest = true;
	}
	public void PartTwoDone(){
		// Stopping the mob's coroutines first leaves only the Stunned coroutine running on it.
		esTrainingMob.StopAllCoroutines();
		esTrainingMob.StartCoroutine (esTrainingMob.Stunned (0, 99999));
		GameObject.Find("TutoEvent2").GetComponent<TutoEvent2Script>().AttackText.SetActive(false);
		DialogueManager.dm.onComplete = TestChargeAtk;
		DialogueManager.dm.MultiDial("Event","MarchandTuto2","press","Merchant",1,false,2,false,null);
		// Plain attack is locked and charge attack unlocked for the last step.
		HeroScript.script.disableAtk = true;
		HeroScript.script.disableChargeAtk = false;
	}
	void TestChargeAtk(){
		isChargeAtkTest = true;
		GameObject.Find ("TutoEvent2").GetComponent<TutoEvent2Script>().AttackText.SetActive(false);
		GameObject.Find ("TutoEvent2").GetComponent<TutoEvent2Script>().ChargeText.SetActive(true);
	}

	void RoomCleaned(){
		GlobalManagerScript.gm.eManager.isCombatEvent = false;
		GameObject.Find ("TutoEvent2").GetComponent<TutoEvent2Script>().ChargeText.SetActive(false);
		DialogueManager.dm.onComplete = EventFinished;
		DialogueManager.dm.SimpleDial("Event","MarchandTuto2","end","Merchant",1,false);
	}

	void EventFinished(){
		// Sets the hero's permissions for the next event: defense on and every attack type off.
		HeroScript.script.disableAtk = true;
		HeroScript.script.disableDefenseMode = false;
		HeroScript.script.disableChargeAtk = true;
		HeroScript.script.disableSwipeAtk = true;
		GlobalManagerScript.gm.eManager.eventIsFinished = true;
	}
}
