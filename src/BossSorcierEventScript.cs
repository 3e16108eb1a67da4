/*
 * Stages a two-enemy boss fight with a Sorcier and a Hood, linked by dialogues whose onComplete
 * callbacks start each next step. Start spawns the Sorcier frozen, its dialogue spawns the Hood,
 * and a second dialogue starts the battle through StartBossBattle. FixedUpdate then polls both
 * enemies: the Sorcier's death enrages the Hood, the Hood's death can enrage the Sorcier, and when
 * both are gone the bombing ends and rewards are dealt. SorcierDefeated, SorcierOut and
 * ScreenLightning run the Sorcier's exit through a door, ending with esS.isAlive set to false so
 * that FixedUpdate marks it dead.
 */
using UnityEngine;
using System.Collections;

public class BossSorcierEventScript : MonoBehaviour {

	public GameObject SorcierGO;
	public GameObject TheHoodGO;
	[Tooltip("Position Sorcier/Hood")]
	public GameObject[] Pos_Boss;
	[HideInInspector]
	public BossSorcierBomb bs;
	[HideInInspector]
	public GameObject Sorcier;
	BossSorcierScript esS;
	[HideInInspector]
	public GameObject TheHood;
	EnemyScript esH;
	public GameObject PS_Smoke;
	public ParticleSystem Ps_Eclair;
	public ParticleSystem Ps_Electricity;
	public bool isSorcierDead;
	public bool isSorcierEnraged;
	public bool isHoodDead;
	public bool isHoodEnraged;
	/// <summary>
	/// While set, FixedUpdate calls ScreenLightningEffect on every step.
	/// </summary>
	bool isScreenLightning;


	public float delayApparitionSorcier;
	public float delayApparitionHood;
	
	public Reward[] rewards;
	bool isrewarded;
	
	void Start () {
		this.name = "BossSorcierEvent";
		bs = GameObject.Find ("BombEvent").GetComponent<BossSorcierBomb> ();
		// StartCoroutine runs InvokeSorcier up to its first yield at once, so Sorcier and esS are
		// set before the first FixedUpdate.
		StartCoroutine (InvokeSorcier (delayApparitionSorcier));
		isSorcierDead = false;
		isHoodDead = false;
		isHoodEnraged = false;
		isSorcierEnraged = false;
	}
	
	void FixedUpdate () {
		// The Sorcier counts as dead only through isAlive, which SorcierOut or ScreenLightning
		// sets to false.
		if (esS != null && esS.isAlive == false && isSorcierDead == false) {
			isSorcierDead = true;
		}
		if (isSorcierDead && !isHoodEnraged && !isHoodDead) {
			isHoodEnraged = true;
			EnrageTheHood();
		}
		if (esH != null && esH.life <= 0 && !isHoodDead) {
			isHoodDead = true;
			ElecSword(false);
		}
		// The Sorcier enrages only if it still has more than a third of lowLife; with lowLife 30
		// that means life above 9.9. isSorcierEnraged keeps this to one run.
		if(isHoodDead && !isSorcierEnraged & esS.life > (0.33f * esS.lowLife)){
			isSorcierEnraged = true;
			StartCoroutine(EnrageSorcier());
		}
		// Called on each step so the spark effect follows the moving sword bone.
		if (!isHoodDead && isHoodEnraged) {
			ElecSword(true);
		}
		// Setting bombingEnd here makes BossSorcierBomb stop its wave and clear the remaining
		// bombs on its next Update. isrewarded keeps this to one run.
		if (isSorcierDead && isHoodDead && !bs.bombingEnd && !isrewarded) {
			isrewarded = true;
			bs.bombingEnd = true;
			StartCoroutine(DealRewards());
		}
		if (isScreenLightning) {
			ScreenLightningEffect ();
		}

	}

	IEnumerator InvokeSorcier(float t){
		// Charge attacks stay disabled until StartBossBattle.
		HeroScript.script.disableChargeAtk = true;
		Sorcier = Instantiate (SorcierGO, Pos_Boss [0].transform.position, SorcierGO.transform.rotation) as GameObject;
		Sorcier.transform.parent = GameObject.Find("EventLoc").transform;
		esS = Sorcier.GetComponent<BossSorcierScript> ();
		esS.isDoingSomething = true;
		esS.StopAllCoroutines ();
		esS.defenseMode = true;
		yield return new WaitForSeconds (t);
		// onComplete is set before MultiDial, so the Hood appears when this dialogue ends.
		DialogueManager.dm.onComplete = InvokeTheHood;
		DialogueManager.dm.MultiDial ("Boss", "Sorcier", "txt", "Sorcier", 1, false, 4, false);

	}

