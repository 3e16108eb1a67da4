using UnityEngine;

namespace Host
{
	/// <summary>
	/// The boss rooms, as prefabs the event manager spawns under EventLoc: the sorcerer and his hood,
	/// the vampire, the king skeleton, the red slime, the mini-bosses, the random boss room that picks
	/// one of them, the dragon's final room and the chest that ends a run. A room sits at the origin
	/// and its children at screen places, as the tower lays them out (the floor at y 180, the hero on
	/// the left, the enemies on the right).
	/// </summary>
	public static class BossRooms
	{
		public const string Sorcier = "BossSorcierEvent";
		public const string Vampire = "BossVampireEvent";
		public const string KingSkeleton = "BossKingSkeletonEvent";
		public const string SlimeRed = "BossSlimeRedEvent";
		public const string MiniBoss = "MiniBossEvent";
		public const string RandomBoss = "RandomBossEvent";
		public const string Finale = "SceneFinaleEvent";
		public const string ChestEnd = "CoffreFinEvent";

		/// <summary>The room prefabs of one scene.</summary>
		public class Set
		{
			public GameObject sorcier, vampire, kingSkeleton, slimeRed, miniBoss, randomBoss, finale, chestEnd;
		}

		/// <summary>Makes every boss room prefab (after the tower's reward feedbacks).</summary>
		public static Set Make()
		{
			Set set = new Set();
			set.sorcier = SorcierRoom();
			set.vampire = VampireRoom();
			set.kingSkeleton = KingSkeletonRoom();
			set.slimeRed = SlimeRedRoom();
			set.miniBoss = MiniBossRoom();
			// Each room paired with its boss, which the combat manager records once it is met.
			set.randomBoss = Build.Prefab(RandomBoss);
			set.randomBoss.Add<RandomEventScript>(r => {
				r.events = new[] { set.vampire, set.kingSkeleton, set.slimeRed, set.miniBoss };
				r.bosses = new[] { set.vampire.Child("Vampire"), set.kingSkeleton.Child("KingSkeleton"), set.slimeRed.Child("SlimeRed"), set.miniBoss.Child("MiniBoss1") };
			});
			set.finale = FinaleRoom();
			set.chestEnd = ChestEndRoom();
			return set;
		}

		// ---- the sorcerer and his hood ----

		/// <summary>
		/// The sorcerer comes at the back, his hood in front of him; BombEvent throws the bombs of his
		/// magic from the four generators above the room, into TrashBomb.
		/// </summary>
		static GameObject SorcierRoom()
		{
			GameObject room = Build.Prefab(Sorcier);
			GameObject posSorcier = Build.Obj("Pos_Sorcier", room, 1050, 200);
			GameObject posHood = Build.Obj("Pos_Hood", room, 820, 180);
			GameObject eclair = Build.Obj("PS_Eclair", room, 300, 300).Particles();
			GameObject electricity = Build.Obj("PS_Electricity", room, 1050, 300).Particles();

			GameObject bombEvent = Build.Obj("BombEvent", room);
			Build.Obj("TrashBomb", room);
			for (int i = 1; i <= 4; i++) {
				Build.Obj("BombGenerator" + i, room, 250 + i * 150, 450 + i % 2 * 120);
			}
			GameObject explosion = Build.Prefab("PS_BombExplosion").Particles();
			GameObject bomb = Build.Prefab("BossBomb").Tappable().Sprite("BossBomb");
			bomb.Add<BossSorcierBombScript>(b => {
				b.timetoexplodeMin = 3;
				b.timetoexplodeMax = 5;
				b.timetoturnred = 0.5f;
				b.particleExplosion = explosion;
			});
			bombEvent.Add<BossSorcierBomb>(b => {
				b.initialbombsMin = 2;
				b.initialbombsMax = 3;
				b.howmanygenerator = 4;
				b.bomb = bomb;
			});

			GameObject sorcier = Fighter(Build.Prefab("Sorcier", "Enemy"),
				Tower.Clip("idle_combat", 1), Tower.Clip("idle_combat_lowhp", 1), Tower.Clip("attaque", 1, 0.6f),
				Tower.Clip("magie", 1.2f), Tower.Clip("defense", 1), Tower.Clip("stun", 1));
			Build.Obj("PS_ElecStatic", sorcier.Child("PE_Monster_Loc")).Particles();
			sorcier.Add<BossSorcierScript>(s => {
				s.life = 60;
				s.attack = 2;
				s.attackShieldDamage = 20;
				s.stunDuration = 2;
				s.patterns = new[] {
					new SequenceBoss { bossActions = new[] { Boss(BossAction.Attaque, 2) } },
					new SequenceBoss { bossActions = new[] { Boss(BossAction.Defense, 1, 2) } },
					new SequenceBoss { bossActions = new[] { Boss(BossAction.Magie, 1.5f) } },
				};
				s.rewards = new Reward[0];
				s.onlySoloBattle = true;
				s.bombDelay = 0.5f;
				s.shieldElectrocuteAmount = 20;
			});

			// A boss that fights alone: its death does not re-time the others, which would look for an
			// EnemyScript on the sorcerer too.
			GameObject hood = Tower.Enemy("TheHood", 40, 1, 20, 2,
				new[] { Tower.Pattern(Tower.Strike(1.5f), Tower.Strike(1)), Tower.Pattern(Tower.Guard(1, 1.5f)) },
				new Reward[0], true);
			hood.GetComponent<SkeletonAnimation>().skeletonDataAsset.clips.Add(Tower.Clip("enrage", 1));
			Build.Obj("PS_ElecSword", hood.Child("PE_Monster_Loc")).Particles().GetComponent<ParticleSystem>().startSize = 225;

			GameObject smoke = Build.Prefab("PS_Smoke").Particles();
			room.Add<BossSorcierEventScript>(ev => {
				ev.SorcierGO = sorcier;
				ev.TheHoodGO = hood;
				ev.Pos_Boss = new[] { posSorcier, posHood };
				ev.PS_Smoke = smoke;
				ev.Ps_Eclair = eclair.GetComponent<ParticleSystem>();
				ev.Ps_Electricity = electricity.GetComponent<ParticleSystem>();
				ev.delayApparitionSorcier = 1;
				ev.delayApparitionHood = 1.5f;
				ev.rewards = new[] { Tower.Gold(30, 40), Tower.Potion(1, 1) };
			});
			return room;
		}

