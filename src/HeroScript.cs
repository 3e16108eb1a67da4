/*
 * Runs the player hero in a Unity scene built on a Spine skeleton: it holds health, shield,
 * charged-attack and equipment state, keeps the heart icons and shield bar in step with that
 * state, and applies the hero's damage to enemies when animation events fire. Awake publishes the
 * instance through the static script field and caches scene objects, and Start then loads the
 * saved heart cap and coins from PlayerPrefs and subscribes Dealdamage to the skeleton's event
 * stream. Each frame, Update picks the idle loop, calls CheckLife (which may start Death),
 * schedules BoostAtk ticks while a charge is held, and drains or refills the shield bar, which
 * starts ShieldBroken when it empties. Dealdamage either hits every enemy-tagged object (swipe) or
 * only targetCharged, and handles the three enemy script types the same way.
 */
using UnityEngine;
using System.Collections;
using System.Threading;

/// <summary>
/// Awake looks up a SkeletonAnimation on this object and six particle children under PE_Hero_Loc by
/// path, plus the ShieldBar and ParticlesManager scene objects, so all of these must exist or Awake
/// throws on the first missing one.
/// </summary>
public class HeroScript : MonoBehaviour {

    /// <summary>
    /// Set to the instance that ran Awake most recently; Death writes the disable flags through it
    /// rather than through this.
    /// </summary>
    [HideInInspector] public static HeroScript script;
    
    /// <summary>
    /// Vie actuelle.
    /// </summary>
    public float heart;

    /// <summary>
    /// Cap de la vie, exploité pour afficher des coeurs de vie virtuels.
    /// </summary>
    public float heartMax;

    /// <summary>
    /// Cap de la vie du héros regénérable par les coeurs.
    /// </summary>
    public float heartMaxHero;

    /// <summary>
    /// Dommages de base du héros.
    /// </summary>
    public float Attack;

    /// <summary>
    /// Vitesse de charge du bouclier en défense HP/jour.
    /// </summary>
    public float speedLoadShield;
    
    /// <summary>
    /// Vitesse décharge du bouclier en défense HP/jour.
    /// </summary>
    public float speedUnloadShield;

    /// <summary>
    /// Vitesse d'attaque du héros.
    /// </summary>
    [HideInInspector] public float speedLoadAttack;
    
    /// <summary>
    /// Barre d'endurance d'attaque dépensée totalement bridant le gain de stamina.
    /// </summary>
    [HideInInspector] public float enduranceSpentAttack;
    
    /// <summary>
    /// Timer pour réparer l'arme si cassé.
    /// </summary>
    [HideInInspector] public float weaponBrokenTime;
    
    /// <summary>
    /// Stun appliqué au heros lorsque le bouclier est entièrement en surchauffe.
    /// </summary>
    public float shieldBrokenTime;
    
    /// <summary>
    /// Etat du heros : empoisonné.
    /// </summary>
    public bool isPoisoned;

    /// <summary>
    /// Block parfait.
    /// </summary>
    public bool isPerfectBlock;
    
    /// <summary>
    /// Temps passé en mode blockage ...
    /// </summary>
    public float perfectBlockTime;

    /// <summary>
    /// Block grand.
    /// </summary>
    public bool isGreatBlock;
    
    /// <summary>
    /// Temps passé en mode blockage ...
    /// </summary>
    public float greatBlockTime;
    
    /// <summary>
    /// Block bon.
    /// </summary>
    public bool isGoodBlock;
    
    /// <summary>
    /// Temps passé en mode blockage ...
    /// </summary>
    public float goodBlockTime;

    /// <summary>
    /// La durée pendant laquelle le héros est empoisonné.
    /// </summary>
    public int timeWhilePoisoned;
    
    /// <summary>
    /// Coins du héros.
    /// </summary>
    public int Coin;
    
    /// <summary>
    /// Potions du héros.
    /// </summary>
    public int Potion;
    
    /// <summary>
    /// Ressource pour la progression des monstres.
    /// </summary>
    public float rewardlevel;
    
    /// <summary>
    /// Valeur culminant les monstres tués.
    /// </summary>
    public int nbmonsterkill;

    /// <summary>
    /// Vie du héros.
    /// </summary>
    [HideInInspector] public float Life;
    
    /// <summary>
    /// Vie maximale du héros.
    /// </summary>
    [HideInInspector] public float LifeMax;

    /// <summary>
    /// While true, BouclierBar drains the shield bar; while false, it refills it. Update forces it
    /// to false for as long as shieldBroken is set.
    /// </summary>
    [HideInInspector] public bool bouclierOn;

    /// <summary>
    /// True from the start of DelayAttack until the named attack animation's duration has elapsed.
    /// </summary>
    [HideInInspector] public bool isAttacking;

    /// <summary>
    /// Cached in Awake; Start hooks Dealdamage onto its state events, so every Spine event on this
    /// skeleton ends up as a damage pass.
    /// </summary>
    [HideInInspector] public SkeletonAnimation anim;

    /// <summary>
    /// Gates CheckLife and all per-frame combat logic in Update. CheckLife clears it once Life
    /// reaches zero, which also stops Death from being restarted by Update.
    /// </summary>
    [HideInInspector] public bool isAlive;
    
    /// <summary>
    /// Stopped by Update on every frame while the shield is broken.
    /// </summary>
    [HideInInspector] public ParticleSystem PS_DefenseMode;

    [HideInInspector] public bool weaponBroken;
    
    /// <summary>
    /// Set by ShieldBroken for shieldBrokenTime seconds. While it is true, Update skips
    /// BouclierBar, so the bar neither drains nor refills.
    /// </summary>
    [HideInInspector] public bool shieldBroken;

