/*
 * Runs a sorcerer boss fight. While both the boss and the hero live, Update picks a random pattern
 * whenever the boss is idle, and LancerSequence plays that pattern's actions in order as Attaque,
 * Magie or Defense coroutines driving Spine clips. The Spine start and end callbacks, StartAnim
 * and EndAnim, set isInAction, defenseMode and the particles, and the end of the "magie" clip
 * schedules bombing through the event script. Spine events call Dealdamage during "attaque", which
 * stuns the boss on a perfect block, hurts an unshielded hero, or shrinks the shield bar. Awake
 * caches components before Start scales stats, hooks callbacks and raises isStarted after its
 * delays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossSorcierScript : MonoBehaviour {
	public float life;
	public float attack;
	/// <summary>
	/// Percent of the shield bar's current width removed per blocked attack; 20 turns a width of
	/// 1.0 into 0.8.
	/// </summary>
	public float attackShieldDamage;

	[HideInInspector]
	public bool defenseMode;
	[HideInInspector]
	public bool isStunned;
	/// <summary>
	/// Seconds that Stunned holds the stun clip after a perfect block.
	/// </summary>
	public float stunDuration;

	/// <summary>
	/// Candidate sequences; Update picks one at random each time isDoingSomething is false. With an
	/// empty array the flag is set and stays true, so nothing is picked again.
	/// </summary>
	public SequenceBoss[] patterns;
	
	[HideInInspector]
	public float	delay;
	[HideInInspector]
	public bool	isStarted;
	
	public Reward[] rewards;
	public bool onlySoloBattle;
	
	[HideInInspector]
	public SkeletonAnimation	anim;
	GlobalManagerScript		gmscript;
	ParticlesManagerScript	pm;
	/// <summary>
	/// True while a pattern or a stun runs; LancerSequence and Stunned clear it so Update can pick
	/// the next pattern.
	/// </summary>
	public bool				isDoingSomething;
	[HideInInspector]
	public bool				isAlive;
	
	[HideInInspector]
	public ParticleSystem 	PS_DefenseMode;
	[HideInInspector]
	public ParticleSystem 	PS_Stun;
	[HideInInspector]
	public ParticleSystem 	PS_Alert;
	[HideInInspector]
	public ParticleSystem 	PS_Death;
	[HideInInspector]
	public GameObject		deatheffect;
	private bool			deathlaunched;
	
	[HideInInspector]
	public string			hpStateAnimation;
	
	[HideInInspector]
	public float			lowLife;
	/// <summary>
	/// Raised by StartAnim and lowered by EndAnim for the defense, attack, magic and stun clips.
	/// </summary>
	public bool				isInAction;
	private BossSorcierEventScript ev;
	[HideInInspector]
	public ParticleSystem	PS_ElecStatic;
	public ParticleSystem	PS_Hit;
	
	/// <summary>
	/// Seconds after the end of the magic clip before bombing starts.
	/// </summary>
	public float			bombDelay;
	/// <summary>
	/// Percent of hs.tailleBouclierBar that each Electrocute call removes from the shield bar
	/// width.
	/// </summary>
	public float			shieldElectrocuteAmount;
	Vector3 spinePos;

	// Use this for initialization

	void Awake() {
		// The Find and FindChild lookups depend on these exact scene names and child paths; Start
		// and every callback use the cached references.
		isAlive = true;
		hpStateAnimation = "idle_combat";
		anim = gameObject.GetComponent<SkeletonAnimation>();
		gmscript = GameObject.Find("GlobalManager").GetComponent<GlobalManagerScript>();
		pm = GameObject.Find("ParticlesManager").GetComponent<ParticlesManagerScript>();
		PS_DefenseMode = transform.FindChild("PE_Monster_Loc/PS_Monster_DefenseMode").GetComponent<ParticleSystem>();
		PS_Stun = transform.FindChild("PE_Monster_Loc/PS_Monster_Stun").GetComponent<ParticleSystem>();
		PS_Alert = transform.FindChild("PE_Monster_Loc/PS_Monster_Alert").GetComponent<ParticleSystem>();
		PS_Death = transform.FindChild("PE_Monster_Loc/PS_Monster_Death").GetComponent<ParticleSystem>();
		PS_ElecStatic = transform.FindChild("PE_Monster_Loc/PS_ElecStatic").GetComponent<ParticleSystem>();
		PS_Hit = transform.FindChild("PE_Monster_Loc/PS_Hit").GetComponent<ParticleSystem>();
	}
	
	public IEnumerator Start () {
		ev = GameObject.Find("BossSorcierEvent").GetComponent<BossSorcierEventScript>();
		// Scaling comes before lowLife is taken, so the threshold follows the scaled life. It also
		// comes before the doubling, so the rank bonus is doubled too: attack 3 with a bonus of 1
		// becomes 8.
		RankUpgrade(gmscript.difficulty);
		attack *= 2;
		lowLife = life * 0.3f;
		// Dealdamage receives every Spine event and filters by clip name itself.
		anim.state.Event += Dealdamage;
		anim.state.Start += StartAnim;
		anim.state.End += EndAnim;
		yield return new WaitForSeconds(delay);
		// Solo-only bosses add a random 0 to 0.5 s offset before starting.
		float rand = onlySoloBattle ? Random.Range(0.0f, 0.5f) : 0;
		yield return new WaitForSeconds(rand);
		isStarted = true;
	}
	
	/// <summary>
	/// Decides by the clip name current at end time. The end of "magie" is what starts BombLaunch,
	/// so bombs follow each magic clip after bombDelay.
	/// </summary>
	void EndAnim(Spine.AnimationState state, int trackIndex){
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
			StartCoroutine(BombLaunch(bombDelay));
		}
		else if(anim.AnimationName == "stun"){
			PS_Stun.Stop();
			isInAction = false;
		}
	}
	
	void StartAnim(Spine.AnimationState state, int trackIndex){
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
	
	void Update () {
		// Nothing runs unless both the boss and the hero are alive.
		if(isAlive && gmscript.hero.GetComponent<HeroScript>().isAlive){
			if(!isDoingSomething){
				isDoingSomething = true;
				if(patterns.Length > 0){
					// The integer Random.Range excludes its maximum, so idx stays within
					// 0..Length-1.
					int idx = Random.Range(0, patterns.Length);
					StartCoroutine(LancerSequence(patterns[idx]));
				}
			}
			
			// hpStateAnimation is the idle loop every action returns to. The current clip is
			// swapped only when it is the other idle, so a running action is not cut off.
			if(life < lowLife){
				hpStateAnimation = "idle_combat_lowhp";
				if(anim.AnimationName == "idle_combat" ){
					anim.state.SetAnimation(0, hpStateAnimation, true);
				}
			}
			else{
				hpStateAnimation = "idle_combat";
				if(anim.AnimationName == "idle_combat_lowhp" ){
					anim.state.SetAnimation(0, hpStateAnimation, true);
				}
			}

			// Defeat starts near 10% of the scaled life, not at zero: life 1000 gives lowLife 300
			// and defeat at 99 or below. deathlaunched keeps this to one run, and
			// StopAllCoroutines first halts any running pattern.
			if(life <= 0.33f*lowLife && !deathlaunched){
				deathlaunched = true;
				StopAllCoroutines();
				StartCoroutine(ev.SorcierDefeated());
			}
		}
	}

	/// <summary>
	/// Order of cases: a perfect block stuns the boss, no shield means damage to the hero,
	/// otherwise the blocked hit shrinks the shield bar.
	/// </summary>
	public void Dealdamage(Spine.AnimationState state, int trackIndex, Spine.Event e){
		HeroScript heroscript = gmscript.hero.GetComponent<HeroScript>();
		Vector3 posEffect = gmscript.hero.transform.position + new Vector3(0,200,0);

		if(anim.AnimationName == "attaque"){
			LaunchAtkEffect();
			if(heroscript.isPerfectBlock){
				// Stopping every coroutine aborts the pattern and its pending actions. Stunned
				// clears isDoingSomething when it finishes, so a new pattern can then begin.
				StopAllCoroutines();
				StartCoroutine(Stunned(0, stunDuration));
				heroscript.PS_PerfectBlock.Play();
				GameObject.Find("PerfectText").GetComponent<ParticleSystem>().Play();
				GameObjectExtensionsClass.ShakeThis(Camera.main.gameObject, new Vector3(10, 10, 0), 0.1f);
			}
			else{
				if(!heroscript.bouclierOn){
					Instantiate(pm.PS_Monster_Attack, posEffect, pm.PS_Monster_Attack.transform.rotation);
					GameObjectExtensionsClass.ShakeThis(gmscript.hero, new Vector3(10, 0, 0), 0.1f);
					
					// Damage comes in attack steps, each losing 1 life when poisoned or 0.5
					// otherwise, with a SetLife and a hit effect per step. Attack 8 costs 8 life
					// when poisoned and 4 otherwise; a fractional attack rounds the step count up,
					// so 2.5 gives 3 steps.
					for(int i = 0; i < attack; i++){
						if(heroscript.isPoisoned){
							heroscript.Life -= 1;
						}
						else{
							heroscript.Life -= 0.5f;
						}
						
						heroscript.SetLife(heroscript.Life);
						StartCoroutine(heroscript.HitEffect());
					}

				}
				else{
					if(heroscript.isGreatBlock) {
						heroscript.PS_GreatBlock.Play();
						GameObject.Find("GreatText").GetComponent<ParticleSystem>().Play();
					}
					
					if(heroscript.isGoodBlock){
						heroscript.PS_GoodBlock.Play();
						GameObject.Find("GoodText").GetComponent<ParticleSystem>().Play();
					}
					Instantiate(pm.PS_Monster_AttackMissed, posEffect, pm.PS_Monster_AttackMissed.transform.rotation);
					
					tk2dSprite sprite = GameObject.Find("ShieldBar").GetComponent<tk2dSprite>();
					Vector3 shieldBar = sprite.scale;
					// The cut is a share of the current width, so repeated blocks shrink the bar
					// geometrically; it is clamped at 0.
					shieldBar.x -= shieldBar.x * attackShieldDamage * 0.01f;
					if(shieldBar.x < 0) shieldBar.x = 0;
					sprite.scale = shieldBar;
				}
				
				
			}
		}
	}
	
	/// <summary>
	/// Waits the action delay, shows the alert at difficulty 2 or less, plays the attack once,
	/// fires the arm electricity 0.25 s in, and restores the idle loop after the clip's length.
	/// </summary>
	IEnumerator Attaque(float delay){
		yield return new WaitForSeconds(delay);
		if(gmscript.difficulty <= 2){
			PS_Alert.Play();
		}
		anim.state.SetAnimation(0, "attaque", false);
		
		float time = anim.skeleton.Data.FindAnimation("attaque").duration;
		StartCoroutine(CastEffect(0.25f));
		yield return new WaitForSeconds(time);
		
		anim.state.SetAnimation(0, hpStateAnimation, true);
	}
	
	/// <summary>
	/// Stops the charging electricity and plays the bolt at the right-hand bone, with a fixed
	/// offset.
	/// </summary>
	void LaunchAtkEffect(){
		ev.Ps_Electricity.Stop();
		SpinePos(ev.Ps_Eclair, "MainDroite");
		ev.Ps_Eclair.gameObject.transform.position += new Vector3(-25, 0, 100);
		ev.Ps_Eclair.Play();
	}
	
	IEnumerator CastEffect(float delay){
		yield return new WaitForSeconds(delay);
		SpinePos(ev.Ps_Electricity, "BraceletDroit");
		ev.Ps_Electricity.gameObject.transform.position += new Vector3(-45, 20, -50);
		ev.Ps_Electricity.Play();
	}
	
	/// <summary>
	/// Like Attaque but with the magic clip, an alert only below difficulty 2, and no cast effect.
	/// </summary>
	IEnumerator Magie(float delay){
		yield return new WaitForSeconds(delay);
		if(gmscript.difficulty < 2){
			PS_Alert.Play();
		}
		anim.state.SetAnimation(0, "magie", false);
		
		float time = anim.skeleton.Data.FindAnimation("magie").duration;
		yield return new WaitForSeconds(time);
		
		anim.state.SetAnimation(0, hpStateAnimation, true);
	}
	
	IEnumerator BombLaunch(float delay){
		yield return new WaitForSeconds(delay);
		StartCoroutine(ev.bs.StartBombing());
	}
	
	/// <summary>
	/// Loops the defense clip with static particles for howlong seconds; StartAnim raises
	/// defenseMode when the clip begins.
	/// </summary>
	IEnumerator Defense(float delay, float howlong){
		yield return new WaitForSeconds(delay);
		PS_ElecStatic.Play();
		anim.state.SetAnimation(0, "defense", true);
		yield return new WaitForSeconds(howlong);
		PS_ElecStatic.Stop();
		anim.state.SetAnimation(0, hpStateAnimation, true);
	}
	
	/// <summary>
	/// Unlike a block, this removes a fixed share of the full bar size: size 1 with amount 25
	/// removes 0.25 per call. At zero width it starts the hero's shield-broken routine unless the
	/// shield is already broken.
	/// </summary>
	public void Electrocute(HeroScript hs){
		tk2dSprite sprite = GameObject.Find("ShieldBar").GetComponent<tk2dSprite>();
		Vector3 shieldBar = sprite.scale;
		shieldBar.x -= hs.tailleBouclierBar * shieldElectrocuteAmount * 0.01f;
		if(shieldBar.x < 0) shieldBar.x = 0;

		shieldBar = new Vector3(shieldBar.x, sprite.scale.y, sprite.scale.z);
		sprite.scale = shieldBar;
		
		if(shieldBar.x <= 0){
			shieldBar.x = 0;
			sprite.scale = shieldBar;
			if(!hs.shieldBroken){
				StartCoroutine(hs.ShieldBroken());
			}
		}
	}

	/// <summary>
	/// Places the particle system at the named bone's coordinates added to this object's position.
	/// </summary>
	Vector3 SpinePos(ParticleSystem ps, string element){
		ps.gameObject.transform.position = transform.position + new Vector3(GetComponent<SkeletonAnimation>().skeleton.FindBone(element).worldX,
																	GetComponent<SkeletonAnimation>().skeleton.FindBone(element).worldY,
																	0);
		return 		spinePos;
	}
	
	/// <summary>
	/// Per-rank tables raise life by a percentage and attack by a flat amount, and cut every action
	/// delay by a percentage; bonusPatternRank 20 turns a 1 s delay into 0.8 s. The delays are
	/// changed in place, so calling this again compounds the cut.
	/// </summary>
	public void RankUpgrade(int rank){
		life = life * (1 + 0.01f * gmscript.bonusLifeRank[rank]);
		attack += gmscript.bonusAtkRank[rank];
		for(int i =0; i < patterns.Length; i++){
			for(int j = 0; j < patterns[i].bossActions.Length; j++){
				patterns[i].bossActions[j].delay = patterns[i].bossActions[j].delay * (1 - 0.01f * gmscript.bonusPatternRank[rank]);
			}
		}
	}
	
	/// <summary>
	/// Starts each action, then waits its delay plus its length before the next one, so actions do
	/// not overlap. Attack and magic add their clip durations, defense adds howlong, and any other
	/// action adds only the delay.
	/// </summary>
	IEnumerator LancerSequence(SequenceBoss pattern){
		for(int i = 0; i < pattern.bossActions.Length; i++){
			ExecuterAction(pattern.bossActions[i]);
			float time = 0;
			if(pattern.bossActions[i].name == BossAction.Attaque){
				time = pattern.bossActions[i].delay + anim.skeleton.Data.FindAnimation("attaque").duration;
			}
			else if(pattern.bossActions[i].name == BossAction.Magie){
				time = pattern.bossActions[i].delay + anim.skeleton.Data.FindAnimation("magie").duration;
			}
			else if(pattern.bossActions[i].name == BossAction.Defense){
				time = pattern.bossActions[i].delay + pattern.bossActions[i].howlong;
			}
			else{
				time = pattern.bossActions[i].delay;
			}
			yield return new WaitForSeconds(time);
		}
		// Clearing the flag lets Update choose the next pattern on a later frame.
		isDoingSomething = false;
	}
	
	/// <summary>
	/// Names other than these three start nothing; LancerSequence then only waits out their delay.
	/// </summary>
	void ExecuterAction(BossActions action){
		if(action.name == BossAction.Attaque){
			StartCoroutine(Attaque(action.delay));
		}
		else if(action.name == BossAction.Defense){
			StartCoroutine(Defense(action.delay, action.howlong));
		}
		else if(action.name == BossAction.Magie){
			StartCoroutine(Magie(action.delay));
		}
	}
	
	/// <summary>
	/// Holds isDoingSomething so that Update starts no pattern during the delay and the stun.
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
	/// Tints the skeleton red for 0.05 s, then back to white.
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

}

/// <summary>
/// One pattern step: the action to run, the seconds before it starts, and, for Defense, how long it
/// holds.
/// </summary>
[System.Serializable]
public class BossActions{
	public BossAction	name;
	public float		delay;
	public float		howlong;
}

/// <summary>
/// An ordered list of steps that LancerSequence plays one after another.
/// </summary>
[System.Serializable]
public class SequenceBoss {
	public BossActions[] bossActions;
}
