/*
 * Plays whole boss fights through scripted input and checks the fight's state at each turn. Each
 * test opens a TowerRun, or for the dragon a Session started from the main menu, and disposes of
 * it when done. Do issues text commands such as waits, taps, swipes and field sets. Until repeats
 * a command list until a condition holds, and the number passed to it is the limit. Forced and
 * Story put the hero on the wanted floor, Talk reads and closes a dialogue, and SorcererFight
 * carries the sorcerer's room past its opening talk; the managers themselves are read through
 * static fields.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The boss rooms, forced with the inspector on floor 1 of tower1 or reached through a tower's
	/// story. The hero is in god mode (the inspector's isGodMode) wherever the test is about the
	/// boss and not about the hero's hearts.
	/// </summary>
	public class BossTests
	{
		/// <summary>The room forced onto floor 1, the hero in god mode.</summary>
		static TowerRun Forced(string room, params object[] prefs)
		{
			// The default seed is 1, the one the fixed numbers in these tests are checked against.
			return Forced(1, room, prefs);
		}

		static TowerRun Forced(int seed, string room, params object[] prefs)
		{
			// Preferences come as name, value pairs, such as "PlayerDifficultyTower", 0 in the
			// difficulty tests.
			TowerRun run = new TowerRun(seed, 1, prefs);
			run.CloseWelcome();
			// The room is chosen before Climb because the climb onto floor 1 is what enters it.
			run.Do("set Hero HeroScript isGodMode true", "set EventManager EventManagerScript forceAnEvent true", "set EventManager EventManagerScript forceEvent " + room);
			run.Climb();
			return run;
		}

		/// <summary>The tower's story floor, climbed to from the floor below it.</summary>
		static TowerRun Story(int tower, int floor)
		{
			TowerRun run = new TowerRun(1, tower);
			run.CloseWelcome();
			// Stage is set one below the wanted floor, so the single Climb lands on it, as the
			// assert checks.
			run.Do("set Hero HeroScript isGodMode true", "set Hero HeroScript stage " + (floor - 1));
			run.Climb();
			Assert.Equal(floor, TowerRun.Hero.stage);
			return run;
		}

		/// <summary>Pages a dialogue of that many lines and closes it.</summary>
		static string Talk(TowerRun run, int lines)
		{
			// The text is read before any paging, so it is the dialogue's first line; lines − 1
			// taps page to its last line, and the close button with a short wait ends it.
			string shown = TowerRun.Text("DM_Boxtext");
			for (int i = 1; i < lines; i++) {
				run.Do("tap DM_Box");
			}
			run.Do("tap DM_CloseDialBtn", "wait 0.05");
			return shown;
		}

		static T Get<T>(string name)
		{
			return TowerRun.Get<T>(name);
		}

		static EventManagerScript Events { get { return GlobalManagerScript.gm.eManager; } }

		static bool Gone(string name)
		{
			return GameObject.Find(name) == null;
		}

		/// <summary>The sorcerer's room after his four lines, the hood's arrival and their two lines.</summary>
		static TowerRun SorcererFight(TowerRun run)
		{
			// The waits give the sorcerer's four lines time to open, then the hood time to arrive
			// before its two lines.
			run.Do("wait 1.1");
			Assert.Equal("So, the hero finally arrives.", Talk(run, 4));
			run.Do("wait 1.6");
			Assert.Equal("Master, who do I crush?", Talk(run, 2));
			return run;
		}

		[Fact]
		public void SorcererCallsHisHoodThenLeavesWhenBeatenAndEnragesIt()
		{
			using (TowerRun run = Forced("BossSorcierEvent")) {
				// After 1.1 s the sorcerer is in and the hood is not; it comes in smoke at x 820
				// only once his talk is closed.
				run.Do("wait 1.1");
				Assert.NotNull(TowerRun.Find("Sorcier(Clone)"));
				Assert.Null(TowerRun.Find("TheHood(Clone)"));
				Assert.Equal("So, the hero finally arrives.", Talk(run, 4));
				Assert.NotNull(TowerRun.Find("EventLoc/PS_Smoke(Clone)"));
				Assert.Equal(new Vector3(820, 180, 0), TowerRun.Find("TheHood(Clone)").transform.position);
				run.Do("wait 1.6");
				Assert.Equal("Master, who do I crush?", Talk(run, 2));
				BossSorcierScript sorcier = Get<BossSorcierScript>("Sorcier(Clone)");
				EnemyScript hood = Get<EnemyScript>("TheHood(Clone)");
				Assert.False(sorcier.defenseMode);
				Assert.False(hood.defenseMode);

				// His lightning: the bolt plays when his attack lands.
				run.Until(() => sorcier.anim.AnimationName == "attaque", 20);
				// The bolt plays 0.7 s after his attack animation starts.
				run.Do("wait 0.7");
				Assert.True(TowerRun.Playing("PS_Eclair"));

				// He is tapped until his leaving speech opens; by then his life is at most 0.33 ×
				// lowLife, 0.33 × 18 = 5.94, just under 6, a tenth of his 60.
				run.Until(() => DialogueManager.dm.isDialogue, 30, "tap Sorcier(Clone)", "wait 0.7");
				Assert.True(sorcier.life <= 0.33f * sorcier.lowLife);
				Assert.Equal("Enough! I have better things to do.", Talk(run, 2));
				tk2dSpriteAnimator door = Get<tk2dSpriteAnimator>("Decors_Porte");
				Assert.True(door.playing);
				// 3.3 s later the door has played through to Porte_Close, his collider is off, his
				// skeleton's a is below 0, and the hood has turned to enrage with its sword grown
				// past 225.
				run.Do("wait 3.3");
				Assert.Equal("Porte_Close", door.clipName);
				Assert.False(sorcier.GetComponent<BoxCollider>().enabled);
				Assert.True(sorcier.anim.skeleton.a < 0);
				ParticleSystem sword = Get<ParticleSystem>("TheHood(Clone)/PE_Monster_Loc/PS_ElecSword");
				Assert.Equal("enrage", hood.anim.AnimationName);
				Assert.True(sword.startSize > 225);
				Assert.True(sorcier.isAlive);

				// 4.2 s more and he is gone, while the enraged hood settles: sword back to 225 and
				// playing, attack 3, shield damage 60, first delay 0.9 s.
				run.Do("wait 4.2");
				Assert.False(sorcier.isAlive);
				Assert.Equal(225, sword.startSize);
				Assert.True(sword.isPlaying);
				Assert.Equal(3, hood.attack);
				Assert.Equal(60, hood.attackShieldDamage);
				Assert.Equal(0.9f, hood.patterns[0].actions[0].delay, 4);

				// The hood's fall stops its sword, yet the event finishes only some time later,
				// with 30 to 40 coins and two potions.
				run.Until(() => hood.life <= 0, 30, "tap TheHood(Clone)", "wait 0.7");
				run.Do("wait 0.1");
				Assert.False(sword.isPlaying);
				Assert.False(Events.eventIsFinished);
				run.Until(() => Events.eventIsFinished, 10);
				Assert.InRange(TowerRun.Hero.Coin, 30, 40);
				Assert.Equal(2, TowerRun.Hero.Potion);
			}
		}

		[Fact]
		public void VampireSplitsIntoBatsAtEachQuarterAndReformsWithOneMore()
		{
			using (TowerRun run = Forced("BossVampireEvent")) {
				BossVampireManager manager = Get<BossVampireManager>("BossVampireManager");
				EnemyScript vampire = Get<EnemyScript>("Vampire");
				// Two taps take it from 80 down to 60, its first quarter line, where it starts to
				// guard.
				run.Do("tap Vampire", "wait 0.7", "tap Vampire", "wait 0.7");
				Assert.Equal(60, vampire.life);
				Assert.True(vampire.defenseMode);
				// The door stays shut while the boss lives.
				run.Do("tap Decors_Porte", "wait 4");
				Assert.Equal(1, TowerRun.Hero.stage);
				Assert.True(Gone("Vampire"));
				// By the end of the 4 s it has turned into a bat cloud of three bats, each at its
				// batPos place and open to hits.
				Assert.True(TowerRun.Playing("PS_Monster_Batcloud"));
				GameObject[] bats = manager.batList.Where(b => b != null).ToArray();
				Assert.Equal(3, bats.Length);
				for (int i = 0; i < 3; i++) {
					Assert.Equal(manager.batPos[i].transform.position, bats[i].transform.position);
					Assert.False(bats[i].GetComponent<EnemyScript>().defenseMode);
				}

				// One swipe downs all three: each ends at a height from 280 to 389 playing
				// death_floor, and the count is 0.
				run.Do("swipe left", "wait 2");
				foreach (GameObject bat in bats) {
					Assert.InRange(bat.transform.position.y, 280, 389);
					Assert.Equal("death_floor", bat.GetComponent<EnemyScript>().anim.AnimationName);
				}
				Assert.Equal(0, manager.batCount);
				// It re-forms as a VampireDoublure clone that keeps the 60 life it split at; the
				// bats are removed within 2 s.
				run.Until(() => manager.vampire != null && !manager.vampire.GetComponent<EnemyScript>().isDoingSomething, 3);
				EnemyScript back = Get<EnemyScript>("VampireDoublure(Clone)");
				Assert.Equal(60, back.life);
				run.Do("wait 2");
				Assert.True(bats.All(b => b == null));

				// The second split, at 40, brings four bats and the third, at 20, five; each wave
				// is swiped away and the vampire re-forms, ending at 20.
				run.Until(() => manager.batCount > 0, 20, "tap VampireDoublure(Clone)", "wait 0.5");
				Assert.Equal(40, back.life);
				Assert.Equal(4, manager.batCount);
				run.Do("wait 2.5");
				run.Until(() => manager.batCount == 0, 20, "swipe left", "wait 1");
				run.Until(() => manager.vampire != null && !manager.vampire.GetComponent<EnemyScript>().isDoingSomething, 10);
				run.Until(() => manager.batCount > 0, 20, "tap VampireDoublure(Clone)", "wait 0.5");
				Assert.Equal(5, manager.batCount);
				run.Do("wait 2.5");
				run.Until(() => manager.batCount == 0, 20, "swipe left", "wait 1");
				run.Until(() => manager.vampire != null && !manager.vampire.GetComponent<EnemyScript>().isDoingSomething, 10);
				Assert.Equal(20, manager.vampire.GetComponent<EnemyScript>().life);

				// Under 20 the taps kill it: after_death plays, a four-line speech follows, and
				// the event ends 3.6 s after the talk with the clone removed.
				run.Until(() => DialogueManager.dm.isDialogue, 20, "tap VampireDoublure(Clone)", "wait 0.7");
				Assert.Equal("after_death", manager.vampire.GetComponent<EnemyScript>().anim.AnimationName);
				Assert.Equal("Impossible... my endless night...", Talk(run, 4));
				Assert.False(Events.eventIsFinished);
				run.Do("wait 3.6");
				Assert.True(Gone("VampireDoublure(Clone)"));
				Assert.True(Events.eventIsFinished);
				Assert.InRange(TowerRun.Hero.Coin, 30, 40);
				Assert.Equal(2, TowerRun.Hero.Potion);
			}
		}

		[Fact]
		public void VampireHitPastTwoQuartersAtOnceSplitsOnceThenAgainOnceReformed()
		{
			using (TowerRun run = Forced("BossVampireEvent")) {
				BossVampireManager manager = Get<BossVampireManager>("BossVampireManager");
				// 80 down to 35 at one hit: past both 60 and 40.
				run.Do("set Hero HeroScript Attack 45", "tap Vampire");
				// 35 is under both lines, yet one split with three bats follows, and the line at
				// 40 brings four bats only after it re-forms.
				run.Until(() => manager.batCount > 0, 5);
				Assert.Equal(3, manager.batCount);
				run.Do("wait 2.5");
				run.Until(() => manager.batCount == 0, 20, "swipe left", "wait 1");
				run.Until(() => manager.batCount > 0, 10);
				Assert.Equal(4, manager.batCount);
			}
		}

		[Fact]
		public void ReformingVampireKeepsItsLifeAndHurtsNoOne()
		{
			// Very easy halves the vampire's life once, not again when it re-forms.
			using (TowerRun run = Forced("BossVampireEvent", "PlayerDifficultyTower", 0)) {
				BossVampireManager manager = Get<BossVampireManager>("BossVampireManager");
				run.Do("set Hero HeroScript isGodMode false");
				// Very easy starts it at 40, so its quarter line is 30; taps stop as soon as the
				// split begins.
				run.Until(() => manager.batCount > 0, 10, "tap Vampire", "wait 0.7");
				run.Do("wait 2.5");
				run.Until(() => manager.batCount == 0, 20, "swipe left", "wait 1");
				// The hero's life is read once the bats are down and compared 1.5 s after the
				// vampire is back, so the re-forming hurts no one.
				float life = TowerRun.Hero.Life;
				run.Until(() => manager.vampire != null, 5);
				run.Do("wait 1.5");
				Assert.Equal(life, TowerRun.Hero.Life);
				// Back at 30, the life it split at, not halved again to 15.
				Assert.Equal(30, manager.vampire.GetComponent<EnemyScript>().life);
			}
		}

		[Fact]
		public void KingSkeletonSummonsTwoRisingMinionsThatDieWithHim()
		{
			using (TowerRun run = Forced("BossKingSkeletonEvent")) {
				BossKingSkeleton king = Get<BossKingSkeleton>("KingSkeleton");
				EnemyScript body = king.GetComponent<EnemyScript>();
				// The cooldown is 12.5 at the default difficulty; the very hard test brings it to
				// 0.
				Assert.Equal(12.5f, king.CD);
				// The first summon plays the Invocation sound and its boom; its mark no longer
				// plays.
				run.Until(() => TowerRun.Find("SkeletonArmy_0") != null, 10);
				Assert.Contains("audio: Play Invocation", run.S.Output);
				Assert.False(TowerRun.Playing("PS_InvokeMark_0"));
				Assert.True(TowerRun.Playing("PS_InvokeBoom_0"));
				GameObject first = TowerRun.Find("SkeletonArmy_0");
				Assert.Equal(new Vector3(780, 180, 0), first.transform.position);
				// Minions pay nothing (every maxValue 0) and rise from the ground: scale y reaches
				// 2 within a second.
				Assert.All(first.GetComponent<EnemyScript>().rewards, r => Assert.Equal(0, r.maxValue));
				run.Do("wait 1");
				Assert.True(first.transform.localScale.y >= 2);

				run.Until(() => TowerRun.Find("SkeletonArmy_1") != null, 20);
				Assert.Equal(new Vector3(610, 180, 0), TowerRun.Find("SkeletonArmy_1").transform.position);
				// The king and his two minions make three enemies.
				Assert.Equal(3, CombatManager.cm.howManyEnemies);

				run.Until(() => body.life <= 0, 40, "tap KingSkeleton", "wait 0.7");
				run.Do("wait 0.1");
				// A tenth of a second after the king falls, his first minion has life 0, and both
				// minions are removed 1.5 s after the reward.
				Assert.Equal(0, first.GetComponent<EnemyScript>().life);
				run.Until(() => Events.eventIsFinished, 10);
				Assert.InRange(TowerRun.Hero.Coin, 30, 40);
				run.Do("wait 1.5");
				Assert.True(Gone("SkeletonArmy_0") && Gone("SkeletonArmy_1"));
			}
		}

		[Fact]
		public void RedSlimeShrinksAtEachQuarterAndPaysOnlyOnceItsSlimesAreGone()
		{
			using (TowerRun run = Forced("BossSlimeRedEvent")) {
				BossSlimeRedScript slime = Get<BossSlimeRedScript>("Boss_SlimeRed");
				EnemyScript body = slime.GetComponent<EnemyScript>();
				float[] sizes = { 2, 1.5f, 1 };
				for (int i = 0; i < 3; i++) {
					// Each pass taps down to the next line, 60, 40 then 20, where the slime
					// guards, then shrinks to 2, 1.5 and 1 and sets a 20-life slime at Addloc[i],
					// 50 lower on z.
					run.Until(() => body.life <= 60 - 20 * i, 20, "tap Boss_SlimeRed", "wait 0.7");
					Assert.Equal(60 - 20 * i, body.life);
					Assert.True(body.defenseMode);
					run.Until(() => slime.slimeNb == i + 1, 2);
					Assert.Equal(sizes[i], slime.transform.localScale.x);
					Assert.False(body.defenseMode);
					run.Do("wait 0.3");
					// The newest small slime is taken as the last object tagged Enemy.
					EnemyScript small = GameObject.FindGameObjectsWithTag("Enemy").Last().GetComponent<EnemyScript>();
					Assert.Equal(20, small.life);
					Assert.Equal(slime.Addloc[i].transform.position + new Vector3(0, 0, -50), small.transform.position);
				}
				// Down with its three small slimes about: no reward yet.
				run.Until(() => body.life <= 0, 20, "tap Boss_SlimeRed", "wait 0.7");
				run.Do("wait 2");
				Assert.Equal(0, TowerRun.Hero.Coin);
				Assert.False(Events.eventIsFinished);
				// Two swipes down all three at once.
				run.Do("swipe left", "wait 1", "swipe left", "wait 1");
				// The three swiped slimes are still counted, the count then drains to 0, and the
				// reward follows about 2 s later.
				Assert.Equal(3, slime.slimeNb);
				run.Until(() => slime.slimeNb == 0, 5);
				run.Do("wait 2.1");
				Assert.InRange(TowerRun.Hero.Coin, 30, 40);
				Assert.True(Events.eventIsFinished);
			}
		}

		[Fact]
		public void DragonTalksFightsDiesSavesTheKillToTheSlotAndShowsVictory()
		{
			// With seed 1 the dragon both bites and breathes fire before it falls.
			using (Session s = new Session("MainMenu", 1)) {
				PlayerPrefs.SetInt("TutoDone", 1);
				PlayerPrefs.SetInt("PlayerUnlockedLevel", 9);
				s.Do("wait 3", "tap Button_StartGrimWar", "wait 0.1", "tap Piece9", "tap Bouton_Start", "wait 1.2");
				s.Do("wait 1", "tap DM_Box", "tap DM_Box", "tap DM_Box", "tap DM_CloseDialBtn");
				// The story: floor 26, the top of tower9, holds the final room.
				s.Do("set Hero HeroScript isGodMode true", "set Hero HeroScript stage 25", "tap Decors_Porte", "wait 3");
				BossDragonScript dragon = GameObject.Find("SceneFinaleEvent/Dragon").GetComponent<BossDragonScript>();
				// The hero stands at x 250 while the dragon's apparition plays.
				Assert.Equal(new Vector3(250, 180, 0), HeroScript.script.transform.position);
				Assert.Equal("apparition", dragon.anim.AnimationName);

				Assert.Equal("You again! You were lucky last time.", DialogueManager.dm.conversations[0]);
				Assert.Equal("Sorcier", GameObject.Find("DM_PP").GetComponent<tk2dSprite>().CurrentSprite.name);
				s.Do("tap DM_Box", "tap DM_Box", "tap DM_CloseDialBtn", "wait 1");
				// During its first talk the dragon takes no taps; 1.1 s later it is in
				// idle_combat, takes taps and speaks its second line while busy.
				Assert.False(dragon.GetComponent<BoxCollider>().enabled);
				s.Do("wait 1.1");
				Assert.Equal("idle_combat", dragon.anim.AnimationName);
				Assert.True(dragon.GetComponent<BoxCollider>().enabled);
				Assert.Equal("Who dares to wake me?", DialogueManager.dm.conversations[0]);
				Assert.True(dragon.isDoingSomething);
				s.Do("tap DM_Box", "tap DM_CloseDialBtn", "wait 0.1");
				Assert.True(GameObject.Find("Fumee/PS_Fumee").GetComponent<ParticleSystem>().isPlaying);

				bool fire = false, bite = false;
				// At most 200 taps 0.3 s apart; fire and bite are noted whenever seen, as each
				// shows only while under way.
				for (int i = 0; i < 200 && dragon.life > 0; i++) {
					s.Do("tap Dragon", "wait 0.3");
					fire |= GameObject.Find("Flammes/PS_Flammes").GetComponent<ParticleSystem>().isPlaying;
					bite |= dragon.anim.AnimationName == "attaque";
				}
				Assert.True(fire && bite);
				Assert.Contains("audio: AudioSource Play Dragon", s.Output);
				s.Do("wait 0.1");
				Assert.Equal("Argh... No one has ever beaten me...", DialogueManager.dm.conversations[0]);
				Assert.False(GameObject.Find("Flammes/PS_Flammes").GetComponent<ParticleSystem>().isPlaying);
				s.Do("tap DM_Box", "tap DM_CloseDialBtn", "wait 0.1");
				Assert.Equal("death", dragon.anim.AnimationName);
				// The kill is in the save file at once, before the victory pop-up, which opens 5.9
				// s later with the coin count shown as its gold value.
				string file = System.IO.Path.Combine(s.Data, "playerInfo8.dat");
				Assert.Contains("<kills>1</kills>", System.IO.File.ReadAllText(file));
				Assert.False(GlobalManagerScript.gm.victoryPopUp.activeSelf);

				s.Do("wait 5.9");
				Assert.InRange(HeroScript.script.Coin, 80, 100);
				Assert.True(GlobalManagerScript.gm.victoryPopUp.activeSelf);
				Assert.Equal(HeroScript.script.Coin.ToString(), GameObject.Find("VictoryPopUp/Gold/Value").GetComponent<tk2dTextMesh>().text);
				Assert.Contains("social: ReportProgress ACHIEVEMENT_ID_LEVEL_9 100", s.Output);
			}
		}

		[Fact]
		public void DragonRollsNoPatternBeforeItsTalk()
		{
			// With seed 2 a roll before the talk would be a bite, its shield damage left at 30.
			using (TowerRun run = Forced(2, "SceneFinaleEvent")) {
				Assert.Equal(0, Get<BossDragonScript>("Dragon").attackShieldDamage);
			}
		}

		[Fact]
		public void PerfectBlockOnTheDragonsBiteEndsItsShieldDamageAndGivesBackItsSmoke()
		{
			using (TowerRun run = Forced("SceneFinaleEvent")) {
				BossDragonScript dragon = Get<BossDragonScript>("Dragon");
				run.Do("wait 1");
				Talk(run, 3);
				run.Do("wait 2");
				Talk(run, 2);
				run.Until(() => dragon.anim.AnimationName == "attaque", 30);
				// The bite lands 0.7 s in: raised 0.1 s before, the shield is perfect.
				run.Do("wait 0.6", "fingerdown Hero", "wait 0.2");
				Assert.True(dragon.isStunned);
				Assert.Equal(0, dragon.attackShieldDamage);
				Assert.True(TowerRun.Playing("Fumee/PS_Fumee"));
			}
		}

		[Fact]
		public void ABombSparesTheHeroOnHisLastHeart()
		{
			using (TowerRun run = Forced("BombEvent")) {
				// Life 1 with god mode off: when the bomb event ends, the hero is alive with that
				// heart intact.
				run.Do("set Hero HeroScript isGodMode false", "set Hero HeroScript Life 1");
				run.Until(() => Events.eventIsFinished, 30);
				Assert.True(TowerRun.Hero.isAlive);
				Assert.Equal(1, TowerRun.Hero.Life);
			}
		}

		[Fact]
		public void MiniBossFloorEndsOnlyWhenBothAreDown()
		{
			using (TowerRun run = Forced("MiniBossEvent")) {
				EnemyScript first = Get<EnemyScript>("MiniBoss1"), second = Get<EnemyScript>("MiniBoss2");
				// Fighting together, both attack half as slowly again.
				Assert.Equal(3, first.patterns[0].actions[0].delay, 4);
				run.Until(() => !first.isAlive, 20, "tap MiniBoss1", "wait 0.7");
				run.Do("wait 0.5");
				Assert.False(Events.eventIsFinished);
				// With its partner down, the second's delay is back to 2, which × 1.5 gives the 3
				// above.
				Assert.Equal(2, second.patterns[0].actions[0].delay, 4);
				run.Until(() => !second.isAlive, 20, "tap MiniBoss2", "wait 0.7");
				run.Do("wait 0.1");
				Assert.True(Events.eventIsFinished);
				Assert.InRange(TowerRun.Hero.Coin, 20, 30);
			}
		}

		[Fact]
		public void RandomBossRoomPicksABossNotMetYetAndRecordsIt()
		{
			using (TowerRun run = Forced("RandomBossEvent")) {
				// The bosses list on the room's prefab is the set the room draws from.
				RandomEventScript random = Host.Build.Prefabs["RandomBossEvent"].GetComponent<RandomEventScript>();
				run.Do("set Hero HeroScript Attack 1000");
				// Four rooms meet the four bosses, each once, whatever the rolls; a fifth meets one again.
				for (int i = 1; i <= 5; i++) {
					Assert.NotNull(TowerRun.Find("EventLoc/RandomBossEvent(Clone)"));
					// enemyKnown grows by one each room, the fifth included, so it keeps repeats.
					Assert.Equal(i, CombatManager.cm.enemyKnown.Count);
					if (i == 4) {
						foreach (GameObject boss in random.bosses) {
							// Assert.Single with a value checks that this boss is in the list
							// exactly once.
							Assert.Single(CombatManager.cm.enemyKnown, boss);
						}
					}
					if (i < 5) {
						// Attack 1000 keeps each fight short; swipes and the closing talk are
						// repeated until the event ends, then the hero climbs.
						run.Until(() => Events.eventIsFinished, 120, "swipe left", "wait 1", "tap DM_Box", "tap DM_CloseDialBtn");
						run.Climb();
					}
				}
			}
		}

		[Fact]
		public void LastChestOfTowerOneShowsTheVictory()
		{
			using (TowerRun run = Story(1, 10)) {
				Assert.NotNull(TowerRun.Find("CoffreFinEvent(Clone)"));
				// Floor 10 of tower1 holds the end chest, with the hero waiting at x 450.
				Assert.Equal(new Vector3(450, 180, 0), TowerRun.Hero.transform.position);
				Assert.False(GlobalManagerScript.gm.victoryPopUp.activeSelf);
				// Opening it plays the treasure sound and the chest's animator and opens the
				// pop-up at once, unlike the dragon's, which waits.
				Assert.Contains("audio: Play OpenTreasure", run.Do("tap Coffre Fin", "wait 0.1"));
				Assert.True(Get<tk2dSpriteAnimator>("Coffre Fin").playing);
				Assert.True(GlobalManagerScript.gm.victoryPopUp.activeSelf);
				Assert.Equal("Victory!", TowerRun.Text("VictoryPopUp/Title"));
				Assert.Contains("social: ReportProgress ACHIEVEMENT_ID_LEVEL_1 100", run.S.Output);
				Assert.Equal(1, PlayerPrefs.GetInt("PlayerUnlockedLevel"));
			}
		}

		// ---- the rules the bosses rest on ----

		[Fact]
		public void GuardedSorcererElectrocutesTheShieldAndTheHoodsFallTurnsHimToMagic()
		{
			// Floor 25 of tower9, the floor below the dragon.
			using (TowerRun run = SorcererFight(Story(9, 25))) {
				BossSorcierScript sorcier = Get<BossSorcierScript>("Sorcier(Clone)");
				tk2dSprite bar = Get<tk2dSprite>("ShieldBar");
				// Once he guards, one tap hits the shield: the bar drops from 1 to about 0.8, his
				// life stays 60 and HitBlock sounds.
				run.Until(() => sorcier.defenseMode, 20);
				Assert.Equal(1, bar.scale.x);
				run.Do("tap Sorcier(Clone)");
				run.Until(() => bar.scale.x < 1, 1);
				Assert.InRange(bar.scale.x, 0.8f, 0.81f);
				Assert.Equal(60, sorcier.life);
				Assert.Contains("audio: Play HitBlock", run.S.Output);

				EnemyScript hood = Get<EnemyScript>("TheHood(Clone)");
				run.Until(() => DialogueManager.dm.isDialogue, 30, "tap TheHood(Clone)", "wait 0.7");
				// The hood's fall leaves no bombs under TrashBomb; after his two lines no pattern
				// holds Attaque and the first starts with Magie after 3 s.
				Assert.Equal(0, GameObject.Find("TrashBomb").transform.childCount);
				Assert.Equal("My Hood! You will pay for that!", Talk(run, 2));
				foreach (SequenceBoss pattern in sorcier.patterns) {
					Assert.DoesNotContain(pattern.bossActions, a => a.name == BossAction.Attaque);
				}
				Assert.Equal(3, sorcier.patterns[0].bossActions[0].delay);
				Assert.Equal(BossAction.Magie, sorcier.patterns[0].bossActions[0].name);

				run.Until(() => DialogueManager.dm.isDialogue, 30, "tap Sorcier(Clone)", "wait 0.7");
				// The story holds the dragon: he names it as he goes.
				Assert.Equal("Beaten by a mere hero? Impossible!", Talk(run, 2));
				// conversations[1] is the speech's second line.
				Assert.Equal("The dragon waits above. You will never pass!", DialogueManager.dm.conversations[1]);
				run.Until(() => Events.eventIsFinished, 10);
				Assert.False(sorcier.isAlive);
				Assert.InRange(TowerRun.Hero.Coin, 30, 40);
			}
		}

		[Fact]
		public void SorcerersMagicBringsGrowingWavesOfBombsToTapAway()
		{
			using (TowerRun run = SorcererFight(Forced("BossSorcierEvent"))) {
				BossSorcierBomb bombs = Get<BossSorcierBomb>("BombEvent");
				Transform trash = GameObject.Find("TrashBomb").transform;
				// Tapped away as they come, one by one.
				run.Until(() => bombs.howmanybombs > 0, 30);
				int first = bombs.howmanybombs;
				// Tapping each BossBomb 0.1 s apart clears the wave with nothing moved under
				// TrashBomb and no explosion.
				run.Until(() => bombs.howmanybombs == 0, 8, "tap BossBomb", "wait 0.1");
				Assert.Equal(0, trash.childCount);
				Assert.Null(TowerRun.Find("PS_BombExplosion(Clone)"));
				// Left alone, the next wave's bombs blow up at the hero.
				run.Until(() => bombs.howmanybombs > 0, 30);
				int second = bombs.howmanybombs;
				// Untouched bombs are moved under TrashBomb, each named BossBomb, and an explosion
				// comes once the count is back to 0.
				run.Until(() => trash.childCount > 0, 3);
				Assert.All(trash.Cast<Transform>(), b => Assert.Equal("BossBomb", b.name));
				run.Until(() => bombs.howmanybombs == 0, 15);
				Assert.NotNull(TowerRun.Find("PS_BombExplosion(Clone)"));
				// Each wave ends one up: the first is 2 to 3 bombs, the second 3 to 4.
				Assert.InRange(first, 2, 3);
				Assert.InRange(second, 3, 4);
			}
		}

		[Fact]
		public void BossesTurnLowUnderThirtyPercentAndTheSorcererFallsUnderATenth()
		{
			using (TowerRun run = SorcererFight(Forced("BossSorcierEvent"))) {
				BossSorcierScript sorcier = Get<BossSorcierScript>("Sorcier(Clone)");
				// 18 is 30% of his 60, and at exactly 18 he is not yet low.
				Assert.Equal(18, sorcier.lowLife, 4);
				run.Do("set Sorcier(Clone) BossSorcierScript life 18", "wait 0.1");
				Assert.Equal("idle_combat", sorcier.hpStateAnimation);
				// 6 is low but not under a tenth; 5.9 is, and the leaving speech shows within 0.8
				// s.
				run.Do("set Sorcier(Clone) BossSorcierScript life 6", "wait 0.1");
				Assert.Equal("idle_combat_lowhp", sorcier.hpStateAnimation);
				Assert.False(DialogueManager.dm.isDialogue);
				run.Do("set Sorcier(Clone) BossSorcierScript life 5.9", "wait 0.8");
				Assert.Equal("Enough! I have better things to do.", TowerRun.Text("DM_Boxtext"));
			}
			using (TowerRun run = Forced("BossKingSkeletonEvent")) {
				EnemyScript king = Get<EnemyScript>("KingSkeleton");
				// 21 stays normal and 20 turns low, so the king's line lies between them; his
				// animation follows.
				run.Do("set KingSkeleton EnemyScript life 21", "wait 0.1");
				Assert.Equal("idle_combat", king.hpStateAnimation);
				run.Do("set KingSkeleton EnemyScript life 20", "wait 0.1");
				Assert.Equal("idle_combat_lowhp", king.hpStateAnimation);
				run.Until(() => king.anim.AnimationName == "idle_combat_lowhp", 10);
			}
		}

		[Fact]
		public void KingsSummonCooldownShortensWithAttackAndDifficulty()
		{
			// Very hard: attack (2.5 + 1) × 2 = 7, times 4, is more than the clock: no wait at all, and
			// never more than the two places hold.
			using (TowerRun run = Forced("BossKingSkeletonEvent", "PlayerDifficultyTower", 4)) {
				BossKingSkeleton king = Get<BossKingSkeleton>("KingSkeleton");
				Assert.Equal(0, king.CD);
				// With no wait both places fill quickly; 3 s later he is ready again yet stays at
				// two minions, three enemies in all.
				run.Until(() => king.armyCount == 2, 5);
				run.Do("wait 3");
				Assert.True(king.isReadyToInvoke);
				Assert.Equal(2, king.armyCount);
				Assert.Equal(3, GameObject.FindGameObjectsWithTag("Enemy").Length);
				// A fallen minion frees its place once, and the next summon fills it under its name.
				run.Do("set SkeletonArmy_0 EnemyScript life 0");
				run.Until(() => GameObject.Find("SkeletonArmy_0") == null, 5);
				Assert.Equal(1, king.armyCount);
				run.Until(() => king.armyCount == 2, 5);
				Assert.Equal(3, GameObject.FindGameObjectsWithTag("Enemy").Length);
				Assert.NotNull(GameObject.Find("SkeletonArmy_0"));
			}
		}

		[Fact]
		public void BossesGrowWithDifficulty()
		{
			// Very easy: life -50%, attack -1.5 then doubled, pattern delays 40% longer.
			using (TowerRun run = SorcererFight(Forced("BossSorcierEvent", "PlayerDifficultyTower", 0))) {
				BossSorcierScript s = Get<BossSorcierScript>("Sorcier(Clone)");
				// 30 is 60 halved, 1 is (2 − 1.5) × 2, and 2.8 is 2 × 1.4.
				Assert.Equal(new[] { 30f, 1, 2.8f }, new[] { s.life, s.attack, s.patterns[0].bossActions[0].delay });
			}
			using (TowerRun run = Forced("SceneFinaleEvent", "PlayerDifficultyTower", 0)) {
				BossDragonScript d = Get<BossDragonScript>("Dragon");
				// The dragon's 75 is its 150 halved, with the same attack and delay as the
				// sorcerer.
				Assert.Equal(new[] { 75f, 1, 2.8f }, new[] { d.life, d.attack, d.patterns[0].bossActions[0].delay });
			}
		}
	}
}