		// ---- the vampire ----

		/// <summary>
		/// The vampire at VampLoc; its bats' five places above it under _BatLoc (three bats the first
		/// time, one more at each split); the re-formed vampire is a prefab of the same fighter.
		/// </summary>
		static GameObject VampireRoom()
		{
			GameObject room = Build.Prefab(Vampire);
			GameObject vampire = Fighter(Build.Obj("Vampire", room, 950, 180, "Enemy"), VampireClips());
			VampireFight(vampire);
			vampire.Add<BossVampScript>();
			GameObject doublure = Fighter(Build.Prefab("VampireDoublure", "Enemy"), VampireClips());
			VampireFight(doublure);

			GameObject bat = Tower.Enemy("Bat", 6, 0.5f, 10, 1.5f, new[] { Tower.Pattern(Tower.Strike(2.5f)) }, new Reward[0]);
			bat.GetComponent<SkeletonAnimation>().skeletonDataAsset.clips.Add(Tower.Clip("death_floor", 1));
			// Lit where the bat lands (BatDead).
			bat.Child("PE_Monster_Loc/PS_Monster_Death").SetActive(false);
			bat.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			bat.Add<BatAddScript>();

			Build.Obj("VampLoc", room, 950, 180);
			GameObject batLoc = Build.Obj("_BatLoc", room, 950, 180);
			GameObject[] batPos = new GameObject[5];
			for (int i = 0; i < batPos.Length; i++) {
				batPos[i] = Build.Obj("BatPos" + i, batLoc, (i - 2) * 130, 330 + i % 2 * 90);
			}
			Build.Obj("PS_Monster_Batcloud", room, 950, 80).Particles();
			Build.Obj("BossVampireManager", room).Add<BossVampireManager>(m => {
				m.batGO = bat;
				m.batPos = batPos;
				m.vampDoublure = doublure;
				m.rewards = new[] { Tower.Gold(30, 40), Tower.Potion(1, 1) };
			});
			return room;
		}

		static SkeletonDataAsset.Clip[] VampireClips()
		{
			return new[] {
				Tower.Clip("idle_combat", 1), Tower.Clip("idle_combat_lowhp", 1), Tower.Clip("attaque", 1, 0.6f),
				Tower.Clip("defense", 1), Tower.Clip("stun", 1), Tower.Clip("death", 1.2f),
				Tower.Clip("changeforme", 1, 0.5f), Tower.Clip("changeformeInverse", 1, 0.5f), Tower.Clip("after_death", 1),
			};
		}

