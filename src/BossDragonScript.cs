/*
 * Drives the dragon final boss. Start scales its stats by difficulty, hooks Spine animation
 * callbacks and opens a dialogue chain (Talk, Surprise, DragonApparition, begin dialogue,
 * ResumeAction) before any fighting. Update then starts a random pattern whenever isDoingSomething
 * is false, and LancerSequence runs its actions in order through ExecuterAction. Hits land through
 * Spine events in Dealdamage, where a perfect block cancels the sequence and stuns the boss. At
 * zero life the end dialogue leads to Death, which pays out rewards and shows victory.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// One step of a pattern. delay is waited before the action, and howlong is how long Defense holds
/// its clip.
/// </summary>
[System.Serializable]
public class DragonActions{
	public DragonAction name;
	public float delay;
	public float howlong;
}

[System.Serializable]
public class SequenceDragon{
	public DragonActions[] bossActions;
}

public class BossDragonScript : MonoBehaviour {

	//Les Valeurs
	public float life;
	/// <summary>
	/// The rank bonus is added first and the total is then doubled in Start; Dealdamage rounds this
	/// times a ratio into a hit count.
	/// </summary>
	public float attack;
	public float attackShieldDamage;
	[HideInInspector]
	public bool defenseMode;
	[HideInInspector]
	public bool isStunned;
	public float stunDuration;
	public SequenceDragon[] patterns;
	[HideInInspector]
	public float delay;
	[HideInInspector]
	public bool isStarted;
	public Reward[] rewards;
	public bool onlySoloBattle;
	[HideInInspector]
	public SkeletonAnimation anim;
	/// <summary>
	/// Update starts a pattern only while this is false. StopAction, Stunned and Update set it;
	/// LancerSequence, Stunned and ResumeAction clear it.
	/// </summary>
	public bool isDoingSomething;
	[HideInInspector]
	public bool isAlive;
	
	[HideInInspector]
	public ParticleSystem PS_DefenseMode;
	[HideInInspector]
	public ParticleSystem PS_Stun;
	[HideInInspector]
	public ParticleSystem PS_Alert;
	[HideInInspector]
	public ParticleSystem PS_Death;
	[HideInInspector]
	public GameObject deatheffect;
	bool deathlaunched;
	
	[HideInInspector]
	public string hpStateAnimation;
	[HideInInspector]
	public float lowLife;
	/// <summary>
	/// Set and cleared by StartAnim and EndAnim for the defense, attaque, magie and stun clips.
	/// </summary>
	public bool isInAction;
	
	private BossFinalEventScript ef;
	
	private GameObject flames;
	private GameObject fumee;
	/// <summary>
	/// Lets Update place and play the smoke at the nose bone; it is off during the bite clip and
	/// before the dragon appears.
	/// </summary>
	private bool startAnimDragon;
	
	private GlobalManagerScript gmscript;
	private ParticlesManagerScript pm;
	
	public int TalkNbDialines;
	public int beginNbDialines;
	public int endNbDialines;
	public ParticleSystem PS_Hit;
	private Vector3 spinePos;
				
	/// <summary>
	/// The collider stays off for the first 1.5 seconds and the smoke starts 0.5 seconds later.
	/// When the begin dialogue completes it calls ResumeAction, which is what first lets Update
	/// start patterns.
	/// </summary>
	private IEnumerator DragonApparition(){
		startAnimDragon = false;
		GetComponent<BoxCollider>().enabled = false;
		GetComponent<SkeletonAnimation>().state.AddAnimation(0, "idle_combat", true, 0);
		
		yield return new WaitForSeconds(1.5f);
		GetComponent<BoxCollider>().enabled = true;
		
		yield return new WaitForSeconds(0.5f);
		startAnimDragon = true;
		
		DialogueManager.dm.onComplete = ResumeAction;
		DialogueManager.dm.MultiDial("Boss","Dragon","begin", "Dragon", 1, false, beginNbDialines, false, null);
	}
	
	// Use this for initialization
	void Awake () {
		isAlive  = true;
		
		hpStateAnimation = "idle_combat";
		
		
		anim = this.gameObject.GetComponent<SkeletonAnimation>();
		
		gmscript = GameObject.Find("GlobalManager").GetComponent<GlobalManagerScript>();
		
		pm = GameObject.Find("ParticlesManager").GetComponent<ParticlesManagerScript>();
		
		PS_DefenseMode = transform.FindChild("PE_Monster_Loc/PS_Monster_DefenseMode").GetComponent<ParticleSystem>();
		PS_Stun = transform.FindChild("PE_Monster_Loc/PS_Monster_Stun").GetComponent<ParticleSystem>();
		PS_Alert = transform.FindChild("PE_Monster_Loc/PS_Monster_Alert").GetComponent<ParticleSystem>();
		PS_Death = transform.FindChild("PE_Monster_Loc/PS_Monster_Death").GetComponent<ParticleSystem>();
		PS_Hit = transform.FindChild("PE_Monster_Loc/PS_Hit").GetComponent<ParticleSystem>();
		flames = transform.FindChild("PE_Monster_Loc/Flammes").gameObject;
		fumee = transform.FindChild("PE_Monster_Loc/Fumee").gameObject;
	}
	
	public IEnumerator Start () {
		
		ef = GameObject.Find("SceneFinaleEvent").GetComponent<BossFinalEventScript>();
		// Runs before the doubling and lowLife so both use upgraded values: life 1000 with a 20
		// bonus becomes 1200, and lowLife becomes 360.
		RankUpgrade(gmscript.difficulty);
		attack = attack * 2f;
		lowLife = life * 0.3f;
		anim.state.Event += Dealdamage;
		anim.state.Start += StartAnim;
		anim.state.End += EndAnim;
		
		yield return new WaitForSeconds(delay);
		float rand;
		// Solo battles add up to half a second more of random wait.
		if(onlySoloBattle)
			rand = Random.Range(0f, 0.5f);
		else
			rand = 0;
		
		yield return new WaitForSeconds(rand);
		isStarted = true;
		// Marks the boss busy and in defense so the opening dialogues play before isStarted can
		// let Update start a pattern.
		StopAction();
		
		Talk();
	}
	
	void Talk(){
		DialogueManager.dm.onComplete = Surprise;
		DialogueManager.dm.MultiDial("Boss","Dragon","txt","Sorcier", 1, false, TalkNbDialines, false, null);
	}
	
	void Surprise(){
		GetComponent<SkeletonAnimation>().timeScale = 1;
		StartCoroutine(DragonApparition());
	}
	
	
	/// <summary>
	/// Spine end callback; it checks the name anim currently reports, and for defense it also
	/// leaves defense mode and stops its effect.
	/// </summary>
	void EndAnim (Spine.AnimationState state, int trackIndex) {
		if(anim.AnimationName == "defense"){
			defenseMode = false;
			PS_DefenseMode.Stop();
			isInAction = false;
		}
		else if(anim.AnimationName == "attaque"){
			isInAction = false;
		}
		else if(anim.AnimationName == "magie"){
			isInAction = false;
		}
		else if(anim.AnimationName == "stun"){
			PS_Stun.Stop();
			isInAction = false;
		}
	}
	
	void StartAnim (Spine.AnimationState state, int trackIndex) {
		if(anim.AnimationName == "defense"){
			isInAction = true;
			defenseMode = true;
			PS_DefenseMode.Play();
		}
		else if(anim.AnimationName == "attaque"){
			isInAction = true;
		}
		else if(anim.AnimationName == "magie"){
			isInAction = true;
		}
		else if(anim.AnimationName == "stun"){
			isInAction = true;
			PS_Stun.Play();
		}
	}

	// Update is called once per frame
	void Update () {
		// Nothing in here runs once the boss or the hero is dead.
		if(isAlive && gmscript.hero.GetComponent<HeroScript>().isAlive){
			if(!isDoingSomething && isStarted){
				isDoingSomething = true;
				if(patterns.Length > 0){
					// Uniform pick among all patterns. With an empty array, isDoingSomething stays
					// true until Stunned or ResumeAction clears it.
					int rand = Random.Range(0, patterns.Length);
					StartCoroutine(LancerSequence(patterns[rand]));
				}
			}
			
			if(life < lowLife){
				hpStateAnimation = "idle_combat_lowhp";
				// The idle clip is swapped only while the other idle is playing, so an action clip
				// is never cut; actions return to hpStateAnimation when they end.
				if(anim.AnimationName == "idle_combat"){
					anim.state.SetAnimation(0, hpStateAnimation, true);
				}
			}
			else{
				hpStateAnimation = "idle_combat";
				if(anim.AnimationName == "idle_combat_lowhp"){
					anim.state.SetAnimation(0, hpStateAnimation, true);
				}
			}
			
			// deathlaunched keeps this to one pass: running actions are cancelled, the boss goes
			// back to idle, the flames stop and the end dialogue starts.
			if(life <= 0 && !deathlaunched){
					deathlaunched = true;
					StopAction();
					anim.state.SetAnimation(0, hpStateAnimation, true);
					flames.GetComponentInChildren<ParticleSystem>().Stop();
					EndBoss();
			}
			
			
			if(startAnimDragon == true && fumee != null && GetComponent<SkeletonAnimation>().state.GetCurrent(0) != null){
				if(!fumee.GetComponentInChildren<ParticleSystem>().isPlaying)
					fumee.GetComponentInChildren<ParticleSystem>().Play();
				// The smoke sits at half the nose bone's world offset from the boss.
				fumee.transform.position = transform.position + new Vector3(GetComponent<SkeletonAnimation>().skeleton.FindBone("nez").worldX * 0.5f, GetComponent<SkeletonAnimation>().skeleton.FindBone("nez").worldY * 0.5f, 0);
			}
			else{
				fumee.GetComponentInChildren<ParticleSystem>().Stop();
			}
			
			if(isStunned){
				flames.GetComponentInChildren<ParticleSystem>().Stop();
			}
		}
	}
	
	/// <summary>
	/// Runs for every Spine event but acts only while attaque or magie is current; the hero's block
	/// flags at that moment choose the outcome.
	/// </summary>
	public void Dealdamage (Spine.AnimationState state, int trackIndex, Spine.Event e) {

		HeroScript hs = gmscript.hero.GetComponent<HeroScript>();
		Vector3 posImpact = gmscript.hero.transform.position + new Vector3(0, 200, 0);
		
		if(anim.AnimationName == "attaque" || anim.AnimationName == "magie"){
			
			if(hs.isPerfectBlock){
				// This cancels the running sequence and action, so what Attaque resets after its
				// clip is reset here. Stunned later clears isDoingSomething, which lets a new
				// pattern start.
				StopAllCoroutines();
				attackShieldDamage = 0;
				startAnimDragon = true;
				StartCoroutine(Stunned(0f,stunDuration));
				hs.PS_PerfectBlock.Play();
				GameObject.Find("PerfectText").GetComponent<ParticleSystem>().Play();
				
				Camera.main.gameObject.ShakeThis(new Vector3(10,10,0), 0.1f);
			}
			else{
				if(!hs.bouclierOn){
					Instantiate(pm.PS_Monster_Attack, posImpact, pm.PS_Monster_Attack.transform.rotation);
					gmscript.hero.gameObject.ShakeThis(new Vector3(10,0,0), 0.1f);

					// Example with attack 6: a bite gives 6 hits, and magic gives round(1.8) = 2.
					// Each hit costs 0.5 life, so a bite takes 3 life, or 6 if the hero is
					// poisoned.
					float dammageRatio;
					if(anim.AnimationName == "magie")
						dammageRatio = 0.3f;
					else
						dammageRatio = 1;

					//On calcule le nombre d'interval de 0.5
					int maxInterval = Mathf.RoundToInt(attack * dammageRatio);
					
					for (int i = 0; i < maxInterval; i++) {
						//S'il est empoisonné, l'heros perd 1PV par interval
						if(hs.isPoisoned)
							hs.Life -=1;
						else
							hs.Life -=0.5f;
						hs.SetLife(hs.Life);
						StartCoroutine(hs.HitEffect());
					}
				}
				else{	
					if(hs.isGreatBlock){
						hs.PS_GreatBlock.Play();
						GameObject.Find("GreatText").GetComponent<ParticleSystem>().Play();
					}
					if(hs.isGoodBlock){
						hs.PS_GoodBlock.Play();
						GameObject.Find("GoodText").GetComponent<ParticleSystem>().Play();
					}
					Instantiate(pm.PS_Monster_AttackMissed, posImpact, pm.PS_Monster_AttackMissed.transform.rotation);
					
					// While an Attaque runs this is 30, so a blocked bite removes 30 percent of
					// the bar's current width: 1.0 becomes 0.7, then 0.49, and it never goes below
					// 0.
					tk2dSprite bar = GameObject.Find("ShieldBar").GetComponent<tk2dSprite>();
					Vector3 tmp = bar.scale;
					tmp.x -= tmp.x * attackShieldDamage * 0.01f;
					if(tmp.x < 0)
						tmp.x = 0;
					bar.scale = tmp;
				}	
			}
		}	
    }
	
	IEnumerator Attaque(float delay){
		// Only during Attaque is this 30. It is reset to 0 once the clip has played, or by a
		// perfect block that cuts it short.
		attackShieldDamage = 30;
		yield return new WaitForSeconds(delay);
		startAnimDragon = false;
		
		// The warning shows only below difficulty 3 for bites, and only below 2 for magic in
		// Magie.
		if(gmscript.difficulty < 3)
			PS_Alert.Play();
		
		anim.state.SetAnimation(0, "attaque", false);
		// Waits the clip's own duration; LancerSequence waits the same duration, so its next step
		// starts once this reset is done.
		float time = anim.skeleton.Data.FindAnimation("attaque").duration;
		yield return new WaitForSeconds(time);
		
		anim.state.SetAnimation(0, hpStateAnimation, true);
		startAnimDragon = true;
		attackShieldDamage = 0;
	}
	
	
	
	IEnumerator Magie(float delay){
		yield return new WaitForSeconds(delay);
		
		if(gmscript.difficulty < 2)
			PS_Alert.Play();
		
		
		anim.state.SetAnimation(0, "magie", false);
		float time = anim.skeleton.Data.FindAnimation("magie").duration;
		// The flames start with the clip and are stopped after 2.5 seconds.
		StartCoroutine(FlameThrower(2.5f));
		yield return new WaitForSeconds(time);
		
		anim.state.SetAnimation(0, hpStateAnimation, true);
	}
	
	IEnumerator FlameThrower(float delay){
		// Puts the flames at half the flamme bone's offset and pushes them forward in z. A stopped
		// system is played, with its sound; a playing one is stopped, so repeated calls toggle it.
		flames.transform.position = transform.position + new Vector3(GetComponent<SkeletonAnimation>().skeleton.FindBone("flamme").worldX * 0.5f, GetComponent<SkeletonAnimation>().skeleton.FindBone("flamme").worldY * 0.5f, -240f);
		if(flames.GetComponentInChildren<ParticleSystem>().isStopped){
			flames.GetComponentInChildren<ParticleSystem>().Play();
			StartCoroutine(FlameSound());
		}
		else if(flames.GetComponentInChildren<ParticleSystem>().isPlaying)
			flames.GetComponentInChildren<ParticleSystem>().Stop();
		yield return new WaitForSeconds(delay);
		flames.GetComponentInChildren<ParticleSystem>().Stop();
	}
	
	IEnumerator Defense(float delay, float howlong){
		yield return new WaitForSeconds(delay);
		
		anim.state.SetAnimation(0, "defense", true);
		
		yield return new WaitForSeconds(howlong);
		
		anim.state.SetAnimation(0, hpStateAnimation, true);
	}
	
	/// <summary>
	/// Cancels every coroutine here, including a running sequence, Stunned and any pending Attaque
	/// reset, and keeps the boss busy and in defense until ResumeAction.
	/// </summary>
	public void StopAction(){
		isDoingSomething = true;
		StopAllCoroutines();
		defenseMode = true;
	}
	
	/// <summary>
	/// Frees Update to start patterns and marks the event manager as in combat.
	/// </summary>
	public void ResumeAction(){
		isDoingSomething = false;
		defenseMode = false;
		GlobalManagerScript.gm.eManager.isCombatEvent = true;
	}
	
	public void EndBoss() {
		DialogueManager.dm.onComplete = LaunchDeath;
		DialogueManager.dm.MultiDial("Boss","Dragon","end","Dragon", 1, false, endNbDialines, false, null);
	}

	void LaunchDeath() {
		StartCoroutine(Death());
	}
		
	/// <summary>
	/// Updates the enemy count and the saved kill count before the clip plays; rewards then pop one
	/// per second after it. isAlive turns false only at the end, stopping Update, and victory is
	/// shown next.
	/// </summary>
	IEnumerator Death() {

		gmscript.eManager.howmanyenemies--;
		SaveManagerScript.SaveManager.save_playerkills++;
		SaveManagerScript.SaveManager.Save();
		
		GetComponent<BoxCollider>().enabled = false;
		
		anim.state.SetAnimation(0, "death", false);
		AudioController.Play("EnemyDie");
		float time = anim.skeleton.Data.FindAnimation("death").duration;
		PS_Death.Play();

		yield return new WaitForSeconds(time);
		foreach(Reward r in rewards){
			yield return new WaitForSeconds(1.0f);
			GlobalManagerScript.gm.rManager.PopReward(r, transform.position);
		}

		isAlive = false;
		StartCoroutine(ef.AfficherVictoire());
	
	}
	
	/// <summary>
	/// Moves the particle system to the bone's full world offset, unlike the halved offset used for
	/// smoke and flames.
	/// </summary>
	private Vector3 SpinePos(ParticleSystem ps, string element){
		ps.gameObject.transform.position = transform.position + new Vector3(GetComponent<SkeletonAnimation>().skeleton.FindBone(element).worldX, GetComponent<SkeletonAnimation>().skeleton.FindBone(element).worldY, 0);
		return spinePos;
	}
	
	/// <summary>
	/// The wait per step is its delay plus the clip length for Attaque or Magie, plus howlong for
	/// Defense, else just the delay. Example: Attaque with delay 1 and a 2 second clip waits 3
	/// seconds. After the last step a new pattern may start.
	/// </summary>
	IEnumerator LancerSequence(SequenceDragon pattern){
		for(int i = 0; i < pattern.bossActions.Length; i++){
			ExecuterAction(pattern.bossActions[i]);
			float time = 0;
			if(pattern.bossActions[i].name == DragonAction.Attaque)
				time = pattern.bossActions[i].delay + anim.skeleton.Data.FindAnimation("attaque").duration;
			else if(pattern.bossActions[i].name == DragonAction.Magie)
				time = pattern.bossActions[i].delay + anim.skeleton.Data.FindAnimation("magie").duration;
			else if(pattern.bossActions[i].name == DragonAction.Defense)
				time = pattern.bossActions[i].delay + pattern.bossActions[i].howlong;
			else
				time = pattern.bossActions[i].delay;
			
			yield return new WaitForSeconds(time);
		}
		isDoingSomething = false;
	}
	
	/// <summary>
	/// Any other action name starts nothing and only costs its delay in LancerSequence.
	/// </summary>
	void ExecuterAction(DragonActions action){
		if(action.name == DragonAction.Attaque)
			StartCoroutine(Attaque(action.delay));
		else if(action.name == DragonAction.Defense)
			StartCoroutine(Defense(action.delay, action.howlong));
		else if(action.name == DragonAction.Magie)
			StartCoroutine(Magie(action.delay));
	}
	
	/// <summary>
	/// Life grows by the bonus percent, attack by a flat bonus, and every pattern delay shrinks by
	/// the pattern percent: a bonus of 20 turns a delay of 1 into 0.8. The delays change in place,
	/// so a second call compounds them.
	/// </summary>
	public void RankUpgrade(int rank){
		life *= 1 + 0.01f * gmscript.bonusLifeRank[rank];
		attack += gmscript.bonusAtkRank[rank];
		for(int i =0; i<patterns.Length; i++)
		for(int j = 0; j<patterns[i].bossActions.Length; j++){
			patterns[i].bossActions[j].delay *= 1 - 0.01f * gmscript.bonusPatternRank[rank];
		}		
	}
	
	/// <summary>
	/// With delay 0, as Dealdamage uses, the stun clip loops at once for howlong seconds before the
	/// boss returns to idle.
	/// </summary>
	public IEnumerator Stunned(float delay, float howlong){
		isDoingSomething = true;
		
		yield return new WaitForSeconds(delay);
		
		anim.state.SetAnimation(0, "stun", true);
		anim.loop = true;
		isStunned = true;
		
		yield return new WaitForSeconds(howlong);
		
		isStunned = false;
		anim.state.SetAnimation(0, hpStateAnimation, true);
		isDoingSomething = false;
	}
	
	/// <summary>
	/// Tints the skeleton red for 0.05 seconds, then back to white.
	/// </summary>
	public IEnumerator HitEffect(){
		GetComponent<SkeletonAnimation>().skeleton.r = 1;
		GetComponent<SkeletonAnimation>().skeleton.g = 0;
		GetComponent<SkeletonAnimation>().skeleton.b = 0;
		yield return new WaitForSeconds(0.05f);
		GetComponent<SkeletonAnimation>().skeleton.r = 1;
		GetComponent<SkeletonAnimation>().skeleton.g = 1;
		GetComponent<SkeletonAnimation>().skeleton.b = 1;
	}
	
	/// <summary>
	/// Plays this object's AudioSource 1.35 seconds after the flames start.
	/// </summary>
	IEnumerator FlameSound(){
		yield return new WaitForSeconds(1.35f);
		audio.Play();
	}
}
