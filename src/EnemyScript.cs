/*
 * Runs one combat enemy. Start scales its stats by difficulty and hooks Spine animation callbacks.
 * Update then keeps picking a random pattern and runs it as chained coroutines, swaps the idle
 * animation at low life, and starts the death sequence once life reaches zero. Each Spine event
 * calls Dealdamage, which settles the hit against the hero's block state. isDoingSomething is the
 * shared gate: it stops a new pattern from starting until LancerSequence or Stunned clears it.
 */
using UnityEngine;
using System.Collections;

public class EnemyScript : MonoBehaviour
{

    #region Param
    public float life;
    /// <summary>
    /// Used as a loop count in Dealdamage, so a fractional value such as 0.5 still runs one
    /// iteration.
    /// </summary>
    public float attack;
    /// <summary>
    /// Percentage of the shield bar's current width that one blocked hit removes.
    /// </summary>
    public float attackShieldDamage;
    [HideInInspector]
    public bool defenseMode;
    [HideInInspector]
    public bool isStunned;
    public float stunDuration;
    public Sequence[] patterns;
    /// <summary>
    /// Seconds Start waits before setting isStarted.
    /// </summary>
    [HideInInspector]
    public float delay;
    [HideInInspector]
    public bool isStarted;
    public Reward[] rewards;
    public bool onlySoloBattle;
    #endregion

    #region Ref
    [HideInInspector]
    public SkeletonAnimation anim;
    GlobalManagerScript gmscript;
    ParticlesManagerScript pm;
    #endregion
    #region Actions
    /// <summary>
    /// While true, Update starts no new pattern.
    /// </summary>
    public bool isDoingSomething = false;
    #endregion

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
    public ParticleSystem PS_Hit;
    [HideInInspector]
    public GameObject deatheffect;
    bool deathlaunched = false;

    [HideInInspector]
    public string hpStateAnimation;
    /// <summary>
    /// Set in Start to 30% of life after rank scaling.
    /// </summary>
    float lowLife;

    public bool isInAction;

    /// <summary>
    /// isReducing, sizeX and sizeY drive the per-frame shrink that Update runs after death.
    /// </summary>
    bool isReducing;
    float sizeX;
    float sizeY;

    /// <summary>
    /// Finds the managers and child particle systems by fixed hierarchy names. This runs before
    /// Start, so Start can rely on gmscript.
    /// </summary>
    void Awake()
    {
        isAlive = true;
        hpStateAnimation = "idle_combat";
        anim = gameObject.GetComponent<SkeletonAnimation>();
        gmscript = GameObject.Find("GlobalManager").GetComponent<GlobalManagerScript>();
        pm = GameObject.Find("ParticlesManager").GetComponent<ParticlesManagerScript>();
        PS_DefenseMode = this.transform.FindChild("PE_Monster_Loc/PS_Monster_DefenseMode").GetComponent<ParticleSystem>();
        PS_Stun = this.transform.FindChild("PE_Monster_Loc/PS_Monster_Stun").GetComponent<ParticleSystem>();
        PS_Alert = this.transform.FindChild("PE_Monster_Loc/PS_Monster_Alert").GetComponent<ParticleSystem>();
        PS_Death = this.transform.FindChild("PE_Monster_Loc/PS_Monster_Death").GetComponent<ParticleSystem>();
        PS_Hit = this.transform.FindChild("PE_Monster_Loc/PS_Hit").GetComponent<ParticleSystem>();
    }

    public IEnumerator Start()
    {
        // Tutorial fights keep the base stats.
        if (!GlobalManagerScript.gm.eManager.isTutoEvent)
        {
            RankUpgrade(gmscript.difficulty);
        }

        // The doubling comes after the rank bonus, so the bonus is doubled too: attack 1 with
        // bonus 1 becomes 4, and the 0.5 floor becomes 1.
        attack = attack * 2;

        // Uses the rank-scaled life: base 100 with a 20% bonus gives 120, so lowLife is 36.
        lowLife = life * 0.3f;
        // Every Spine event on this animation state deals damage, and the start and end callbacks
        // track the action flags.
        anim.state.Event += new Spine.AnimationState.EventDelegate(Dealdamage);
        anim.state.Start += new Spine.AnimationState.StartEndDelegate(StartAnim);
        anim.state.End += new Spine.AnimationState.StartEndDelegate(EndAnim);

        yield return new WaitForSeconds(delay);

        float rand;
        if (onlySoloBattle)
        {
            // Solo battles add a random 0 to 0.5 s stagger before the enemy counts as started.
            rand = Random.Range(0, 0.5f);
        }
        else
        {
            rand = 0;
        }
        yield return new WaitForSeconds(rand);
        isStarted = true;
    }

