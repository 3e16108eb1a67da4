/*
 * Ends the combat event once the EnemyScript of every listed miniboss reports dead, checking each
 * physics step.
 */
using UnityEngine;

public class MiniBossScript : MonoBehaviour {
	public GameObject[] miniboss; 
	private bool isChecking;

	void FixedUpdate () {
		if(!isChecking){
			isChecking = true;
			CheckCombat();
		}
	}
	
	void Start () {
		GlobalManagerScript.gm.eManager.isCombatEvent = true;
		// Tells the combat manager how many enemies this fight holds.
		CombatManager.cm.howManyEnemies = miniboss.Length;
		CombatManager.cm.ChangePatternSpeed(false);
	}
	
	void CheckCombat(){
		int checker = 0;
		
		foreach(GameObject go in miniboss){
			if(!go.GetComponent<EnemyScript>().isAlive){
				checker += 1;
			}
		}
		
		if(checker == miniboss.Length){
			GlobalManagerScript.gm.eManager.eventIsFinished = true;
		}
		isChecking = false;
	}
}
