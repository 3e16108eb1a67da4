/*
 * Holds particle prefab references assigned in the Inspector and publishes the instance through
 * the static pm field.
 */
using UnityEngine;

public class ParticlesManagerScript : MonoBehaviour {
	
	public GameObject PS_Monster_Attack, PS_Monster_AttackMissed, PS_Hero_DefenseMode;
	public GameObject PS_NoHit, PS_Hit, PS_Crit, PS_PerfectBlock;
	
	public GameObject PS_DestroyBox, PS_DestroyTasDos, PS_TouchTasDos;

	public GameObject PS_HitIce, PS_HitBroken;
	
	public GameObject PS_SlimeAddAppears;
	
	public static ParticlesManagerScript pm;
	
	void Awake () {
		// The last Awake to run wins; until some Awake has run, pm stays null.
		pm = this;
	}
}