    /// <summary>
    /// Clears the flags and stops the effects that StartAnim set for the animation currently named.
    /// </summary>
    void EndAnim(Spine.AnimationState state, int trackIndex)
    {
        if (anim.AnimationName == "defense")
        {
            defenseMode = false;
            PS_DefenseMode.Stop();
            isInAction = false;
        }
        else if (anim.AnimationName == "attaque")
        {
            isInAction = false;
        }
        else if (anim.AnimationName == "stun")
        {
            PS_Stun.Stop();
            isInAction = false;
        }
    }

    /// <summary>
    /// Marks the enemy as acting while attaque, defense or stun plays, and turns on the matching
    /// particle effect.
    /// </summary>
    void StartAnim(Spine.AnimationState state, int trackIndex)
    {
        if (anim.AnimationName == "defense")
        {
            isInAction = true;
            defenseMode = true;
            PS_DefenseMode.Play();
        }
        else if (anim.AnimationName == "attaque")
        {
            isInAction = true;
        }
        else if (anim.AnimationName == "stun")
        {
            isInAction = true;
            PS_Stun.Play();
        }
    }

    /// <summary>
    /// The checks run in order. A perfect block wins even when the shield is off, then an
    /// unshielded hit, then any other block.
    /// </summary>
    public void Dealdamage(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        HeroScript heroscr = gmscript.hero.GetComponent<HeroScript>();
        Vector3 posEffect = gmscript.hero.transform.position + new Vector3(0, 200, 0);

        if (heroscr.isPerfectBlock)
        {
            // Cancels the running pattern coroutines. Stunned then clears isDoingSomething once
            // stunDuration has passed.
            StopAllCoroutines();
            StartCoroutine(Stunned(0, stunDuration));

            heroscr.PS_PerfectBlock.Play();
            GameObject.Find("PerfectText").GetComponent<ParticleSystem>().Play();
            GameObject.Find("PlayerInterface/Player_Shield").ShakeThis(new Vector3(10f, 10f, 10f), .2f);
            Camera.main.gameObject.ShakeThis(new Vector3(10f, 10f, 0), .1f);
            // Tutorial parry counter: it ticks the Parry1 to Parry3 icons in turn and calls
            // PartOneDone on the third.
            if (GameObject.Find("TutoEvent2") && GameObject.Find("TutoEvent2").GetComponent<TutoEvent2Script>().paradeCount < 3)
            {
                GameObject.Find("TutoEvent2").GetComponent<TutoEvent2Script>().paradeCount += 1;
                GameObject.Find("Parry" + GameObject.Find("TutoEvent2").GetComponent<TutoEvent2Script>().paradeCount).GetComponent<tk2dSprite>().SetSprite("Protection wall checked");
                if (GameObject.Find("TutoEvent2").GetComponent<TutoEvent2Script>().paradeCount == 3)
                {
                    GameObject.Find("TutoEvent2").GetComponent<TutoEvent2Script>().PartOneDone();
                }
            }
            // A perfect block deals no damage and does not touch the shield bar.
            return;
        }
        else if (!heroscr.bouclierOn) 
        {

            Instantiate(pm.PS_Monster_Attack, posEffect, pm.PS_Monster_Attack.transform.rotation);

            gmscript.hero.ShakeThis(new Vector3(10f, 0f, 0f), .1f);
            // Each iteration removes 0.5 life, or 1 if the hero is poisoned, and plays the hit
            // feedback. With attack 3 that is 1.5 life (3 if poisoned) and three hit effects.
            for (int i = 0; i < attack; i++)
            {
                if (heroscr.isPoisoned)
                {
                    heroscr.Life -= 1;
                }
                else
                {
                    heroscr.Life -= 0.5f;
                }
                heroscr.SetLife(heroscr.Life);
                AudioController.Play("HitMonster");
                AudioController.Play("Whoosh");
                StartCoroutine(heroscr.HitEffect());
            }
           
        }
        else // si le héro block
        {          
            AudioController.Play("HitBlock");
            AudioController.Play("Whoosh");

            if (heroscr.isGreatBlock)
            {
                heroscr.PS_GreatBlock.Play();
                GameObject.Find("GreatText").GetComponent<ParticleSystem>().Play();
            }
            if (heroscr.isGoodBlock)
            {
                heroscr.PS_GoodBlock.Play();
                GameObject.Find("GoodText").GetComponent<ParticleSystem>().Play();
            }

            Instantiate(pm.PS_Monster_AttackMissed, posEffect, pm.PS_Monster_AttackMissed.transform.rotation);

            GameObject.Find("PlayerInterface/Player_Shield").ShakeThis(new Vector3(10f, 10f, 10f), .2f);
            tk2dSprite shield = GameObject.Find("ShieldBar").GetComponent<tk2dSprite>();
            Vector3 tmpscale = shield.scale;
            // The cut is proportional to the current width: at 1.0 with 20% damage the width goes
            // to 0.8, then to 0.64. The clamp catches values over 100.
            tmpscale.x -= tmpscale.x * attackShieldDamage * 0.01f;
            if (tmpscale.x < 0) tmpscale.x = 0;
            shield.scale = tmpscale;

            // Same tutorial parry counting as the perfect-block branch, so normal blocks also
            // count.
            if (GameObject.Find("TutoEvent2") && GameObject.Find("TutoEvent2").GetComponent<TutoEvent2Script>().paradeCount < 3)
            {
                GameObject.Find("TutoEvent2").GetComponent<TutoEvent2Script>().paradeCount += 1;
                GameObject.Find("Parry" + GameObject.Find("TutoEvent2").GetComponent<TutoEvent2Script>().paradeCount).GetComponent<tk2dSprite>().SetSprite("Protection wall checked");
                if (GameObject.Find("TutoEvent2").GetComponent<TutoEvent2Script>().paradeCount == 3)
                {
                    GameObject.Find("TutoEvent2").GetComponent<TutoEvent2Script>().PartOneDone();
                }
            }
        }
    }

