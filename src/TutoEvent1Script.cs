/*
 * First tutorial event. It locks every hero attack and defense, starts the music playlist if none
 * is playing and then asks the merchant's yes/no question. Either reply leads to a closing line
 * that marks the event finished.
 */
using UnityEngine;
using System.Collections;
using Spine;

public class TutoEvent1Script : MonoBehaviour {
	// Use this for initialization
	IEnumerator Start () {

        // désactive l'affichage de l'arme du héros 
        GameObject.Find("Hero").GetComponent<SkeletonAnimation>().skeleton.FindSlot("arme").a = 0f;
        // The disable flags stay set until later tutorial events clear them, and TutoEvent2Script
        // restores the arme slot alpha.
        GlobalManagerScript.gm.eManager.eventIsFinished = false;
		GlobalManagerScript.gm.eManager.isTutoEvent = true;
		HeroScript.script.stage = -4;
		HeroScript.script.disableAtk = true;
		HeroScript.script.disableDefenseMode = true;
		HeroScript.script.disableChargeAtk = true;
		HeroScript.script.disableSwipeAtk = true;
        if (!AudioController.IsPlaylistPlaying())
			AudioController.PlayMusicPlaylist();

        yield return new WaitForSeconds(0.1f);
		DialogueManager.dm.onAnswerA = RepPositive;
		DialogueManager.dm.onAnswerB = RepNegative;
		DialogueManager.dm.ChoiceDial("Event","MarchandTuto1","txt","Merchant",1,false,4,false,null,"a0","a1");
	}
	void RepPositive(){
		// onComplete is set before the reply so that finishing the reply calls EventEnd.
		DialogueManager.dm.onComplete = EventEnd;
		DialogueManager.dm.SimpleDial("Event","MarchandTuto1","yes","Merchant",1,false);
	}
	void RepNegative(){
		DialogueManager.dm.onComplete = EventEnd;
		DialogueManager.dm.SimpleDial("Event","MarchandTuto1","no","Merchant",1,false);
	}
	void EventEnd(){
		GlobalManagerScript.gm.eManager.eventIsFinished = true;
	}
}