    /// <summary>
    /// Reset to 0 in Start and written into the Stage_Number text there.
    /// </summary>
    public int stage;

    /// <summary>
    /// Full length of the shield bar, taken from the ShieldBar sprite's x scale in Awake before
    /// anything can change it. It is the refill ceiling and the base for the colour thresholds in
    /// ColorShieldBar.
    /// </summary>
    [HideInInspector] public float tailleBouclierBar;

    /// <summary>
    /// Only WalkHero and StopWalkHero change it.
    /// </summary>
    [HideInInspector] public bool isWalking;

    public float speedWalk;

    /// <summary>
    /// Tier is 1-based: Start equips objets_armor[tier - 1] from the merchant, and 0 means no
    /// armour is equipped.
    /// </summary>
    public int equipment_armortier;

    /// <summary>
    /// Same rule as the armour tier, applied to objets_weapon.
    /// </summary>
    public int equipment_weapontier;

    public int equipment_valeur;

    public int equipment_valeur_armor;
    public int equipment_valeur_weapon;

    /// <summary>
    /// Found in Awake under PE_Hero_Loc.
    /// </summary>
    [HideInInspector] public ParticleSystem PS_PerfectBlock;
    [HideInInspector] public ParticleSystem PS_GreatBlock;
    [HideInInspector] public ParticleSystem PS_GoodBlock;
    /// <summary>
    /// Played by Update while a charge is held during combat, and positioned on the weapon bone by
    /// ChargeSword.
    /// </summary>
    [HideInInspector] public ParticleSystem PS_ChargeAtk;
    /// <summary>
    /// Started by the first BoostAtk tick and stopped when the charge is released during combat.
    /// </summary>
    [HideInInspector] public ParticleSystem PS_BoostAtk;

    [HideInInspector] public float stat_weapon_atk;
    [HideInInspector] public float stat_weapon_speedload;
    [HideInInspector] public float stat_weapon_speedunload;
    [HideInInspector] public float stat_weapon_timerbroken;

    [HideInInspector] public float stat_armor_atk;
    [HideInInspector] public float stat_armor_speedload;
    [HideInInspector] public float stat_armor_speedunload;
    [HideInInspector] public float stat_armor_timerbroken;

    public bool armor_equiped;
    public bool weapon_equiped;

    /// <summary>
    /// Selects the swipe branch in Dealdamage. That branch counts its events in nbSwipe and clears
    /// this flag after two of them.
    /// </summary>
    [HideInInspector] public bool isSwipeAtk;

    /// <summary>
    /// While true during a combat event, Update keeps the charge particles on and schedules boost
    /// ticks. Dealdamage clears it after a charged hit resolves.
    /// </summary>
    [HideInInspector] public bool isChargedAttackOn;
    /// <summary>
    /// Keeps at most one BoostAtk coroutine pending: Update sets it before starting one, and the
    /// coroutine clears it when it finishes.
    /// </summary>
    [HideInInspector] public bool isTickCA;
    /// <summary>
    /// Seconds BoostAtk waits before each bonus tick.
    /// </summary>
    public float delayChargedBoost;
    public float chargedMultiplier;
    /// <summary>
    /// Factor for the next boost tick. Each tick adds Attack times this value to chargedBoostDMG
    /// and then raises it by 0.25; in this class it is only ever raised. If it starts at 1 with
    /// Attack 10, three ticks add 10, 12.5 and 15, giving 37.5.
    /// </summary>
    [HideInInspector] public float chargedMultiplierTemp;
    /// <summary>
    /// Bonus built up by BoostAtk ticks. It is zeroed when the charge is released during combat and
    /// after a charged hit.
    /// </summary>
    [HideInInspector] public float chargedBoostDMG;
    /// <summary>
    /// The bonus that Dealdamage actually adds to a charged hit. This class only reads it and
    /// resets it to 0 after the hit.
    /// </summary>
    [HideInInspector] public float chargedBoostDMGFinal;
    /// <summary>
    /// Object struck by a non-swipe hit. It must be set before the attack animation fires its
    /// event, because Dealdamage reads its components without a null check.
    /// </summary>
    [HideInInspector] public GameObject targetCharged;
    /// <summary>
    /// Where the impact particles of a non-swipe hit are spawned.
    /// </summary>
    [HideInInspector] public Vector3 targetPos;

    /// <summary>
    /// Death sets this and the three flags below it to true; this class never clears them.
    /// </summary>
    [HideInInspector] public bool disableAtk;
    [HideInInspector] public bool disableChargeAtk;
    [HideInInspector] public bool disableSwipeAtk;
    [HideInInspector] public bool disableDefenseMode;

    /// <summary>
    /// Scales swipe damage for each enemy hit. Awake replaces any value of zero or below with 1.
    /// </summary>
    public float multiplierDmgSwype;

    /// <summary>
    /// CheckLife pins Life to LifeMax on every frame, so damage never sticks and Death is never
    /// reached.
    /// </summary>
    public bool isGodMode;

    /// <summary>
    /// The idle loop, "idle" or "idle_combat", chosen by Update and queued by DelayAttack after an
    /// attack ends.
    /// </summary>
    [HideInInspector] public string stateAnimation;

    
    /// <summary>
    /// Particle prefab source cached in Awake and used by the charged-hit branch. The swipe branch
    /// looks it up again into a local variable of the same name.
    /// </summary>
    private ParticlesManagerScript pm;

    /// <summary>
    /// Damage of the latest charged hit, before the stun doubling.
    /// </summary>
    private float totalDMG;