		static void VampireFight(GameObject vampire)
		{
			vampire.Add<EnemyScript>(e => {
				e.life = 80;
				e.attack = 1;
				e.attackShieldDamage = 20;
				e.stunDuration = 2;
				e.patterns = new[] {
					Tower.Pattern(Tower.Strike(2), Tower.Strike(0.8f)),
					Tower.Pattern(Tower.Guard(1, 1.5f), Tower.Strike(0.5f)),
				};
				e.rewards = new Reward[0];
				e.onlySoloBattle = true;
			});
		}

		// ---- the king skeleton ----

		/// <summary>The king with his two summoning places in front of him, their marks and blasts in the room.</summary>
		static GameObject KingSkeletonRoom()
		{
			GameObject room = Build.Prefab(KingSkeleton);
			SkeletonDataAsset.Clip[] clips = Tower.EnemyClips();
			GameObject king = Fighter(Build.Obj("KingSkeleton", room, 1000, 180, "Enemy"),
				clips[0], clips[1], clips[2], clips[3], clips[4], Tower.Clip("death", 1.2f), Tower.Clip("invocation_skeleton", 1.5f, 0.8f));
			GameObject invokePos = Build.Obj("Boss_InvokePos", king);
			for (int i = 0; i < 2; i++) {
				Build.Obj("Boss_InvokePos_" + i, invokePos, -220 - i * 170, 0);
				Build.Obj("PS_InvokeMark_" + i, room, 780 - i * 170, 170).Particles();
				Build.Obj("PS_InvokeBoom_" + i, room, 780 - i * 170, 200).Particles();
			}
			king.Add<EnemyScript>(e => {
				e.life = 70;
				e.attack = 2.5f;
				e.attackShieldDamage = 25;
				e.stunDuration = 2;
				e.patterns = new[] { Tower.Pattern(Tower.Strike(2.5f)), Tower.Pattern(Tower.Guard(1, 1.5f), Tower.Strike(1)) };
				e.rewards = new[] { Tower.Gold(30, 40), Tower.Potion(1, 1) };
				e.onlySoloBattle = true;
			});
			GameObject[] army = { Minion("Squelette", 12, 1), Minion("SqueletteGuerrier", 16, 1.5f) };
			king.Add<BossKingSkeleton>(k => {
				k.clock = 22.5f;
				k.SkeletonArmy = army;
			});
			return room;
		}

		/// <summary>A summoned skeleton: it rises out of the ground (its height grows from 0 to 2).</summary>
		static GameObject Minion(string name, float life, float attack)
		{
			GameObject minion = Tower.Enemy(name, life, attack, 10, 2,
				new[] { Tower.Pattern(Tower.Strike(2)), Tower.Pattern(Tower.Guard(1, 1)) }, new[] { Tower.Gold(1, 3) });
			minion.transform.localScale = new Vector3(2, 0, 1);
			return minion;
		}

		// ---- the red slime ----

		/// <summary>The big slime (it shrinks at each split) and the three seats of its small slimes.</summary>
		static GameObject SlimeRedRoom()
		{
			GameObject room = Build.Prefab(SlimeRed);
			GameObject slime = Fighter(Build.Obj("SlimeRed", room, 950, 180, "Enemy"), Tower.EnemyClips());
			slime.transform.localScale = new Vector3(2.5f, 2.5f, 1);
			slime.Add<EnemyScript>(e => {
				e.life = 80;
				e.attack = 1.5f;
				e.attackShieldDamage = 20;
				e.stunDuration = 2;
				e.patterns = new[] { Tower.Pattern(Tower.Strike(2)), Tower.Pattern(Tower.Strike(1), Tower.Strike(0.6f)) };
				e.rewards = new Reward[0];
				e.onlySoloBattle = true;
			});
			// Its life is set by the boss when it appears.
			GameObject add = Tower.Enemy("SlimeAdd", 20, 0.5f, 10, 2, new[] { Tower.Pattern(Tower.Strike(2.5f)) }, new Reward[0]);
			add.Add<SlimeAddScript>();
			GameObject[] seats = new GameObject[3];
			for (int i = 0; i < seats.Length; i++) {
				seats[i] = Build.Obj("AddLoc_" + i, room, 760 - i * 120, 180 + i % 2 * 60);
			}
			slime.Add<BossSlimeRedScript>(s => {
				s.slimeAdd = add;
				s.Addloc = seats;
				s.rewards = new[] { Tower.Gold(30, 40), Tower.Potion(1, 1) };
			});
			return room;
		}

		// ---- the mini-bosses ----

