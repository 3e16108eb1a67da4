/*
 * Registers this object as the combat's current enemy as soon as it awakes.
 */
using UnityEngine;

public class BossVampScript : MonoBehaviour {
	void Awake(){
		CombatManager.cm.actualEnemy = this.gameObject;
	}
}