    /// <summary>
    /// Number of damage events handled in swipe mode since it was last reset; at 2, swipe mode
    /// ends.
    /// </summary>
    private int nbSwipe;

    void Awake()
    {
        // Must happen in Awake so that other scripts can reach the hero through script during
        // their own Start.
        script = this;
        // Provisional value only; Start overwrites Life with the saved heart cap.
        Life = heart;
        isAlive = true;
        isAttacking = false;
        timeWhilePoisoned = 10;
        equipment_valeur = 0;
        anim = gameObject.GetComponent<SkeletonAnimation>();
        stateAnimation = "idle";

        // Read before BouclierBar runs, so the scale the bar starts with becomes its full length.
        tailleBouclierBar = GameObject.Find("ShieldBar").GetComponent<tk2dSprite>().scale.x;
        pm = GameObject.Find("ParticlesManager").GetComponent<ParticlesManagerScript>();
        PS_DefenseMode = transform.FindChild("PE_Hero_Loc/PS_Hero_DefenseMode").GetComponent<ParticleSystem>();
        PS_PerfectBlock = transform.FindChild("PE_Hero_Loc/PS_PerfectBlock").GetComponent<ParticleSystem>();
        PS_GreatBlock = transform.FindChild("PE_Hero_Loc/PS_GreatBlock").GetComponent<ParticleSystem>();
        PS_GoodBlock = transform.FindChild("PE_Hero_Loc/PS_GoodBlock").GetComponent<ParticleSystem>();
        PS_ChargeAtk = transform.FindChild("PE_Hero_Loc/PS_ChargeAtk").GetComponent<ParticleSystem>();
        PS_BoostAtk = transform.FindChild("PE_Hero_Loc/PS_BoostAtk").GetComponent<ParticleSystem>();
        
        // Guards against a zero or negative factor, which would make swipes deal no damage or heal
        // enemies.
        if(multiplierDmgSwype <= 0)
            multiplierDmgSwype = 1;
    }

    // Use this for initialization
    void Start()
    {
        // Both branches give the same result, because GetInt with default 3 returns the stored
        // value when the key exists and 3 when it does not. Keys are suffixed with the current
        // level number, so CurrentGameLevel 2 reads "HeroHeartMax2".
        if (PlayerPrefs.HasKey("HeroHeartMax" + PlayerPrefs.GetInt("CurrentGameLevel")))
        {
            heartMaxHero = PlayerPrefs.GetInt("HeroHeartMax" + PlayerPrefs.GetInt("CurrentGameLevel"));
        }
        else
        {
            heartMaxHero = PlayerPrefs.GetInt("HeroHeartMax" + PlayerPrefs.GetInt("CurrentGameLevel"),3);
        }
        // Coins are saved per level in the same way; a level with no saved key starts at 0.
        if (PlayerPrefs.HasKey("PlayerCoinSave" + PlayerPrefs.GetInt("CurrentGameLevel")))
        {
            Coin = PlayerPrefs.GetInt("PlayerCoinSave" + PlayerPrefs.GetInt("CurrentGameLevel"));
        }
        else
        {
            Coin = 0;
        }
        stage = 0;
        
        // Equips the item whose list index is one less than the configured tier.
        if (equipment_weapontier > 0)
            MarchandEventScript.mscript.objets_weapon[equipment_weapontier - 1].GetComponent<IconScript>().EquiperObjet();
        if (equipment_armortier > 0)
            MarchandEventScript.mscript.objets_armor[equipment_armortier - 1].GetComponent<IconScript>().EquiperObjet();

        GameObject.Find("Stage_Number").GetComponent<tk2dTextMesh>().text = stage.ToString();
        GameObject.Find("CoinNumber").GetComponent<tk2dTextMesh>().text = "" + Coin;

        // Reward rate is looked up from the global bonus table by the current difficulty index.
        rewardlevel = GlobalManagerScript.gm.bonusRewardRank[GlobalManagerScript.gm.difficulty];

        // The hero starts at full health. ActualizeHearts then shows heartMaxHero slots and sets
        // LifeMax again if the cap fits within heartMax.
        LifeMax = heartMaxHero;
        Life = heartMaxHero;
        ActualizeHearts();

		// Every Spine event on any track, whatever its name, calls Dealdamage.
		anim.state.Event += new Spine.AnimationState.EventDelegate(Dealdamage);
    }