    void Update()
    {

        // Pattern picking, idle swaps and the death check run only while both fighters are alive.
        if (isAlive)
        {
            if (gmscript.hero.GetComponent<HeroScript>().isAlive)
            {
                if (!isDoingSomething)
                {
                    // Set before the pattern starts so each pattern runs alone. If patterns is
                    // empty, the flag stays set and nothing runs.
                    isDoingSomething = true;

                    if (patterns.Length > 0)
                    {
                        int i = Random.Range(0, patterns.Length);   
                        StartCoroutine(LancerSequence(patterns[i]));
                    }
                }

                // The idle variant is swapped only while an idle is playing, so attack, defense
                // and stun are never cut off. Those return through hpStateAnimation when they end.
                if (life < lowLife)
                {
                    hpStateAnimation = "idle_combat_lowhp";
                    if (anim.AnimationName == "idle_combat")
                    {
                        anim.state.SetAnimation(0, hpStateAnimation, true);
                    }
                }
                else
                {
                    hpStateAnimation = "idle_combat";
                    if (anim.AnimationName == "idle_combat_lowhp")
                    {
                        anim.state.SetAnimation(0, hpStateAnimation, true);
                    }
                }

                if (life <= 0)
                {
                    // deathlaunched ensures Death starts once. StopAllCoroutines cancels any
                    // pattern or stun still running.
                    if (!deathlaunched)
                    {
                        deathlaunched = true;
                        StopAllCoroutines();
                        StartCoroutine(Death());
                    }
                }
            }
       }
       

        // Runs even when isAlive is false, so the post-death shrink keeps going.
        if (isReducing)
        {
            // Both sizes drop by 0.02 per frame, so a scale of 1 shrinks in about 50 frames.
            if (sizeX > 0 && sizeY > 0)
            {
                ScalingDown();
            }
            else{
                isReducing = false;
            }
        }
    }