		/// <summary>Two mini-bosses fighting together.</summary>
		static GameObject MiniBossRoom()
		{
			GameObject room = Build.Prefab(MiniBoss);
			GameObject[] bosses = new GameObject[2];
			for (int i = 0; i < bosses.Length; i++) {
				bosses[i] = Fighter(Build.Obj("MiniBoss" + (i + 1), room, 850 + i * 200, 180, "Enemy"), Tower.EnemyClips());
				bosses[i].Add<EnemyScript>(e => {
					e.life = 30;
					e.attack = 1;
					e.attackShieldDamage = 20;
					e.stunDuration = 2;
					e.patterns = new[] { Tower.Pattern(Tower.Strike(2)), Tower.Pattern(Tower.Guard(1, 1.5f)) };
					e.rewards = new[] { Tower.Gold(10, 15) };
				});
			}
			room.Add<MiniBossScript>(m => m.miniboss = bosses);
			return room;
		}

		// ---- the dragon's final room ----

		/// <summary>
		/// The hero's place and the dragon, asleep until the sorcerer wakes it: its entrance clip
		/// waits at time scale 0. Its flames and smoke under PE_Monster_Loc, its flames' sound on it.
		/// </summary>
		static GameObject FinaleRoom()
		{
			GameObject room = Build.Prefab(Finale);
			GameObject heroPos = Build.Obj("HeroPos", room, 250, 180);
			GameObject dragon = Fighter(Build.Obj("Dragon", room, 1000, 200, "Enemy"),
				Tower.Clip("apparition", 2), Tower.Clip("idle_combat", 1.2f), Tower.Clip("idle_combat_lowhp", 1.2f),
				Tower.Clip("attaque", 1.2f, 0.7f), Tower.Clip("magie", 2.5f, 1, 1.5f, 2), Tower.Clip("defense", 1),
				Tower.Clip("stun", 1.5f), Tower.Clip("death", 2));
			SkeletonAnimation skeleton = dragon.GetComponent<SkeletonAnimation>();
			skeleton.loop = false;
			skeleton.timeScale = 0;
			GameObject loc = dragon.Child("PE_Monster_Loc");
			Build.Obj("PS_Flammes", Build.Obj("Flammes", loc, -200, 0)).Particles();
			Build.Obj("PS_Fumee", Build.Obj("Fumee", loc, -150, 80)).Particles();
			dragon.Add<AudioSource>();
			dragon.Add<BossDragonScript>(d => {
				d.life = 150;
				d.attack = 2;
				d.stunDuration = 2;
				d.patterns = new[] {
					new SequenceDragon { bossActions = new[] { Dragon(DragonAction.Attaque, 2) } },
					new SequenceDragon { bossActions = new[] { Dragon(DragonAction.Magie, 1.5f) } },
					new SequenceDragon { bossActions = new[] { Dragon(DragonAction.Defense, 1, 1.5f), Dragon(DragonAction.Attaque, 0.8f) } },
				};
				d.rewards = new[] { Tower.Gold(80, 100), Tower.Potion(1, 2) };
				d.onlySoloBattle = true;
				d.TalkNbDialines = 3;
				d.beginNbDialines = 2;
				d.endNbDialines = 2;
			});
			room.Add<BossFinalEventScript>(f => f.heropos = heroPos.transform);
			return room;
		}

		// ---- the chest that ends a run ----

		/// <summary>The last room of a tower without the dragon: the hero is put before the chest.</summary>
		static GameObject ChestEndRoom()
		{
			GameObject room = Build.Prefab(ChestEnd);
			GameObject heroPos = Build.Obj("HeroPos", room, 450, 180);
			GameObject chest = Build.Obj("Coffre Fin", room, 800, 170).Tappable().Sprite("Coffre_Fin");
			chest.Add<tk2dSpriteAnimator>(a => a.clipName = "Coffre_Fin_Open");
			room.Add<SceneFinaleDemoScript>(s => s.heropos = heroPos.transform);
			return room;
		}

		// ---- shorthands ----

		/// <summary>A boss's body: its skeleton (starting on the first clip), a collider to tap and its effect places.</summary>
		static GameObject Fighter(GameObject go, params SkeletonDataAsset.Clip[] clips)
		{
			Tower.Skeleton(go, clips);
			Tower.Effects(go.Tappable(), "PE_Monster_Loc", "PS_Monster_DefenseMode", "PS_Monster_Stun", "PS_Monster_Alert", "PS_Monster_Death", "PS_Hit");
			return go;
		}

		static BossActions Boss(BossAction name, float delay, float howlong = 0)
		{
			return new BossActions { name = name, delay = delay, howlong = howlong };
		}

		static DragonActions Dragon(DragonAction name, float delay, float howlong = 0)
		{
			return new DragonActions { name = name, delay = delay, howlong = howlong };
		}
	}
}