    void Update()
    {
        // Switches the idle loop only when the other idle is the current animation, so an attack
        // that is still playing is not cut short. AddAnimation queues the loop after the current
        // entry with no extra delay.
        if (GlobalManagerScript.gm.eManager.isCombatEvent)
        {
            stateAnimation = "idle_combat";
            if(anim.AnimationName == "idle")
                anim.state.AddAnimation(0, stateAnimation, true, 0f);
        }
        else
        {
            stateAnimation = "idle";
            if(anim.AnimationName == "idle_combat")
                anim.state.AddAnimation(0, stateAnimation, true, 0f);
        }

        // CheckLife can clear isAlive, and the check below reads the updated value, so a hero who
        // dies this frame skips the rest of the combat logic.
        if (isAlive)
            CheckLife();

        if (isAlive)
        {
            // Starts a boost tick only if none is pending, so ticks arrive at most once every
            // delayChargedBoost seconds.
            if (isChargedAttackOn && !isTickCA && GlobalManagerScript.gm.eManager.isCombatEvent) 
            {
                isTickCA = true;
                StartCoroutine(BoostAtk());
            }

            // Releasing the charge during combat stops both charge effects and throws away the
            // built-up bonus.
            if (!isChargedAttackOn && GlobalManagerScript.gm.eManager.isCombatEvent)
            {
                PS_ChargeAtk.Stop();
                PS_BoostAtk.Stop();
                chargedBoostDMG = 0;
            }
            else if (isChargedAttackOn && GlobalManagerScript.gm.eManager.isCombatEvent)
            {
                ChargeSword(PS_ChargeAtk,true);
            }

            // A broken shield cannot be raised or refilled, and the hero is forced back into the
            // combat idle animation.
            if (!shieldBroken)
                BouclierBar();
            else
            {
                if(PS_DefenseMode.isPlaying)
                    PS_DefenseMode.Stop();
                bouclierOn = false;
                if(anim.state.GetCurrent(0).animation.name != "idle_combat")
                    anim.state.SetAnimation(0,"idle_combat",true);
            }

            if (isPoisoned)
            {
                // Poison plays every animation at 1.5 times normal speed.
                anim.timeScale = 1.5f;
                if (!GameObject.Find("Empoisonnement").GetComponent<ParticleSystem>().isPlaying)
                    GameObject.Find("Empoisonnement").GetComponent<ParticleSystem>().Play();
            }
            else
            {
                anim.timeScale = 1;
                if (!GameObject.Find("Empoisonnement").GetComponent<ParticleSystem>().isStopped)
                    GameObject.Find("Empoisonnement").GetComponent<ParticleSystem>().Stop();
                // The poison duration goes back to 10 on every frame the hero is not poisoned.
                timeWhilePoisoned = 10;
            }
        }

        // During dialogue the skeleton tint is forced back to white, which cancels a HitEffect red
        // flash that is still running.
        if (DialogueManager.dm.isDialogue)
        {
            GetComponent<SkeletonAnimation>().skeleton.r = 1;
            GetComponent<SkeletonAnimation>().skeleton.g = 1;
            GetComponent<SkeletonAnimation>().skeleton.b = 1;
        }
    }

    /// <summary>
    /// Places PS at the armeParticles bone, with the bone's world offset divided by 3 horizontally
    /// and by 3.5 vertically, and z set to -100. A bone at (30, 35) gives an offset of (10, 10,
    /// -100) from the hero. The particles are started or stopped only when their state differs, so
    /// a playing effect is not restarted each frame.
    /// </summary>
    public void ChargeSword(ParticleSystem PS, bool isCharge)
    {
        Vector3 particlePos = gameObject.transform.position + new Vector3(gameObject.GetComponent<SkeletonAnimation>().skeleton.FindBone("armeParticles").worldX / 3,
                                                                            gameObject.GetComponent<SkeletonAnimation>().skeleton.FindBone("armeParticles").worldY / 3.5f,
                                                                            -100f);
        PS.gameObject.transform.position = particlePos;
        if (isCharge)
        {
            if (!PS.isPlaying)
            { 
                PS.Play();
            }
        }
        else
        {
            if (PS.isPlaying)
            {
                PS.Stop();
            }
        }
    }

    /// <summary>
    /// Waits, then shows the boost effect, lets Update schedule the next tick, and adds one
    /// increment to the bonus.
    /// </summary>
    public IEnumerator BoostAtk()
    {
        yield return new WaitForSeconds(delayChargedBoost);
        ChargeSword(PS_BoostAtk, true);
        isTickCA = false;
        chargedBoostDMG += Attack * chargedMultiplierTemp;
        chargedMultiplierTemp += 0.25f;
    }

    /// <summary>
    /// The ShieldBar sprite's x scale is the meter. While the shield is down it grows by
    /// speedLoadShield per second and is clamped at tailleBouclierBar. While the shield is up it
    /// shrinks by speedUnloadShield per second; at zero it is clamped and ShieldBroken starts. With
    /// a full length of 1 and a load speed of 0.5, an empty bar takes 2 seconds to refill.
    /// </summary>
    public void BouclierBar()
    {
        tk2dSprite shieldSprite = GameObject.Find("ShieldBar").GetComponent<tk2dSprite>();

        if (!bouclierOn)
        {
            Vector3 taillebouclier = shieldSprite.scale;
            if (taillebouclier.x < tailleBouclierBar)
            {
                taillebouclier.x += speedLoadShield * Time.deltaTime;
                shieldSprite.scale = taillebouclier;
                ColorShieldBar(taillebouclier.x);
            }
            // Clamps any overshoot from the last refill frame. The colour was set just before the
            // clamp, using the unclamped size.
            if (taillebouclier.x >= tailleBouclierBar)
            {
                taillebouclier.x = tailleBouclierBar;
                shieldSprite.scale = taillebouclier;
            }
        }
        else
        {
            Vector3 taillebouclier = shieldSprite.scale;
            if (taillebouclier.x > 0)
            {
                taillebouclier.x -= speedUnloadShield * Time.deltaTime;
                shieldSprite.scale = taillebouclier;
                ColorShieldBar(taillebouclier.x);
            }
            if (taillebouclier.x <= 0)
            {
                taillebouclier.x = 0;
                shieldSprite.scale = taillebouclier;
                
                // Starts the break only once, even though the bar stays at zero over several
                // frames.
                if(!shieldBroken)
                    StartCoroutine(ShieldBroken());
            }
        }
    }