    /// <summary>
    /// ExecuterAction starts a coroutine that waits the same delay, so waiting delay plus the
    /// action's length means the next action starts as the last one ends. Action types other than
    /// attack or defense only wait their delay.
    /// </summary>
    IEnumerator LancerSequence(Sequence pattern)
    {
        //On parcourt les actions, on les execute
        //Apres chaque action, on attend que l'action soit terminé
        for (int i = 0; i < pattern.actions.Length; i++)
        {
            ExecuterAction(pattern.actions[i]);
            float time = 0;

            if (pattern.actions[i].name == Actions.Attaque)
            {
                time = pattern.actions[i].delay + anim.skeleton.Data.FindAnimation("attaque").duration;
            }
            else if (pattern.actions[i].name == Actions.Defense)
            {
                time = pattern.actions[i].delay + pattern.actions[i].howlong;
            }
            else
            {
                time = pattern.actions[i].delay;
            }
            yield return new WaitForSeconds(time);
        }
        isDoingSomething = false;
    }

    void ExecuterAction(ActionMob action)
    {
        if (action.name == Actions.Attaque)
        {
            StartCoroutine(Attaque(action.delay));
        }
        else if (action.name == Actions.Defense)
        {
            StartCoroutine(Defense(action.delay, action.howlong));
        }
    }

    /// <summary>
    /// With bonusLifeRank 50, life is multiplied by 1.5. With bonusPatternRank 20, every action
    /// delay is multiplied by 0.8. It changes the pattern data in place, so calling it twice
    /// compounds the changes.
    /// </summary>
    public void RankUpgrade(int rank)
    {
        life = life*(1+0.01f*gmscript.bonusLifeRank[rank]);
        attack = attack + gmscript.bonusAtkRank[rank];
        if (attack <= 0)
        {
            attack = 0.5f;
        }

        for (int j = 0; j < patterns.Length; j++)
        {  
            for (int i = 0; i < patterns[j].actions.Length; i++)
            {
                patterns[j].actions[i].delay = patterns[j].actions[i].delay*(1-0.01f*gmscript.bonusPatternRank[rank]);
            }
        }
    }

    /// <summary>
    /// The factor is 0.5 + 0.5 × n, and 0 counts as 1 (factor 1). With n = 3 every delay doubles.
    /// </summary>
    public void SlowPatternSpeed(float multibattleNb)
    {
        if (multibattleNb == 0)
        {
            multibattleNb =1;
        }
        for (int j = 0; j < patterns.Length; j++)
        {
            for (int i = 0; i < patterns[j].actions.Length; i++)
            {
                patterns[j].actions[i].delay = patterns[j].actions[i].delay * (0.5f + 0.5f*multibattleNb);
            }
        }
    }

    /// <summary>
    /// The factor is (n+1)/(n+2): 0.5 at n = 0 and about 0.67 at n = 1.
    /// </summary>
    public void SpeedPatternSpeed(float multibattleNb)
    {
        for (int j = 0; j < patterns.Length; j++)
        {
            for (int i = 0; i < patterns[j].actions.Length; i++)
            {
                patterns[j].actions[i].delay = patterns[j].actions[i].delay *((multibattleNb+1)/(multibattleNb+2));
            }
        }
    }
    IEnumerator Attaque(float delay)
    {
       
        yield return new WaitForSeconds(delay);
        
        // The warning effect shows only at difficulty 2 or lower.
        if (gmscript.difficulty <= 2)
        {
           PS_Alert.Play();
        }
       
        anim.state.SetAnimation(0, "attaque", false);
        float time = anim.skeleton.Data.FindAnimation("attaque").duration;
        yield return new WaitForSeconds(time);
        // Returns to whichever idle matches the current life.
        anim.state.SetAnimation(0, hpStateAnimation,true);
    }