	void InvokeTheHood(){
		PS_Smoke = Instantiate (PS_Smoke, Pos_Boss [1].transform.position + new Vector3 (0, 0, -100), TheHoodGO.transform.rotation) as GameObject;
		PS_Smoke.transform.parent = GameObject.Find("EventLoc").transform;
		TheHood = Instantiate (TheHoodGO, Pos_Boss [1].transform.position, TheHoodGO.transform.rotation) as GameObject;
		TheHood.transform.parent = GameObject.Find("EventLoc").transform;
		esH = TheHood.GetComponent<EnemyScript> ();
		GlobalManagerScript.gm.eManager.howmanyenemies++;
		StopBattleScript (esH);
		StartCoroutine (PreBattle (delayApparitionHood));
	}

	IEnumerator PreBattle(float t){
		yield return new WaitForSeconds (t);
		DialogueManager.dm.onComplete = StartBossBattle;
		string[] pps = new string[2];
		pps [0] = "Hood";
		pps [1] = "Sorcier";
		DialogueManager.dm.MultiDial ("Boss", "Sorcier", "txt2", "Sorcier", 1, false, 2, true, pps);
	}
	/// <summary>
	/// Combatants already dead stay frozen; only living ones are released.
	/// </summary>
	void StartBossBattle(){
		HeroScript.script.disableChargeAtk = false;
		GlobalManagerScript.gm.eManager.isCombatEvent = true;
		if (!isSorcierDead) {
			esS.isDoingSomething = false;
			esS.defenseMode = false;
		}
		if (!isHoodDead) {
			StartBattleScript(esH);
		}
	}

	void EnrageTheHood(){
		esH.attack++;
		esH.attackShieldDamage += 40;
		for (int im = 0; im < esH.patterns.Length; im++) {
			for (int ia = 0; ia < esH.patterns[im].actions.Length; ia ++) {
				// Example: a 2 second action delay becomes 1.2 seconds.
				esH.patterns[im].actions[ia].delay *= 0.6f;
			}
		}
	}
	void ElecSword(bool isElec){
		// The particle is placed at the Hood's position offset by the sword bone's world
		// coordinates, at z -100, and turned to the bone's rotation. Play and Stop are called only
		// when the state changes.
		Vector3 swordpos = TheHood.transform.position + new Vector3 (TheHood.GetComponent<SkeletonAnimation>().skeleton.FindBone ("Sword").worldX, TheHood.GetComponent<SkeletonAnimation>().skeleton.FindBone ("Sword").worldY, -100f);
		float swordrot = TheHood.GetComponent<SkeletonAnimation>().skeleton.FindBone ("Sword").WorldRotation;
		ParticleSystem elec = TheHood.transform.FindChild ("PE_Monster_Loc/PS_ElecSword").GetComponent<ParticleSystem> ();
		elec.gameObject.transform.position = swordpos;
		elec.gameObject.transform.localEulerAngles = new Vector3 (0f, 0f, swordrot);
		if (isElec) {
			if (!elec.isPlaying) {
				elec.Play ();
			}
		} else {
			if(elec.isPlaying){
				elec.Stop();
			}
		}
	}

	public IEnumerator EnrageSorcier (){
		HeroScript.script.disableChargeAtk = true;
		esS.isDoingSomething = true;
		esS.StopAllCoroutines ();

		esS.anim.state.SetAnimation (0, esS.hpStateAnimation, true);
		esS.defenseMode = true;
		yield return new WaitForSeconds (1);
		for (int ip = 0; ip < esS.patterns.Length; ip ++) {
			for (int ia = 0; ia < esS.patterns[ip].bossActions.Length; ia++) {
				// Every Attaque action becomes Magie, and its delay is raised by 1.
				if(esS.patterns[ip].bossActions[ia].name == BossAction.Attaque){
					esS.patterns[ip].bossActions[ia].name = BossAction.Magie;
					esS.patterns[ip].bossActions[ia].delay += 1;
				}
			}
		}
		DialogueManager.dm.onComplete = StartBossBattle;
		DialogueManager.dm.MultiDial ("Boss", "Sorcier", "txt3", "Sorcier", 1, false, 2, false);
	}

	void StopBattleScript(EnemyScript script){
		script.isDoingSomething = true;
		script.StopAllCoroutines ();
		script.defenseMode = true;
		script.isStunned = false;
		esH.anim.state.SetAnimation (0, esH.hpStateAnimation, true);
	}
	void StartBattleScript(EnemyScript script){
		script.isDoingSomething = false;
		script.defenseMode = false;
	}
	/// <summary>
	/// Freezes both enemies and picks the parting dialogue by whether the Hood is alive and whether
	/// the "SceneFinaleEvent" scripted event is present. Every branch ends in TransitionSorcierOut.
	/// </summary>
	public IEnumerator SorcierDefeated(){
		HeroScript.script.disableChargeAtk = true;
		esS.defenseMode = true;
		esS.anim.state.SetAnimation (0, esS.hpStateAnimation, true);
		StopBattleScript (esH);
		yield return new WaitForSeconds (0.75f);
		if (!isHoodDead) {
			DialogueManager.dm.onComplete = TransitionSorcierOut;
			DialogueManager.dm.MultiDial ("Boss", "Sorcier", "txt4", "Sorcier", 1, false, 2, false);
		} else {
			DialogueManager.dm.onComplete = TransitionSorcierOut;
			if(GlobalManagerScript.gm.eManager.CheckForScriptedEvent("SceneFinaleEvent")){
				DialogueManager.dm.MultiDial ("Boss", "Sorcier", "txt5", "Sorcier", 1, false, 2, false);
			}else{
				DialogueManager.dm.MultiDial ("Boss", "Sorcier", "txt6", "Sorcier", 1, false, 2, false);
			}
		}
	}