    /// <summary>
    /// Colour bands are fractions of the full bar: 60% and above is blue, 40% to 60% green, 25% to
    /// 40% orange, and below 25% red. With a full length of 2, sizes of 1.3, 1.0, 0.6 and 0.4 give
    /// blue, green, orange and red.
    /// </summary>
    private void ColorShieldBar(float size)
    {
        tk2dSprite shieldSprite = GameObject.Find("ShieldBar").GetComponent<tk2dSprite>();

        if (size >= tailleBouclierBar * 0.6)
        {
            shieldSprite.color = new Color32(0, 138, 255, 255);
        }
        else if(size >= tailleBouclierBar * 0.4 && size < tailleBouclierBar * 0.6)
        {
            shieldSprite.color = new Color32(0, 200, 50, 255);
        }
        else if (size >= tailleBouclierBar * 0.25 && size < tailleBouclierBar * 0.4)
        {
            shieldSprite.color = new Color32(255, 138, 0, 255);
        }
        else
        {
            shieldSprite.color = new Color32(255, 100, 100, 255);
        }
    }

    /// <summary>
    /// Changes only the displayed heart count, not Life. While the hero is alive, the next
    /// CheckLife call recomputes heart from Life.
    /// </summary>
    public void SetLife(float nb)
    {
        heart = nb;
        GameObjectExtensionsClass.ShakeThis(GameObject.Find("PlayerInterface/Player_Heart"),new Vector3(10,10,10), .2f);
    }
    /// <summary>
    /// Each frame it redraws the heart icons named heart1 to heartN from Life. After clamping Life
    /// to LifeMax, it rounds Life up, hides icons 1 to LifeMax, shows icons 1 to the rounded value,
    /// and halves the last icon when Life is fractional. At Life 2.5, icons 1 to 3 are shown and
    /// heart3 is drawn at half size.
    /// </summary>
    private void CheckLife()
    {
        if (isGodMode)
        {
            // God mode refills health every frame, before anything else is checked.
            Life = LifeMax;
        }
        else if (Life > 0)
        {
            if (Life > LifeMax)
            {
                Life = LifeMax;
            }

            int lifeTemp = Mathf.CeilToInt(Life);
            float diff = lifeTemp - Life;

            
            for (int i = 1; i <= LifeMax; i++)
            {
                GameObject.Find("PlayerInterface/Player_Heart/_Hearts/heart" + i).transform.localScale = new Vector3(0, 0, 0);
            }

            for (int i = 1; i <= lifeTemp; i++)
            {
                GameObject.Find("PlayerInterface/Player_Heart/_Hearts/heart" + i).transform.localScale = new Vector3(1, 1, 1);
            }

            if (diff > 0)
            {
                GameObject.Find("PlayerInterface/Player_Heart/_Hearts/heart" + lifeTemp).transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            }



            // heart always holds the rounded-up icon count, not the exact health value.
            heart = lifeTemp;

            if (heart <= 0)
            {
                isAlive = false;
                StartCoroutine(Death());
            }
        }
        else
        {
            // Zero or negative health hides every icon and starts the death sequence.
            for (int i = 1; i <= LifeMax; i++)
            {
                GameObject.Find("PlayerInterface/Player_Heart/_Hearts/heart" + i).transform.localScale = new Vector3(0, 0, 0);
            }
            heart = 0;
            if (heart <= 0)
            {
                isAlive = false;
                StartCoroutine(Death());
            }
        }
    }

    /// <summary>
    /// When the bought cap fits within the display cap, shows the first heartMaxHero heart and
    /// background slots and hides the rest, then adopts the cap as LifeMax. With heartMax 5 and
    /// heartMaxHero 3, slots 1 to 3 are shown and slots 4 and 5 are hidden. When the bought cap
    /// exceeds heartMax, the icons and LifeMax are left as they were.
    /// </summary>
    public void ActualizeHearts()
    {
        if (heartMaxHero <= heartMax)
        {
            for (var i = 0; i < heartMax; i++)
            {
                if (i < heartMaxHero)
                {
                    GameObject.Find("PlayerInterface/Player_Heart/_Hearts/heart" + (i + 1)).transform.localScale = new Vector3(1, 1, 1);
                    GameObject.Find("PlayerInterface/Player_Heart/_Fonds/fond" + (i + 1)).transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    GameObject.Find("PlayerInterface/Player_Heart/_Hearts/heart" + (i + 1)).transform.localScale = new Vector3(0, 0, 0);
                    GameObject.Find("PlayerInterface/Player_Heart/_Fonds/fond" + (i + 1)).transform.localScale = new Vector3(0, 0, 0);
                }
            }

            LifeMax = heartMaxHero;
        }
    }

    /// <summary>
    /// While below the display cap, raises both the heart cap and the current heart count by one,
    /// saves the cap under the current level's key, and sets Life to the new heart count. The
    /// display is refreshed in every case.
    /// </summary>
    public void BuyAHeart()
    {
        if (heartMaxHero < heartMax)
        {
            PlayerPrefs.SetInt("HeroHeartMax" + PlayerPrefs.GetInt("CurrentGameLevel"), (int)heartMaxHero);
            heartMaxHero += 1;
            heart += 1;
            PlayerPrefs.SetInt("HeroHeartMax" + PlayerPrefs.GetInt("CurrentGameLevel"), (int)heartMaxHero);
            Life = heart;
        }
        ActualizeHearts();
        CheckLife();
    }
    /// <summary>
    /// Locks every hero action through the disable flags, clears the dialogue and fades out the
    /// music. It then lets the death animation play, waits its length plus 1.5 seconds, opens the
    /// game-over popup, and adds one to the persistent HeroDeaths count, which starts at 1 if it
    /// was never saved.
    /// </summary>
    private IEnumerator Death()
    {
        isAlive = false;
        
        script.disableAtk = true;
        script.disableDefenseMode = true;
        script.disableChargeAtk = true;
        script.disableSwipeAtk = true;
        DialogueManager.dm.CleanDial();

        AudioController.Stop("DarkDonjon", 0.5f);

        anim.state.SetAnimation(0, "death", false);

        yield return new WaitForSeconds(anim.state.GetCurrent(0).animation.duration + 1.5f);

        GlobalManagerScript.gm.gameOverPopUp.SetActive(true);
        GameOverScript.GameOver.GenerateGameOver();
        if (PlayerPrefs.HasKey("HeroDeaths"))
        {
            var herodeaths = PlayerPrefs.GetInt("HeroDeaths") + 1;
            PlayerPrefs.SetInt("HeroDeaths", herodeaths);
        }
        else
        {
            PlayerPrefs.SetInt("HeroDeaths", 1);
        }
    }

