/*
 * Plays an intro scene in which the hero walks to a marker while a two-answer merchant dialogue
 * runs. Either answer starts a follow-up dialogue whose completion callback calls OpenDoor. The
 * door's collider is disabled in Awake and re-enabled only by OpenDoor, and the dialogue callbacks
 * are the only path from the answers to that unlock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CinematiqueManagerScript : MonoBehaviour
{
	public static CinematiqueManagerScript cinemscript;
	
	public GameObject hero;
    public GameObject combatTutoEvent;
	
	void Awake()
	{
		cinemscript = this;
		hero = GameObject.Find("Hero");
        (GameObject.Find("Decors_Porte").GetComponent<BoxCollider>()).enabled = false;
	}
	
	IEnumerator Start()
	{	
		hero.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "walk", true);
		
		// Both answer callbacks are assigned before ChoiceDial starts, so they are in place when
		// the choice is shown.
		DialogueManager.dm.onAnswerA = new DialogueManager.AnswerA (GoodReaction);
        DialogueManager.dm.onAnswerB = new DialogueManager.AnswerB (NotGoodReaction);
        DialogueManager.dm.ChoiceDial ("Cinematique", "Merchant","cin","Merchant",2,false,2,false,null,"a0","a1");
		
		LeanTween.moveX(hero, GameObject.Find("Loc_End_Hero").transform.position.x, 3);
		// The wait matches the 3-second tween, so the idle combat pose starts as the hero reaches
		// the marker.
		yield return new WaitForSeconds (3);
		hero.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "idle_combat", true);
	}
	
	void GoodReaction ()
	{

		DialogueManager.dm.onComplete = new DialogueManager.OnComplete (OpenDoor);
		
		DialogueManager.dm.MultiDial ("Cinematique", "Merchant", "suitegood", "Merchant", 2, false,2,false,null);
		
	}
	
	void NotGoodReaction()
	{
		DialogueManager.dm.onComplete = new DialogueManager.OnComplete (OpenDoor);
		DialogueManager.dm.MultiDial ("Cinematique", "Merchant", "suitenotgood", "Merchant", 2, false,2,false,null);
    }
    
    void OpenDoor()
	{
		GameObject.Find("Door_Eye").GetComponent<tk2dSprite>().SetSprite("eye_green");
        (GameObject.Find("Decors_Porte").GetComponent<BoxCollider>()).enabled = true;
	}
}