    IEnumerator Defense(float delay, float howlong)
    {
        yield return new WaitForSeconds(delay);
        anim.state.SetAnimation(0, "defense", true);
        yield return new WaitForSeconds(howlong);
        anim.state.SetAnimation(0, hpStateAnimation, true);
    }

    IEnumerator Death()
    {
        // The collider is disabled first so the dying enemy takes no more hits.
        GetComponent<BoxCollider>().enabled = false;

        anim.state.SetAnimation(0, "death", false);

        AudioController.Play("EnemyDie");
        float time = anim.skeleton.Data.FindAnimation("death").duration;

        PS_Death.Play();

        yield return new WaitForSeconds(time);

        // The enemy counts drop only after the death animation ends. In multi-enemy fights the
        // survivors' pattern speed is then changed.
        gmscript.eManager.howmanyenemies -= 1;
        CombatManager.cm.howManyEnemies -= 1;

        if (!onlySoloBattle)
        {
            CombatManager.cm.ChangePatternSpeed(true);
        }

        // Rewards pop one per second at the enemy's position.
        foreach (Reward r in rewards)
        {
            yield return new WaitForSeconds(1f);  // waiting before getting our soul
            GlobalManagerScript.gm.rManager.PopReward(r,transform.position);
        }

        // isAlive turns false only after all rewards pop. Until then deathlaunched is what keeps
        // Death from running again.
        isAlive = false;

        // Adds one to the persistent kill total.
        int mobkilled = PlayerPrefs.GetInt("MobKilled") + 1;
        PlayerPrefs.SetInt("MobKilled", mobkilled);

        // Clearing the tag stops lookups by tag from finding this enemy.
        this.gameObject.tag = string.Empty;
        yield return new WaitForSeconds(.5f);

        if (!onlySoloBattle)
        {
            // Only multi-enemy fights shrink the body away.
            GetSize();
        }
    }

    /// <summary>
    /// Records the current scale and lets Update shrink it each frame.
    /// </summary>
    public void GetSize()
    {
        sizeX = transform.localScale.x;
        sizeY = transform.localScale.y;
        isReducing = true;
    }

    /// <summary>
    /// Applies the current size, then shrinks it. z stays at 1.
    /// </summary>
    public void ScalingDown()
    {
        transform.localScale = new Vector3(1f * sizeX, 1f * sizeY, 1f);
        sizeX -= 0.02f;
        sizeY -= 0.02f;
    }

    /// <summary>
    /// Setting isDoingSomething stops Update from starting a pattern during the stun. Clearing it
    /// at the end lets patterns resume.
    /// </summary>
    public IEnumerator Stunned(float delay, float howlong)
    {
        isDoingSomething = true;
        yield return new WaitForSeconds(delay);
        anim.state.SetAnimation(0, "stun", true);
        anim.loop = true;
        isStunned = true;

        yield return new WaitForSeconds(howlong);
        isStunned = false;
        anim.state.SetAnimation(0,hpStateAnimation, true);
        isDoingSomething = false;
    }

    /// <summary>
    /// Tints the skeleton red for 0.05 s, then back to white.
    /// </summary>
    public IEnumerator HitEffect()
    {
        GetComponent<SkeletonAnimation>().skeleton.r = 1;
        GetComponent<SkeletonAnimation>().skeleton.g = 0;
        GetComponent<SkeletonAnimation>().skeleton.b = 0;
        yield return new WaitForSeconds(.05f);
        GetComponent<SkeletonAnimation>().skeleton.r = 1;
        GetComponent<SkeletonAnimation>().skeleton.g = 1;
        GetComponent<SkeletonAnimation>().skeleton.b = 1;
    }
}







/// <summary>
/// delay is the wait before any action. howlong is used only by Defense, as the time the pose is
/// held.
/// </summary>
[System.Serializable]
public class ActionMob //Classe ayant comme attribut une action et son délai
{
    public Actions name;
    public float delay;
    public float howlong;
}

/// <summary>
/// An ordered list of actions that LancerSequence runs one after another.
/// </summary>
[System.Serializable]
public class Sequence
{
    public ActionMob[] actions;
}