    /// <summary>
    /// Marks the shield broken and tints its icon red for shieldBrokenTime seconds, then restores
    /// both. BouclierBar checks shieldBroken before starting this coroutine, so one run cannot
    /// overlap another started by the bar.
    /// </summary>
    public IEnumerator ShieldBroken()
    {
        shieldBroken = true;
        GameObject.Find("Player_Shield").GetComponent<tk2dSprite>().color = Color.red;
        yield return new WaitForSeconds(shieldBrokenTime);
        shieldBroken = false;
        GameObject.Find("Player_Shield").GetComponent<tk2dSprite>().color = Color.white;
    }

	/// <summary>
	/// Opens three block windows one after another: perfect for perfectBlockTime, then great, then
	/// good. Within one run only one of the three flags is true at a time. With times of 0.1, 0.2
	/// and 0.3 seconds, the whole sequence lasts 0.6 seconds.
	/// </summary>
	public IEnumerator DoPerfectBlock()
	{
        isPerfectBlock = true;
        AudioController.Play("HitCritMonster");
        yield return new WaitForSeconds(perfectBlockTime);
        isPerfectBlock = false;
        isGreatBlock = true;
        yield return new WaitForSeconds(greatBlockTime);
        isGreatBlock = false;
        isGoodBlock = true;
        yield return new WaitForSeconds(goodBlockTime);
        isGoodBlock = false;
	}

    public void WalkHero()
    {
        isWalking = true;
    }
    public void StopWalkHero()
    {
        isWalking = false;
    }

    /// <summary>
    /// Adds nb to the potion count, so a negative value spends potions. It then updates the counter
    /// text, calls Commit so tk2d rebuilds the text mesh, and shakes the potion icon.
    /// </summary>
    public void ManagePotions(int nb)
    {
        Potion += nb;
        GameObject.Find("Player_Potion/potiontext").GetComponent<tk2dTextMesh>().text = "" + Potion;
        GameObject.Find("Player_Potion/potiontext").GetComponent<tk2dTextMesh>().Commit();
        GameObjectExtensionsClass.ShakeThis(GameObject.Find("Player_Potion"), new Vector3(10, 10, 10), .2f);
    }

    /// <summary>
    /// Tints the skeleton red for 0.05 seconds, then back to white.
    /// </summary>
    public IEnumerator HitEffect()
    {
        GetComponent<SkeletonAnimation>().skeleton.r = 1;
        GetComponent<SkeletonAnimation>().skeleton.g = 0;
        GetComponent<SkeletonAnimation>().skeleton.b = 0;
        yield return new WaitForSeconds(0.05f);
        GetComponent<SkeletonAnimation>().skeleton.r = 1;
        GetComponent<SkeletonAnimation>().skeleton.g = 1;
        GetComponent<SkeletonAnimation>().skeleton.b = 1;
    }

    /// <summary>
    /// Does not play the attack itself. It marks the hero as attacking for the named animation's
    /// length from the skeleton data, then queues the current idle loop behind it.
    /// </summary>
    public IEnumerator DelayAttack(string animName)
    {
        isAttacking = true;
        float timeAtk = anim.skeleton.Data.FindAnimation(animName).duration;
        yield return new WaitForSeconds(timeAtk);
        isAttacking = false;
        anim.state.AddAnimation(0, stateAnimation, true, 0f);
    }

