/*
 * Stages a vampire boss that splits into bats at each quarter of life lost. FixedUpdate compares
 * the vampire's EnemyScript life with a threshold. DisVampire then locks the vampire and plays its
 * transform clip, whose event spawns the bats and whose end stores the vampire's life and destroys
 * it. Once no bats remain, a copy is instantiated, given the stored life, and brought back through
 * the inverse clip. Spine start and end callbacks on the current vampire drive these steps and the
 * death dialogue that leads to the rewards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossVampireManager : MonoBehaviour {

	/// <summary>
	/// Life threshold for the next split, equal to startLife × ecart.
	/// </summary>
	private float 	palier;
	/// <summary>
	/// Starts at 0.75 and drops 0.25 per split, so a vampire with 400 life splits at 300, 200 and
	/// 100. The life &gt; 0 check prevents a split at zero.
	/// </summary>
	private float	ecart;
	private float	startLife;
	private bool	vampOut;
	public GameObject	batGO;
	/// <summary>
	/// Count of living bats, raised once per spawn; the vampire returns only when it is back to 0.
	/// </summary>
	public int			batCount;
	public GameObject[]	batPos;
	public GameObject[]	batList;
	public GameObject 	vampire;
	public GameObject 	vampDoublure;
	private Vector3		vampPos;
	/// <summary>
	/// Vampire life saved on destruction and given back to the copy.
	/// </summary>
	public float		lifeStore;
	EnemyScript			vampScript;
	[HideInInspector]
	private ParticleSystem PS_Batcloud;
	/// <summary>
	/// Bats per split: batPos.Length-2 at first, and one more after each re-form.
	/// </summary>
	private int 		nbBats;
	
	public Reward[] rewards;
	
	void Start () {
		GlobalManagerScript.gm.eManager.isCombatEvent = true;
		transform.parent = GameObject.Find("EventLoc").transform;
		transform.position = new Vector3(0, 0, 0);
		// Relies on CombatManager.cm.actualEnemy having been set before this Start runs.
		vampire = CombatManager.cm.actualEnemy;
		vampScript = vampire.GetComponent<EnemyScript>();
		vampire.transform.position = GameObject.Find("VampLoc").transform.position;
		startLife = vampScript.life;
		ecart = 0.75f;
		palier = startLife * ecart;
		vampOut = false;
		nbBats = batPos.Length-2 ;
		batList = new GameObject[5];
		GameObject.Find("_BatLoc").transform.position = vampire.transform.position;
		vampPos = vampire.transform.position;
		PS_Batcloud = GameObject.Find("PS_Monster_Batcloud").GetComponent<ParticleSystem>();
		PS_Batcloud.transform.position = vampPos + new Vector3(0,-100,-200);
		// Hooks only the first vampire; each copy is hooked in Invokevampire.
		vampScript.anim.state.Start += StartAnim;
		vampScript.anim.state.End += EndAnim;
	}

	void FixedUpdate () {
		// DisVampire raises defenseMode before its first yield, so this condition fails on the
		// next tick even when one hit crossed two thresholds; the next split waits for the re-form.
		if(vampScript != null && vampScript.life <= palier && vampScript.life > 0 && !vampScript.defenseMode){
			StartCoroutine(DisVampire(1));	
		}
		// vampOut is cleared first so that only one Invokevampire starts.
		if(vampScript == null && vampOut && batCount == 0){
			vampOut = false;
			StartCoroutine(Invokevampire(0.5f));
		}
	}
	
	void Batparticules(){
		PS_Batcloud.Play();
	}
	
	/// <summary>
	/// Blocks charged attacks, lowers the threshold, and locks the vampire in defense with its
	/// damage hook removed and its coroutines stopped. After d seconds it plays changeforme and
	/// hooks Invokebats.
	/// </summary>
	IEnumerator DisVampire(float d) {
		HeroScript.script.disableChargeAtk = true;
		GameObjectExtensionsClass.ShakeThis(vampire, new Vector3(10, 15, 0), d);
		ecart -= 0.25f;
		palier = startLife * ecart;
		vampScript.PS_DefenseMode.Play();
		vampScript.defenseMode = true;
		vampScript.isDoingSomething = true;
		vampScript.anim.state.Event -= vampScript.Dealdamage;
		vampScript.StopAllCoroutines();
		yield return new WaitForSeconds(d);
		vampScript.PS_DefenseMode.Stop();
		vampScript.anim.state.SetAnimation(0, "changeforme", false);
		// Every Spine event of the current vampire now spawns a full set of bats.
		vampScript.anim.state.Event += Invokebats;
	
	}
	
	/// <summary>
	/// Spawns nbBats bats at the vampire's spot. Each bat records its slot and index, flies to its
	/// slot after 1.25 s over 1 s, and is made touchable 1.875 s after spawning.
	/// </summary>
	void Invokebats(Spine.AnimationState state, int trackIndex, Spine.Event e){
		float speed =1.25f;
		for(int i = 0; i < nbBats; i++){
			GameObject bat = Instantiate(batGO, vampPos, batGO.transform.rotation) as GameObject ;
			bat.transform.parent = GameObject.Find("EventLoc").transform;
			bat.GetComponent<BatAddScript>().initPos = batPos[i].transform.position;
			bat.GetComponent<BatAddScript>().num = i;
			batList[i] = bat;
			batCount ++;
			LeanTween.move(bat, batPos[i].transform.position, 1).setEase(LeanTweenType.easeOutSine).setDelay(speed);
		}
		StartCoroutine(BatsTouchable(speed*1.5f));
		vampOut = true;
	}
	
	/// <summary>
	/// Stops the bats' shield particles first, drops their defenseMode 0.3 s later so they can be
	/// hit, and re-enables charged attacks.
	/// </summary>
	IEnumerator BatsTouchable(float d){
		yield return new WaitForSeconds(d);
		for(int i = 0; i < nbBats; i++){
			batList[i].GetComponent<EnemyScript>().PS_DefenseMode.Stop();
		}
		yield return new WaitForSeconds(0.3f);
		for(int i = 0; i < nbBats; i++){
			batList[i].GetComponent<EnemyScript>().defenseMode = false;
		}
		HeroScript.script.disableChargeAtk = false;
	}
	
	/// <summary>
	/// Saves the life and nulls the references, so FixedUpdate's vampScript == null check sees the
	/// vampire as gone, then destroys it.
	/// </summary>
	void Destroyvamp(){
		lifeStore = vampScript.life;
		vampScript.defenseMode = false;
		vampScript = null;
		CombatManager.cm.actualEnemy = null;
		Destroy(vampire);
		vampire = null;
	}
	
	IEnumerator Invokevampire(float d){
		HeroScript.script.disableChargeAtk = true;
		yield return new WaitForSeconds(d);
		vampire = Instantiate(vampDoublure, vampPos, transform.rotation) as GameObject;
		vampire.transform.parent = GameObject.Find("EventLoc").transform;
		vampire.transform.position = vampPos;
		CombatManager.cm.actualEnemy = vampire;
		vampScript = vampire.GetComponent<EnemyScript>();
		
		// The copy's Start runs first: it scales its life and hooks Dealdamage, which the lines
		// below set back for the re-form (ReadyVampire hooks Dealdamage again).
		yield return null;
		vampScript.anim.state.Start += StartAnim;
		vampScript.anim.state.End += EndAnim;
		vampScript.anim.state.SetAnimation(0, "changeformeInverse", false);
		vampScript.life = lifeStore;
		// The copy uses the low-HP idle when the stored life is at or below 30% of startLife.
		if(vampScript.life <= 0.3 * startLife){
			vampScript.hpStateAnimation = "idle_combat_lowhp";
		}
		vampScript.defenseMode = true;
		vampScript.isDoingSomething = true;
		vampScript.anim.state.Event -= vampScript.Dealdamage;
		vampScript.StopAllCoroutines();
		vampScript.anim.state.Event += Cleanbats;
	}
	/// <summary>
	/// Runs on the copy's first Spine event and unsubscribes itself. It marks this round's bats for
	/// destruction and adds one bat to the next round.
	/// </summary>
	void Cleanbats(Spine.AnimationState state, int trackIndex, Spine.Event e){
		vampScript.anim.state.Event -= Cleanbats;
		for(int i = 0; i < nbBats; i++){
			batList[i].GetComponent<BatAddScript>().isDestroy = true;
		}
		nbBats ++;
	}
	
	/// <summary>
	/// Releases the copy: idle loop, defense and busy flags cleared, Dealdamage hooked again, and
	/// charged attacks re-enabled.
	/// </summary>
	IEnumerator ReadyVampire(float d){
		yield return new WaitForSeconds(d);
		vampScript.anim.state.SetAnimation(0, "idle_combat", true);
		vampire.GetComponent<EnemyScript>().enabled = true;
		vampScript.defenseMode = false;
		vampScript.isDoingSomething = false;
		vampScript.anim.state.Event += vampScript.Dealdamage;
		HeroScript.script.disableChargeAtk = false;
	}
	
	void StartAnim(Spine.AnimationState state, int trackIndex){
		if(vampScript.anim.AnimationName == "changeforme"){
			Batparticules();
		}
		else if(vampScript.anim.AnimationName == "changeformeInverse"){
			Batparticules();
		}
		else if(vampScript.anim.AnimationName == "death"){
			Batparticules();
		}
	}
	
	void EndAnim(Spine.AnimationState state, int trackIndex){
		if(vampScript.anim.AnimationName == "changeforme"){
			Destroyvamp();
		}
		else if(vampScript.anim.AnimationName == "changeformeInverse"){
			StartCoroutine(ReadyVampire(0.25f));
		}
		else if(vampScript.anim.AnimationName == "death"){
			StartCoroutine(DeadVamp(1f));
		}
	}
	
	/// <summary>
	/// After d seconds, loops after_death and starts the dialogue, with EndingVampire as its
	/// completion callback.
	/// </summary>
	IEnumerator DeadVamp(float d){
		yield return new WaitForSeconds(d);
		vampScript.anim.state.SetAnimation(0, "after_death", true);
		
		DialogueManager.dm.onComplete = EndingVampire;
		DialogueManager.dm.MultiDial("Boss", "Vampire", "txt", "vampire", 1, false, 4, false, null);
	}
	
	void EndingVampire(){
		Batparticules();
		StartCoroutine(RewardVamp(0.5f));
	}
	
	/// <summary>
	/// Pops each reward one second apart at the bat cloud, then marks the event finished.
	/// </summary>
	IEnumerator RewardVamp(float d){
		yield return new WaitForSeconds(d);
		Destroy(vampire);
		yield return new WaitForSeconds(1);
		foreach (Reward r in rewards) {
			yield return new WaitForSeconds(1);
			GlobalManagerScript.gm.rManager.PopReward(r, PS_Batcloud.transform.position);
		}
		GlobalManagerScript.gm.eManager.eventIsFinished = true;
	}
	

}