	void TransitionSorcierOut(){
		StartCoroutine (SorcierOut ());
	}

	/// <summary>
	/// The door opens; 1.5 seconds later the fade starts, and 1.75 seconds after that the door
	/// closes. The door's collider is turned on and the Sorcier's is turned off.
	/// </summary>
	IEnumerator SorcierOut(){
		GameObject.Find ("Decors_Porte").GetComponent<tk2dSpriteAnimator>().Play();
		yield return new WaitForSeconds (1.5f);
		StartCoroutine (DisappearEffect ());
		yield return new WaitForSeconds (1.75f);
		GameObject.Find ("Decors_Porte").GetComponent<tk2dSpriteAnimator>().Play("Porte_Close");
		GameObject.Find ("Decors_Porte").GetComponent<BoxCollider>().enabled = true;
		Sorcier.GetComponent<BoxCollider> ().enabled = false;
		// If the Hood is alive, the lightning sequence runs first and sets isAlive to false at its
		// end; otherwise the Sorcier is marked dead at once.
		if (!isHoodDead) {
			StartCoroutine(ScreenLightning());
		} else {
			esS.isAlive = false;
		}
	}
	public IEnumerator DisappearEffect(){
		float alpha = Sorcier.GetComponent<SkeletonAnimation> ().skeleton.a;
		// From an alpha of 1 this takes about twenty-one steps of 0.05 seconds and ends just below
		// 0.
		while (alpha >= 0) {
			alpha -= 0.05f;
			Sorcier.GetComponent<SkeletonAnimation>().skeleton.a = alpha;
			yield return new WaitForSeconds(0.05f);
		}
	}
	
	IEnumerator ScreenLightning () {
		esH.anim.state.SetAnimation (0, "enrage", true);
		ParticleSystem PS_ES = TheHood.transform.FindChild ("PE_Monster_Loc/PS_ElecSword").GetComponent<ParticleSystem> ();
		float tpRot = TheHood.GetComponent<SkeletonAnimation>().skeleton.FindBone ("Sword").WorldRotation;
		PS_ES.gameObject.transform.localEulerAngles = new Vector3 (0f, 0f, tpRot);
		// ScreenLightningEffect shrinks this size by 15 per fixed step and stops once it falls
		// below 225, reaching 210 after 186 steps from 3000. After 4 seconds it is reset to 225.
		PS_ES.startSize = 3000;
		PS_ES.Play ();
		isScreenLightning = true;
		yield return new WaitForSeconds (4);
		isScreenLightning = false;
		PS_ES.startSize = 225;
		esH.anim.state.SetAnimation (0, esH.hpStateAnimation, true);
		StartBattleScript (esH);
		// Setting isAlive to false lets FixedUpdate mark the Sorcier dead, which then enrages the
		// Hood.
		esS.isAlive = false;
		HeroScript.script.disableChargeAtk = false;
	}
	void ScreenLightningEffect(){
		Vector3 swordpos = TheHood.transform.position + new Vector3 (TheHood.GetComponent<SkeletonAnimation>().skeleton.FindBone ("Sword").worldX, TheHood.GetComponent<SkeletonAnimation>().skeleton.FindBone ("Sword").worldY, -100f);
		float swordrot = TheHood.GetComponent<SkeletonAnimation>().skeleton.FindBone ("Sword").WorldRotation;
		ParticleSystem elec = TheHood.transform.FindChild ("PE_Monster_Loc/PS_ElecSword").GetComponent<ParticleSystem> ();
		elec.gameObject.transform.position = swordpos;
		elec.gameObject.transform.localEulerAngles = new Vector3 (0f, 0f, swordrot);
		if (elec.startSize >= 225) {
			elec.startSize -= 15;
		}
	}
	IEnumerator DealRewards(){
		// Rewards pop at Pos_Boss[1] one per second. The event then finishes and charge attacks
		// are re-enabled.
		yield return new WaitForSeconds (0.5f);
		foreach (Reward r in rewards) {
			GlobalManagerScript.gm.rManager.PopReward(r, Pos_Boss[1].transform.position); 
			yield return new WaitForSeconds(1f);
		}
		GlobalManagerScript.gm.eManager.eventIsFinished = true;
		HeroScript.script.disableChargeAtk = false;
	}
		
}