    /// <summary>
    /// Called for every Spine event. In swipe mode it damages every living enemy-tagged object;
    /// otherwise it damages targetCharged and resets the charge state. For each target, the three
    /// enemy script types are checked separately. An enemy in defense mode takes no damage, and the
    /// sorcerer boss also electrocutes the hero. A life value already at or below zero is set to 0.
    /// </summary>
    public void Dealdamage(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (isSwipeAtk)
        {
            foreach (GameObject monster in GameObject.FindGameObjectsWithTag("Enemy"))
            {
                var pm = GameObject.Find("ParticlesManager").GetComponent<ParticlesManagerScript>();

                if (monster.GetComponent<EnemyScript>())
                {
                    EnemyScript enemy = monster.GetComponent<EnemyScript>();

                    if (enemy.isAlive)
                    {
                        Vector3 monsterPSPos = enemy.PS_Hit.transform.position;

                        if (!enemy.defenseMode)
                        {
                            if (enemy.isStunned)
                            {
                                AudioController.Play("HitCritMonster");
                                Instantiate(pm.PS_Crit, monsterPSPos, pm.PS_Crit.transform.rotation);
                            }
                            else
                            {
                                AudioController.Play("HitMonster");
                                Instantiate(pm.PS_Monster_Attack, monsterPSPos, pm.PS_Hit.transform.rotation);
                            }
                            GameObjectExtensionsClass.ShakeThis(GameObject.Find("tk2dCamera_Game").gameObject, new Vector3(25, 0, 0), .1f);
                            StartCoroutine(enemy.HitEffect());
                            var lifeTemp = enemy.life;
                            if (lifeTemp > 0)
                            {
                                if (enemy.isStunned)
                                {
                                    // Swipe damage is Attack times multiplierDmgSwype, doubled on
                                    // a stunned enemy. Attack 10 with a factor of 1.5 deals 15, or
                                    // 30 against a stunned enemy.
                                    lifeTemp -= (Attack * 2) * multiplierDmgSwype;
                                }
                                else
                                {
                                    lifeTemp -= (Attack) * multiplierDmgSwype;
                                }
                            }
                            else
                            {
                                lifeTemp = 0;
                            }
                            enemy.life = lifeTemp;
                        }
                        else
                        {
                            AudioController.Play("HitBlock");
                            Instantiate(pm.PS_NoHit, monsterPSPos, pm.PS_NoHit.transform.rotation);
                        }
                    }
                }
                if (monster.GetComponent<BossSorcierScript>())
                {
                    BossSorcierScript enemy = monster.GetComponent<BossSorcierScript>();

                    if (enemy.isAlive)
                    {
                        Vector3 monsterPSPos = enemy.PS_Hit.transform.position;

                        if (!enemy.defenseMode)
                        {
                            if (enemy.isStunned)
                            {
                                AudioController.Play("HitCritMonster");
                                Instantiate(pm.PS_Crit, monsterPSPos, pm.PS_Crit.transform.rotation);
                            }
                            else
                            {
                                AudioController.Play("HitMonster");
                                Instantiate(pm.PS_Monster_Attack, monsterPSPos, pm.PS_Hit.transform.rotation);
                            }
                            GameObjectExtensionsClass.ShakeThis(GameObject.Find("tk2dCamera_Game").gameObject, new Vector3(25, 0, 0), .1f);
                            StartCoroutine(enemy.HitEffect());
                            var lifeTemp = enemy.life;
                            if (lifeTemp > 0)
                            {
                                if (enemy.isStunned)
                                {
                                    lifeTemp -= (Attack * 2) * multiplierDmgSwype;
                                }
                                else
                                {
                                    lifeTemp -= (Attack) * multiplierDmgSwype;
                                }
                            }
                            else
                            {
                                lifeTemp = 0;
                            }
                            enemy.life = lifeTemp;
                        }
                        else
                        {
                            AudioController.Play("HitBlock");
                            Instantiate(pm.PS_NoHit, monsterPSPos, pm.PS_NoHit.transform.rotation);
                            enemy.Electrocute(this);
                        }
                    }
                }
                if (monster.GetComponent<BossDragonScript>())
                {
                    BossDragonScript enemy = monster.GetComponent<BossDragonScript>();

                    if (enemy.isAlive)
                    {
                        Vector3 monsterPSPos = enemy.PS_Hit.transform.position;

                        if (!enemy.defenseMode)
                        {
                            if (enemy.isStunned)
                            {
                                AudioController.Play("HitCritMonster");
                                Instantiate(pm.PS_Crit, monsterPSPos, pm.PS_Crit.transform.rotation);
                            }
                            else
                            {
                                AudioController.Play("HitMonster");
                                Instantiate(pm.PS_Monster_Attack, monsterPSPos, pm.PS_Hit.transform.rotation);
                            }
                            GameObjectExtensionsClass.ShakeThis(GameObject.Find("tk2dCamera_Game").gameObject, new Vector3(25, 0, 0), .1f);
                            StartCoroutine(enemy.HitEffect());
                            var lifeTemp = enemy.life;
                            if (lifeTemp > 0)
                            {
                                if (enemy.isStunned)
                                {
                                    lifeTemp -= (Attack * 2) * multiplierDmgSwype;
                                }
                                else
                                {
                                    lifeTemp -= (Attack) * multiplierDmgSwype;
                                }
                            }
                            else
                            {
                                lifeTemp = 0;
                            }
                            enemy.life = lifeTemp;
                        }
                        else
                        {
                            AudioController.Play("HitBlock");
                            Instantiate(pm.PS_NoHit, monsterPSPos, pm.PS_NoHit.transform.rotation);
                        }
                    }
                }
            }
            // Counted once per event, not once per enemy hit, so swipe mode lasts for two
            // animation events.
            nbSwipe += 1;
        }
        else
        {
            // A boosted hit rounds up the sum: Attack 10 with a bonus of 7.3 gives 18, or 36
            // against a stunned enemy. An unboosted hit uses the plain Attack value.
            if (chargedBoostDMGFinal > 0)
            {
                totalDMG = Mathf.Ceil(Attack + chargedBoostDMGFinal);
            }
            else
            {
                totalDMG = Attack;
            }

            if (targetCharged.GetComponent<EnemyScript>())
            {
                EnemyScript enemy = targetCharged.GetComponent<EnemyScript>();
                if (enemy.isAlive)
                {
                    Vector3 monsterPSPos = targetPos;

                    if (!enemy.defenseMode)
                    {
                        if (enemy.isStunned)
                        {
                            AudioController.Play("HitCritMonster");
                            Instantiate(pm.PS_Crit, monsterPSPos, pm.PS_Crit.transform.rotation);
                        }
                        else if (totalDMG >= Attack * 2)
                        {
                            AudioController.Play("HitCritMonster");
                            Instantiate(pm.PS_Monster_Attack, monsterPSPos, pm.PS_Monster_Attack.transform.rotation);
                        }
                        else
                        {
                            AudioController.Play("HitMonster");
                            Instantiate(pm.PS_Hit, monsterPSPos, pm.PS_Hit.transform.rotation);
                        }
                        // A boosted hit shakes the camera vertically; a plain hit shakes only the
                        // target, horizontally.
                        if (chargedBoostDMGFinal > 0)
                        {
                            GameObjectExtensionsClass.ShakeThis(GameObject.Find("tk2dCamera_Game").gameObject, new Vector3(0, 25, 0), .15f);
                        }
                        else
                        {
                            GameObjectExtensionsClass.ShakeThis(targetCharged.gameObject, new Vector3(25, 0, 0), .2f);
                        }
                        StartCoroutine(enemy.HitEffect());
                        var lifeTemp = enemy.life;
                        if (lifeTemp > 0)
                        {
                            if (enemy.isStunned)
                            {
                                lifeTemp -= (totalDMG * 2);
                            }
                            else
                            {
                                lifeTemp -= (totalDMG);
                            }
                        }
                        else
                        {
                            lifeTemp = 0;
                        }
                        enemy.life = lifeTemp;
                    }
                    else
                    {
                        AudioController.Play("HitBlock");
                        Instantiate(pm.PS_NoHit, monsterPSPos, pm.PS_NoHit.transform.rotation);
                    }
                }
            }
            if (targetCharged.GetComponent<BossSorcierScript>())
            {
                BossSorcierScript enemy = targetCharged.GetComponent<BossSorcierScript>();
                if (enemy.isAlive)
                {
                    Vector3 monsterPSPos = targetPos;

                    if (!enemy.defenseMode)
                    {
                        if (enemy.isStunned)
                        {
                            AudioController.Play("HitCritMonster");
                            Instantiate(pm.PS_Crit, monsterPSPos, pm.PS_Crit.transform.rotation);
                        }
                        else if (totalDMG >= Attack * 2)
                        {
                            AudioController.Play("HitCritMonster");
                            Instantiate(pm.PS_Monster_Attack, monsterPSPos, pm.PS_Monster_Attack.transform.rotation);
                        }
                        else
                        {
                            AudioController.Play("HitMonster");
                            Instantiate(pm.PS_Hit, monsterPSPos, pm.PS_Hit.transform.rotation);
                        }
                        if (chargedBoostDMGFinal > 0)
                        {
                            GameObjectExtensionsClass.ShakeThis(GameObject.Find("tk2dCamera_Game").gameObject, new Vector3(0, 25, 0), .15f);
                        }
                        else
                        {
                            GameObjectExtensionsClass.ShakeThis(targetCharged.gameObject, new Vector3(25, 0, 0), .2f);
                        }
                        StartCoroutine(enemy.HitEffect());
                        var lifeTemp = enemy.life;
                        if (lifeTemp > 0)
                        {
                            if (enemy.isStunned)
                            {
                                lifeTemp -= (totalDMG * 2);
                            }
                            else
                            {
                                lifeTemp -= (totalDMG);
                            }
                        }
                        else
                        {
                            lifeTemp = 0;
                        }
                        enemy.life = lifeTemp;
                    }
                    else
                    {
                        AudioController.Play("HitBlock");
                        Instantiate(pm.PS_NoHit, monsterPSPos, pm.PS_NoHit.transform.rotation);
                        enemy.Electrocute(this);
                    }
                }
            }
            if (targetCharged.GetComponent<BossDragonScript>())
            {
                BossDragonScript enemy = targetCharged.GetComponent<BossDragonScript>();
                if (enemy.isAlive)
                {
                    Vector3 monsterPSPos = targetPos;

                    if (!enemy.defenseMode)
                    {
                        if (enemy.isStunned)
                        {
                            AudioController.Play("HitCritMonster");
                            Instantiate(pm.PS_Crit, monsterPSPos, pm.PS_Crit.transform.rotation);
                        }
                        else if (totalDMG >= Attack * 2)
                        {
                            AudioController.Play("HitCritMonster");
                            Instantiate(pm.PS_Monster_Attack, monsterPSPos, pm.PS_Monster_Attack.transform.rotation);
                        }
                        else
                        {
                            AudioController.Play("HitMonster");
                            Instantiate(pm.PS_Hit, monsterPSPos, pm.PS_Hit.transform.rotation);
                        }
                        if (chargedBoostDMGFinal > 0)
                        {
                            GameObjectExtensionsClass.ShakeThis(GameObject.Find("tk2dCamera_Game").gameObject, new Vector3(0, 25, 0), .15f);
                        }
                        else
                        {
                            GameObjectExtensionsClass.ShakeThis(targetCharged.gameObject, new Vector3(25, 0, 0), .2f);
                        }
                        StartCoroutine(enemy.HitEffect());
                        var lifeTemp = enemy.life;
                        if (lifeTemp > 0)
                        {
                            if (enemy.isStunned)
                            {
                                lifeTemp -= (totalDMG * 2);
                            }
                            else
                            {
                                lifeTemp -= (totalDMG);
                            }
                        }
                        else
                        {
                            lifeTemp = 0;
                        }
                        enemy.life = lifeTemp;
                    }
                    else
                    {
                        AudioController.Play("HitBlock");
                        Instantiate(pm.PS_NoHit, monsterPSPos, pm.PS_NoHit.transform.rotation);
                    }
                }
            }

            // Ends the charged attack, so the next held charge starts again from zero bonus.
            isChargedAttackOn = false;
            isTickCA = false;
            chargedBoostDMG = 0;
            chargedBoostDMGFinal = 0;
        }

        // Checked after either branch. The charged branch leaves nbSwipe unchanged.
        if (nbSwipe >= 2)
        {
            nbSwipe = 0;
            isSwipeAtk = false;
        }
    }
}
