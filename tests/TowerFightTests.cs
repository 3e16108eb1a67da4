using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The tower's fights: attacks, blocks, the shield bar, enemies by difficulty and in groups.</summary>
	public class TowerFightTests
	{
		/// <summary>Floor 1 of tower1 on a first run: with seed 1 its fight is one slime.</summary>
		static TowerRun FirstFight(int seed = 1, params object[] prefs)
		{
			TowerRun run = new TowerRun(seed, 1, prefs);
			run.CloseWelcome();
			run.OnlyFights();
			run.Climb();
			return run;
		}

		static EnemyScript Slime { get { return TowerRun.Get<EnemyScript>("Monster_Slime(Clone)"); } }

		[Fact]
		public void TapChargeAndSwipeHitTheEnemyWhoseDeathPaysCountsAndOpensTheDoor()
		{
			using (TowerRun run = FirstFight()) {
				EnemyScript slime = Slime;
				Assert.Equal(30, slime.life);
				Assert.Equal(1, GlobalManagerScript.gm.eManager.howmanyenemies);
				// Touches on empty space select nothing and do nothing.
				run.Do("fingerdown Nothing", "longpress Nothing", "fingerup Nothing");

				Assert.Contains("audio: Play HitMonster", run.Do("tap Monster_Slime(Clone)", "wait 0.8"));
				Assert.Equal(20, slime.life);
				run.Do("swipe left", "wait 1");
				Assert.Equal(10, slime.life);

				// Held for two boosts: 10 + 12.5 on top of the attack, 33 rounded up: a critical hit.
				run.Do("longpress Monster_Slime(Clone)", "wait 1.2");
				Assert.Equal(22.5f, TowerRun.Hero.chargedBoostDMG);
				string charged = run.Do("fingerup Monster_Slime(Clone)", "wait 0.5");
				Assert.Contains("audio: Play HitCritMonster", charged);
				Assert.Equal(-23, slime.life);
				// The slime's one attack landed meanwhile: two hits of half a heart.
				Assert.Equal(2, TowerRun.Hero.Life);
				Assert.Equal(Vector3.zero, TowerRun.Find("heart3").transform.localScale);

				Assert.Contains("audio: Play EnemyDie", run.S.Output);
				run.Until(() => GlobalManagerScript.gm.eManager.eventIsFinished);
				Assert.Equal("eye_green", TowerRun.Sprite("Door_Eye"));
				// The fallen slime still counts as a foe until it has paid: a swipe, then the door.
				run.Do("swipe left");
				Assert.True(TowerRun.Hero.isAttacking);
				run.Do("tap Decors_Porte", "wait 1.1");
				int gold = TowerRun.Hero.Coin;
				Assert.InRange(gold, 1, 3);
				Assert.Equal(gold.ToString(), TowerRun.Text("Feedback_Gold(Clone)/Value"));
				Assert.Equal(1, PlayerPrefs.GetInt("MobKilled"));
				run.Do("wait 1.4");
				Assert.Equal(2, TowerRun.Hero.stage);
				// The swing ended on the way up: the hero blocks again.
				Assert.False(TowerRun.Hero.isAttacking);
				run.Do("key space down", "wait 0.1");
				Assert.True(TowerRun.Hero.bouclierOn);
			}
		}

		/// <summary>
		/// The enemy's blow lands 0.6 s into its attack. Raised that long before, the shield is
		/// perfect (0.15 s: the enemy is stunned), great (0.2 s more) or good (0.3 s more); a block
		/// that is not perfect wears the bar by the enemy's shield damage, 10% for the slime.
		/// </summary>
		[Theory]
		[InlineData(0.5f, "PerfectText")]
		[InlineData(0.4f, "GreatText")]
		[InlineData(0.1f, "GoodText")]
		[InlineData(-1f, null)]
		public void ShieldRaisedJustBeforeTheBlowBlocksPerfectGreatOrGood(float after, string text)
		{
			using (TowerRun run = FirstFight()) {
				EnemyScript slime = Slime;
				run.Until(() => slime.anim.AnimationName == "attaque");
				Assert.True(slime.PS_Alert.isPlaying);
				if (after >= 0) {
					run.Do("wait " + after, "fingerdown Hero", "wait " + (0.8f - after));
				} else {
					run.Do("wait 0.8");
				}
				float bar = TowerRun.Get<tk2dSprite>("ShieldBar").scale.x;
				foreach (string shown in new[] { "PerfectText", "GreatText", "GoodText" }) {
					Assert.Equal(shown == text, TowerRun.Playing(shown));
				}
				Assert.Equal(after >= 0 ? 3 : 2, TowerRun.Hero.Life);
				Assert.Equal(text == "PerfectText", slime.isStunned);
				if (text == "PerfectText") {
					Assert.True(TowerRun.Hero.PS_PerfectBlock.isPlaying);
					Assert.Equal("stun", slime.anim.AnimationName);
					Assert.InRange(bar, 0.9f, 1);
				} else if (text != null) {
					// Drained 0.2 a second while held, and a tenth off at the blow, 0.2 s ago.
					float worn = (1 - 0.2f * (0.6f - after)) * 0.9f - 0.2f * 0.2f;
					Assert.InRange(bar, worn - 0.03f, worn + 0.03f);
				}
			}
		}

		[Fact]
		public void ShieldBarTurnsFromBlueToRedWhileHeldThenBreaksAndRefills()
		{
			using (TowerRun run = new TowerRun()) {
				run.CloseWelcome();
				tk2dSprite bar = TowerRun.Get<tk2dSprite>("ShieldBar");
				run.Do("fingerdown Hero", "wait 1");
				Assert.Equal("defense", TowerRun.Hero.anim.AnimationName);
				Assert.Equal((Color)new Color32(0, 138, 255, 255), bar.color);
				run.Do("wait 1.2");
				Assert.Equal((Color)new Color32(0, 200, 50, 255), bar.color);
				run.Do("wait 1");
				Assert.Equal((Color)new Color32(255, 138, 0, 255), bar.color);
				run.Do("wait 0.6");
				Assert.Equal((Color)new Color32(255, 100, 100, 255), bar.color);
				run.Do("wait 1.3");
				Assert.Equal(0, bar.scale.x);
				Assert.True(TowerRun.Hero.shieldBroken);
				Assert.False(TowerRun.Hero.bouclierOn);
				Assert.Equal(Color.red, TowerRun.Get<tk2dSprite>("Player_Shield").color);
				run.Do("fingerup Hero", "fingerdown Hero");
				Assert.False(TowerRun.Hero.bouclierOn);

				run.Do("fingerup Hero", "wait 3");
				Assert.False(TowerRun.Hero.shieldBroken);
				Assert.Equal(Color.white, TowerRun.Get<tk2dSprite>("Player_Shield").color);
				run.Do("wait 4");
				Assert.Equal(1, bar.scale.x);
				Assert.Equal((Color)new Color32(0, 138, 255, 255), bar.color);
			}
		}

		/// <summary>
		/// The difficulty's rank tables: life +-%, attack +- (at least 0.5, then doubled), pattern
		/// delays -%; the attack warning only up to Normal.
		/// </summary>
		[Theory]
		[InlineData(0, 15f, 1f, 2.8f, true)]
		[InlineData(2, 30f, 2f, 2f, true)]
		[InlineData(3, 36f, 3f, 2f, false)]
		public void EnemiesGrowWithTheDifficulty(int difficulty, float life, float attack, float delay, bool warned)
		{
			using (TowerRun run = FirstFight(1, "PlayerDifficultyTower", difficulty)) {
				run.Do("wait 0.1");
				EnemyScript slime = Slime;
				Assert.Equal(life, slime.life, 3);
				Assert.Equal(attack, slime.attack, 3);
				Assert.Equal(delay, slime.patterns[0].actions[0].delay, 3);
				run.Until(() => slime.anim.AnimationName == "attaque");
				Assert.Equal(warned, slime.PS_Alert.isPlaying);
			}
		}

		/// <summary>The easy ranks pay more: a roll of 4 gold pays 7 at very easy (x 1.75).</summary>
		[Fact]
		public void RewardsGrowOnTheEasyDifficulties()
		{
			using (TowerRun run = FirstFight(2, "PlayerDifficultyTower", 0)) {
				Reward gold = TowerRun.Get<HideCoinScript>("HideCoin").rewards[0];
				gold.minValue = 4;
				gold.maxValue = 4;
				run.Do("tap HideCoin", "wait 0.1");
				Assert.Equal(7, TowerRun.Hero.Coin);
			}
		}

		/// <summary>The slime on floors 1 to 7, the skeleton on every floor below the top, the orc from floor 5.</summary>
		[Fact]
		public void EachFloorDrawsFromTheBestiaryOfItsStage()
		{
			using (TowerRun run = FirstFight()) {
				run.Do("set Hero HeroScript Attack 1000", "set Hero HeroScript isGodMode true");
				Assert.Equal(new[] { "Monster_Slime", "Monster_Skeleton" }, Names(CombatManager.cm.enemies));
				run.WinFight();
				run.Do("wait 3", "set Hero HeroScript stage 5");
				run.Climb();
				Assert.Equal(new[] { "Monster_Slime", "Monster_Skeleton", "Monster_Orc" }, Names(CombatManager.cm.enemies));
				run.WinFight();
				run.Do("wait 3", "set Hero HeroScript stage 7");
				run.Climb();
				Assert.Equal(new[] { "Monster_Skeleton", "Monster_Orc" }, Names(CombatManager.cm.enemies));
			}
		}

		static string[] Names(List<GameObject> enemies)
		{
			return enemies.ConvertAll(e => e.name).ToArray();
		}

		/// <summary>
		/// At Very hard an enemy met once may come in twos, met twice in threes: one to three are
		/// rolled (up to 30, 70, above, of 100) and stand at the room's enemy places.
		/// </summary>
		[Fact]
		public void EnemiesMetOftenEnoughComeInTwosAndThrees()
		{
			using (TowerRun run = FirstFight(2, "PlayerDifficultyTower", 4)) {
				run.Do("set Hero HeroScript Attack 1000", "set Hero HeroScript isGodMode true");
				List<int> fights = new List<int>();
				for (int floor = 1; floor <= 3; floor++) {
					run.Do("wait 0.1");
					GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
					fights.Add(enemies.Length);
					Assert.Equal(CombatManager.cm.howManyEnemies, enemies.Length);
					for (int i = 0; i < enemies.Length; i++) {
						Assert.Equal(TowerRun.Find("CombatEvent(Clone)/EnemyLoc" + (enemies.Length == 1 ? 1 : i)).transform.position, enemies[i].transform.position);
					}
					if (floor == 1) {
						Assert.Equal(2, CombatManager.cm.maxEnemies);
						Assert.Single(CombatManager.cm.enemyMultibattleListx2);
					}
					run.WinFight();
					run.Do("wait 3");
					run.Climb();
				}
				Assert.Equal(new[] { 1, 2, 3 }, fights);
				// A lone skeleton, met for the first time on floor 3, joins the twos and leaves the threes open.
				run.WinFight();
				run.Do("wait 3", "set CombatManager CombatManager rdmPalier3a 100", "set Hero HeroScript stage 2");
				run.Climb();
				Assert.Equal(2, CombatManager.cm.enemyMultibattleListx2.Count);
				Assert.Equal(3, CombatManager.cm.maxEnemies);
			}
		}

		/// <summary>A boss met in the random boss room, fighting alone, never joins the groups.</summary>
		[Fact]
		public void BossesOfTheRandomBossRoomNeverComeInGroups()
		{
			using (TowerRun run = FirstFight(2, "PlayerDifficultyTower", 4)) {
				run.Do("set Hero HeroScript Attack 1000", "set Hero HeroScript isGodMode true");
				run.WinFight();
				run.Do("wait 3", "set EventManager EventManagerScript forceAnEvent true", "set EventManager EventManagerScript forceEvent RandomBossEvent");
				run.Climb();
				Assert.Equal(2, CombatManager.cm.enemyKnown.Count);
				Assert.Single(CombatManager.cm.enemyMultibattleListx2);
			}
		}
	}
}
