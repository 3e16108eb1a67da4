/*
 * Runs a boss that periodically summons skeleton minions into two fixed slots while it keeps
 * fighting through its EnemyScript. Start hooks the Spine start and end callbacks and arms a
 * countdown, and FixedUpdate launches a summon once the countdown has fired and a slot is free.
 * The summon runs as a chain: LaunchInvocationPattern picks the slot and plays the summon
 * animation, StartAnim attaches InvokeSkeleton to that animation's event, and InvokeSkeleton
 * spawns the minion. EndAnim and BackToNormal then restore normal attacks and rearm the countdown.
 * Minions are tracked only by their names and the isPosTaken flags, which FixedUpdate clears when
 * a minion dies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BossKingSkeleton : MonoBehaviour {

	[Tooltip("Liste d'invocations possibles")]
	public bool isReadyToInvoke = false;
	[Tooltip("Cooldown entre invocations (22.50)")]
	public float clock;
	[Tooltip("Cooldown après modificateurs")]
	public float CD;
	public GameObject[] SkeletonArmy;
	public bool[] isPosTaken;
	/// <summary>
	/// World positions of the two summon anchors, read once in Start, so they stay fixed even if
	/// the boss moves later.
	/// </summary>
	Vector3[] invokePos;
	/// <summary>
	/// Slot index chosen by LaunchInvocationPattern. InvokeSkeleton and the particle helpers read
	/// it later to name the minion and to find that slot's particle objects.
	/// </summary>
	int posToInvoke;
	public int armyCount;
	EnemyScript sk;

	/// <summary>
	/// Spawn point for the pending summon, copied from invokePos when the slot is chosen.
	/// </summary>
	Vector3 tempPos;
	
	void Start () {	
		GlobalManagerScript.gm.eManager.isCombatEvent = true;
		CombatManager.cm.actualEnemy = this.gameObject;
		CombatManager.cm.howManyEnemies++;
		sk = this.GetComponent<EnemyScript> ();
		sk.anim.state.Start += StartAnim;
		sk.anim.state.End += EndAnim;
		invokePos = new Vector3[2];
		invokePos[0] = this.transform.FindChild ("Boss_InvokePos/Boss_InvokePos_0").transform.position;
		invokePos[1] = this.transform.FindChild ("Boss_InvokePos/Boss_InvokePos_1").transform.position;
		isReadyToInvoke = false;
		armyCount = 0;
		isPosTaken = new bool[2];
		SetCooldown ();
		// The first summon comes after half the cooldown. Later ones wait the full CD, started
		// from BackToNormal.
		StartCoroutine (FinalCountdownToInvoke (CD / 2));
	}
	void FixedUpdate () {
		if (isReadyToInvoke && sk.life > 0 && sk.isAlive && !sk.isInAction) {
			if(isPosTaken[0] == false || isPosTaken[1] == false){
				isReadyToInvoke = false;
				sk.isDoingSomething = true;
				// Stops the enemy's own coroutines so its attack pattern does not run during the
				// summon.
				sk.StopAllCoroutines ();
				LaunchInvocationPattern ();
			}
		}
		if (sk.life <= 0) {
			StopAllCoroutines ();
			DestroySkeletonArmy ();
		}
		if (!sk.isAlive) {
			EndBoss ();
		}
		
		// A dead minion is destroyed and its slot freed here. DestroyImmediate removes it at once,
		// so the growth checks below no longer find it in the same step.
		if(GameObject.Find ("SkeletonArmy_0") && !(GameObject.Find ("SkeletonArmy_0").GetComponent<EnemyScript> ().isAlive)){
			isPosTaken [0] = false;
			armyCount--;
			DestroyImmediate (GameObject.Find ("SkeletonArmy_0"));
		}
		if(GameObject.Find ("SkeletonArmy_1") && !(GameObject.Find ("SkeletonArmy_1").GetComponent<EnemyScript> ().isAlive)){
			isPosTaken [1] = false;
			armyCount--;
			DestroyImmediate (GameObject.Find ("SkeletonArmy_1"));
		}
		
		// A spawned minion grows along y by 0.05 per fixed step until it reaches 2; from a y of 1
		// that takes twenty steps.
		if (GameObject.Find ("SkeletonArmy_0")) {
			if(GameObject.Find ("SkeletonArmy_0").transform.localScale.y < 2){
				GameObject.Find ("SkeletonArmy_0").transform.localScale += new Vector3 (0f, 0.05f, 0f);
			}
		}
		if (GameObject.Find ("SkeletonArmy_1")) {
			if(GameObject.Find ("SkeletonArmy_1").transform.localScale.y < 2){
				GameObject.Find ("SkeletonArmy_1").transform.localScale += new Vector3 (0f, 0.05f, 0f);
			}
		}
	}

	void SetCooldown(){
		// Example: clock 22.5, attack 2 and difficulty 3 give CD 16.5, so the first summon comes
		// after 8.25 seconds. Any negative result is clamped to 0.
		CD = clock - (sk.attack * GlobalManagerScript.gm.difficulty);
		if (CD <= 0) {
			CD = 0;
		}
	}
	IEnumerator FinalCountdownToInvoke(float delay){
		yield return new WaitForSeconds (delay);
		isReadyToInvoke = true;
	}
	void LaunchInvocationPattern(){

		sk.PS_DefenseMode.Play ();
		sk.defenseMode = true;
		// Takes the first free slot. FixedUpdate only calls this when a slot is free, so one of
		// the two branches runs.
		if (isPosTaken [0] == false) {
			tempPos = invokePos[0];
			isPosTaken[0] = true;
			posToInvoke = 0;

		}
		else if (isPosTaken [1] == false) {
			tempPos = invokePos[1];
			isPosTaken[1] = true;
			posToInvoke = 1;

		}
		CastInvokeCircle ();
		// Dealdamage is detached so the summon animation's events deal no damage, and BackToNormal
		// reattaches it. The hpStateAnimation is queued to loop after the summon animation.
		sk.anim.state.Event -= sk.Dealdamage;
		sk.anim.state.SetAnimation (0, "invocation_skeleton", false);
		sk.anim.state.AddAnimation (0, sk.hpStateAnimation, true, 0f);
	}

	void InvokeSkeleton(Spine.AnimationState state, int trackIndex, Spine.Event e){

		// Unsubscribing at once means only the first event of the summon animation spawns a
		// minion.
		sk.anim.state.Event -= InvokeSkeleton;
		CastInvokeBoom ();
		StopInvokeCircle ();
		// With one minion already out, ChangePatternSpeed(true) is called while howManyEnemies is
		// briefly one lower, and the count is restored right after.
		if (armyCount == 1) {
			CombatManager.cm.howManyEnemies--;
			CombatManager.cm.ChangePatternSpeed (true);
			CombatManager.cm.howManyEnemies++;
		}
		GameObject TpArmy = SkeletonArmy [UnityEngine.Random.Range (0, SkeletonArmy.Length)];
		GameObject newArmy = Instantiate (TpArmy, tempPos, TpArmy.transform.rotation) as GameObject;
		// The name carries the slot number, which is how FixedUpdate and DestroySkeletonArmy find
		// this minion again.
		newArmy.name = "SkeletonArmy_" + posToInvoke;
		SetRewardsToZero (newArmy.GetComponent<EnemyScript> ());
		newArmy.transform.parent = GameObject.Find ("EventLoc").transform;
		armyCount++;
		CombatManager.cm.howManyEnemies++;
		CombatManager.cm.ChangePatternSpeed (false);
	}
	/// <summary>
	/// Sets each reward range of the minion to 0..0.
	/// </summary>
	void SetRewardsToZero(EnemyScript es){
		foreach (Reward r in es.rewards) {
			r.minValue = 0;
			r.maxValue = 0;
		}
	}

	void DestroySkeletonArmy(){

		if (GameObject.Find ("SkeletonArmy_0")) {
			// Once the minion reports it is no longer alive, FixedUpdate destroys it and frees its
			// slot.
			GameObject.Find("SkeletonArmy_0").GetComponent<EnemyScript>().life = 0;
		}
		if (GameObject.Find ("SkeletonArmy_1")) {
			GameObject.Find("SkeletonArmy_1").GetComponent<EnemyScript>().life = 0;
		}
	}
	void CastInvokeCircle(){
		GameObject.Find ("PS_InvokeMark_" + posToInvoke).GetComponent<ParticleSystem>().Play();
	}
	void StopInvokeCircle(){
		GameObject.Find ("PS_InvokeMark_" + posToInvoke).GetComponent<ParticleSystem>().Stop();
	}
	void CastInvokeBoom(){
		AudioController.Play ("Invocation");
		GameObject.Find ("PS_InvokeBoom_" + posToInvoke).GetComponent<ParticleSystem>().Play();
	}


	void StartAnim(Spine.AnimationState state, int trackIndex){
		// Runs on every animation start, so the event handler is attached only for the summon
		// animation.
		if (sk.anim.AnimationName == "invocation_skeleton") {
			sk.anim.state.Event += InvokeSkeleton;
		}
	}
	void EndAnim(Spine.AnimationState state, int trackIndex){

		if (sk.anim.AnimationName == "invocation_skeleton") {
			sk.PS_DefenseMode.Stop ();
			sk.defenseMode = false;
			// After a 0.1 second pause, BackToNormal clears isDoingSomething, reattaches
			// Dealdamage and starts the next countdown with the full CD.
			StartCoroutine(BackToNormal(0.1f));
		}
	}
	IEnumerator BackToNormal(float d){
		yield return new WaitForSeconds (d);
		sk.isDoingSomething = false;
		sk.anim.state.Event += sk.Dealdamage;
		StartCoroutine (FinalCountdownToInvoke (CD));
	}

	void EndBoss(){
		GlobalManagerScript.gm.eManager.eventIsFinished = true;
	}
}
