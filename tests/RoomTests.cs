using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The event rooms, each played on floor 1 of tower1 after the merchant's welcome, forced with
	/// the inspector as the issue plays them (the nothing room comes at random), then the rules the
	/// rooms rest on: chest rarity, riddle order, theft amount, bomb count, the assassin's strike.
	/// </summary>
	public class RoomTests
	{
		/// <summary>Floor 1 of tower1 on a first run, half a second after the room came.</summary>
		static TowerRun Room(string prefab, int seed = 1, params object[] prefs)
		{
			TowerRun run = new TowerRun(seed, 1, prefs);
			// Forcing has to be set before the climb that draws the room.
			run.Do("set EventManager EventManagerScript forceAnEvent true", "set EventManager EventManagerScript forceEvent " + prefab);
			run.CloseWelcome();
			run.Climb();
			return run;
		}

		/// <summary>
		/// Read through gm on every use, so it always follows the current run's manager.
		/// </summary>
		static EventManagerScript Events { get { return GlobalManagerScript.gm.eManager; } }

		static HeroScript Hero { get { return TowerRun.Hero; } }

		static string Line { get { return TowerRun.Text("DM_Boxtext"); } }

		static bool Tappable(string name)
		{
			return TowerRun.Get<BoxCollider>(name).enabled;
		}

		/// <summary>The coins shown match the hero's, which lie in the range.</summary>
		static void Coins(int min, int max)
		{
			// Checked against the label as well, so a reward that skips the display update fails
			// too.
			Assert.InRange(Hero.Coin, min, max);
			Assert.Equal(Hero.Coin.ToString(), TowerRun.Text("CoinNumber"));
		}

		// ---- the rooms ----

		[Fact]
		public void ChestOpensOnceAndPaysItsGoldAndPotion()
		{
			using (TowerRun run = Room("CoffreEvent")) {
				Assert.True(Events.eventIsFinished);
				string opened = run.Do("tap Coffre Petit", "wait 1");
				Assert.Contains("audio: Play OpenTreasure", opened);
				Assert.True(TowerRun.Get<tk2dSpriteAnimator>("Coffre Petit").playing);
				Coins(5, 10);
				Assert.InRange(Hero.Potion, 1, 2);
				int coins = Hero.Coin;
				// A second tap plays no sound and pays nothing.
				Assert.DoesNotContain("OpenTreasure", run.Do("tap Coffre Petit", "wait 1"));
				Assert.Equal(coins, Hero.Coin);
			}
		}

		[Fact]
		public void ForcedEventsComeOneAFloorInTheirOrder()
		{
			using (TowerRun run = new TowerRun()) {
				run.CloseWelcome();
				Events.forceMultipleEvents = true;
				// The forced list is used one entry per climb, in order. numberForceEvents matches
				// its length of 2.
				Events.forceEvents = new[] { Host.Build.Prefabs["CoffreEvent"], Host.Build.Prefabs["NothingEvent"] };
				Events.numberForceEvents = 2;
				run.Climb();
				Assert.NotNull(TowerRun.Find("EventLoc/CoffreEvent(Clone)"));
				run.Climb();
				Assert.NotNull(TowerRun.Find("EventLoc/NothingEvent(Clone)"));
			}
		}

		[Fact]
		public void SurpriseChestPaysAndRemovesTheOthersOrBringsAMonsterToFight()
		{
			// The seed decides the outcome: seed 3 pays and seed 1 brings the monster.
			using (TowerRun run = Room("CoffreChoiceEvent", 3)) {
				Assert.False(Events.eventIsFinished);
				run.Do("tap Coffre Petit Surprise", "wait 1");
				Assert.Null(TowerRun.Find("Coffre Moyen Surprise"));
				Assert.Null(TowerRun.Find("Coffre Grand Surprise"));
				Assert.NotNull(TowerRun.Find("Coffre Petit Surprise"));
				Assert.NotNull(TowerRun.Find("PS_Puff(Clone)"));
				Coins(10, 20);
				Assert.True(Events.eventIsFinished);
			}
			using (TowerRun run = Room("CoffreChoiceEvent", 1)) {
				run.Do("tap Coffre Petit Surprise", "wait 0.1");
				Assert.Null(TowerRun.Find("Coffre Petit Surprise"));
				Assert.Null(TowerRun.Find("Coffre Moyen Surprise"));
				Assert.Null(TowerRun.Find("Coffre Grand Surprise"));
				GameObject[] monsters = GameObject.FindGameObjectsWithTag("Enemy");
				Assert.Single(monsters);
				Assert.Equal(TowerRun.Find("MonstreSurpriseLoc").transform.position, monsters[0].transform.position);
				Assert.Equal(Evenements.Combat, Events.currentEvent);
				Assert.True(Events.isCombatEvent);
				Assert.Equal(0, Hero.Coin);
				// While the monster lives, climbing does not move the hero off floor 1.
				run.Climb();
				Assert.Equal(1, Hero.stage);
				run.WinFight();
				Assert.Equal(0, Events.howmanyenemies);
			}
		}

		[Fact]
		public void LockedChestStopsTimeUntilItsLineIsClosedAndTheKeyOpensIt()
		{
			using (TowerRun run = Room("FindKeyEvent")) {
				Assert.True(TowerRun.Playing("Torche8/CFXM_DoubleFlameB"));
				Assert.False(Events.eventIsFinished);
				Vector3 key = TowerRun.Find("Key").transform.localPosition;
				// The key is placed within 160 units of its parent on each axis.
				Assert.InRange(key.x, -160, 160);
				Assert.InRange(key.y, -160, 160);

				run.Do("tap Coffre Verouille", "wait 3");
				Assert.Equal("Locked! I need the key, fast.", Line);
				// Time stands still while the line is open. Torch 1 is still lit, and torch 2
				// takes over 0.7 seconds after the line is closed.
				Assert.Equal(0, Time.timeScale);
				Assert.True(TowerRun.Playing("Torche1/CFXM_DoubleFlameB"));
				run.Do("tap DM_CloseDialBtn", "wait 0.7");
				Assert.Equal(1, Time.timeScale);
				Assert.False(TowerRun.Playing("Torche1/CFXM_DoubleFlameB"));
				Assert.True(TowerRun.Playing("Torche2/CFXM_DoubleFlameB"));

				string opened = run.Do("tap Key", "wait 0.1");
				Assert.Contains("audio: Play OpenTreasure", opened);
				Assert.Equal("Got the key! The chest is open.", Line);
				Assert.True(TowerRun.Get<tk2dSpriteAnimator>("Coffre Verouille").playing);
				// The key turns off after use, so the chest cannot pay twice.
				Assert.False(Tappable("Key"));
				Coins(15, 25);
				Assert.Equal(2, Hero.Potion);
				Assert.True(Events.eventIsFinished);
			}
			using (TowerRun run = Room("FindKeyEvent")) {
				// Left alone, the torches last between 7 and 8 seconds before the room ends with
				// nothing paid.
				run.Do("wait 7");
				Assert.False(Events.eventIsFinished);
				run.Do("wait 1");
				Assert.Equal("Too late, the torches are out.", Line);
				Assert.False(Tappable("Key"));
				Assert.True(Events.eventIsFinished);
				Assert.Equal(0, Hero.Coin);
			}
		}

		[Fact]
		public void TorchesLitInTheDrawnOrderBringTheMagicChestThatPays()
		{
			using (TowerRun run = Room("EnigmeTorcheEvent")) {
				EnigmeTorcheEventScript riddle = TowerRun.Get<EnigmeTorcheEventScript>("EnigmeTorcheEvent(Clone)");
				Assert.Equal(Evenements.Enigme, Events.currentEvent);
				// The chest script beside the riddle lets the hero leave at once.
				Assert.True(Events.eventIsFinished);
				// Each of the four digits of order names an Applique to tap.
				string order = riddle.order.ToString();
				for (int i = 0; i < 4; i++) {
					Assert.Null(TowerRun.Find("Coffre Magic"));
					string torch = "Applique" + order[i] + "/TorcheCode";
					run.Do("tap " + torch);
					Assert.True(TowerRun.Playing(torch + "/CFXM_DoubleFlameB"));
				}
				Assert.Equal(4, riddle.torcheOn);
				// entrycode collects the digits of the torches lit, in the order they were lit.
				Assert.Equal(order, riddle.entrycode);
				Assert.Equal("EnigmeTorcheEvent(Clone)", TowerRun.Find("Coffre Magic").transform.parent.name);
				// A lit torch tapped again brings no second chest.
				run.Do("tap Applique" + order[3] + "/TorcheCode");
				Assert.Single(TowerRun.Find("EnigmeTorcheEvent(Clone)").transform.Cast<Transform>(), t => t.name == "Coffre Magic");
				Assert.Contains("audio: Play OpenTreasure", run.Do("tap Coffre Magic", "wait 1"));
				Coins(20, 30);
				Assert.InRange(Hero.Potion, 2, 3);
			}
		}

		[Fact]
		public void FireBurnsTheHeroAfterItsLineUntilTheFireCrateAndBarrelAreOut()
		{
			using (TowerRun run = Room("FireEvent")) {
				Assert.Equal("The room is on fire! I must hurry!", Line);
				// The fire does not burn while its line is open: four seconds in, life is still 3.
				run.Do("wait 4");
				Assert.Equal(3, Hero.Life);
				run.Do("tap DM_CloseDialBtn", "wait 3.1");
				// After the line is closed, 3.1 seconds cost half a life.
				Assert.Equal(2.5f, Hero.Life);

				FireEventScript fire = TowerRun.Get<FireEventScript>("FireEvent");
				// A rate of 30 is out at 0, on the fifth tap.
				run.Do("set Fire ParticleSystem emissionRate 30", "tap Fire", "tap Fire", "tap Fire", "tap Fire");
				// Each tap cuts the rate by 6: 30, 24, 18, 12, 6, then 0 on the fifth.
				Assert.Equal(6, TowerRun.Get<ParticleSystem>("Fire").emissionRate);
				// firenumber counts the fire, the crate and the barrel, and the room ends when it
				// reaches 0.
				Assert.Equal(3, fire.firenumber);
				run.Do("tap Fire");
				Assert.False(Tappable("Fire"));
				Assert.Equal(2, fire.firenumber);
				Assert.Equal(0, TowerRun.Get<ParticleSystem>("Dust 01").emissionRate);
				Assert.Equal(-4, TowerRun.Get<ParticleSystem>("Fire/InnerFlame").emissionRate);

				Assert.Contains("audio: Play BreakBarrels", run.Do("tap FireEvent/Caisse", "tap FireEvent/Tonneau", "wait 0.1"));
				Assert.Equal(0, fire.firenumber);
				Assert.True(Events.eventIsFinished);
				Coins(3, 7);
				run.Do("wait 4");
				// Once everything is out, the burning stops.
				Assert.Equal(2.5f, Hero.Life);
			}
		}

		[Fact]
		public void BombsTappedAwayCostNothingAndTheLastEndsTheRoomWithItsLine()
		{
			using (TowerRun run = Room("BombEvent")) {
				Assert.False(Events.eventIsFinished);
				// The first bomb appears only some time after the room does.
				run.Until(() => TowerRun.Find("Bomb") != null);
				BombScript bomb = TowerRun.Get<BombScript>("Bomb");
				run.Do("wait 0.6");
				Assert.Equal(Color.red, bomb.GetComponent<tk2dSprite>().color);
				run.Do("wait 1");
				// The blink quickens as the fuse burns.
				Assert.True(bomb.timetoturnred < 0.5f);
				// One tap and a short wait per round, for at most 20 rounds.
				run.Until(() => Events.eventIsFinished, 20, "tap Bomb", "wait 0.2");
				Assert.Equal("Phew! No more bombs.", Line);
				Assert.Equal(0, TowerRun.Get<BombEventScript>("BombEvent").howmanybombs);
				Assert.Equal(3, Hero.Life);
				// Searches the whole session output, so not a single bomb may have gone off.
				Assert.DoesNotContain("ExplosionBomb", run.S.Output);
			}
		}

		[Fact]
		public void TombAsksAndOpensOnYesPayingAndMostlyHurting()
		{
			// With seed 1 the opened tomb curses the hero for two lives. With seed 4 it does not.
			using (TowerRun run = Room("TombeauEvent", 1)) {
				run.Do("tap Tombeau");
				Assert.Equal("An old coffin, sealed with wax.", Line);
				run.Do("tap DM_Box");
				Assert.Equal("Open it?", Line);
				Assert.Equal("Leave it", TowerRun.Text("DM_Answer2"));
				// "Leave it" keeps the tomb shut and pays nothing, and the tomb can still be
				// tapped afterwards.
				run.Do("tap _DMbox_AnswerB", "wait 0.1");
				Assert.False(TowerRun.Get<TombeauScript>("Tombeau").tombeauOpened);
				Assert.Equal(0, Hero.Coin);

				string opened = run.Do("tap Tombeau", "tap DM_Box", "tap _DMbox_AnswerA", "wait 1");
				Assert.Contains("audio: Play OpenTomb", opened);
				Assert.Equal("open", TowerRun.Get<SkeletonAnimation>("Tombeau").AnimationName);
				Assert.True(TowerRun.Playing("Tombeau/poussiere"));
				// The opened tomb no longer takes taps, so it pays once.
				Assert.False(Tappable("Tombeau"));
				Coins(10, 30);
				Assert.Equal("A curse! That hurt a lot.", Line);
				Assert.Equal(1, Hero.Life);
				Assert.True(TowerRun.Playing("Tombeau/particlebad"));
				Assert.True(Events.eventIsFinished);
			}
			using (TowerRun run = Room("TombeauEvent", 4)) {
				run.Do("tap Tombeau", "tap DM_Box", "tap _DMbox_AnswerA", "wait 1");
				Coins(10, 30);
				Assert.Equal(3, Hero.Life);
				Assert.False(TowerRun.Playing("Tombeau/particlebad"));
			}
		}

		[Fact]
		public void StatueRubyPaysThenTheStatueFightsOrRunsOff()
		{
			// With seed 3 the woken statue fights. With seed 1 its enemy script is turned off and
			// the room ends.
			using (TowerRun run = Room("StatueEvent", 3)) {
				Assert.NotNull(TowerRun.Find("StatueEvent"));
				run.Do("tap Rubis");
				Assert.Equal("A stone statue holding a ruby.", Line);
				run.Do("tap DM_Box", "tap _DMbox_AnswerA", "wait 0.1");
				Coins(10, 29);
				Assert.Null(TowerRun.Find("Statue"));
				Assert.Null(TowerRun.Find("Rubis"));
				SkeletonAnimation awake = TowerRun.Get<SkeletonAnimation>("StatueEvent/AwakeStatue");
				Assert.Equal("wakeup", awake.AnimationName);
				Assert.Equal(Evenements.Combat, Events.currentEvent);
				Assert.False(Events.eventIsFinished);
				run.Do("wait 1.5");
				Assert.Equal("idle_combat", awake.AnimationName);
				run.WinFight();
			}
			using (TowerRun run = Room("StatueEvent", 1)) {
				run.Do("tap Rubis", "tap DM_Box", "tap _DMbox_AnswerA", "wait 0.1");
				Coins(10, 29);
				Assert.Equal("The statue threw its riches and ran off!", Line);
				Assert.False(TowerRun.Get<EnemyScript>("AwakeStatue").enabled);
				Assert.Equal("wakeup", TowerRun.Get<SkeletonAnimation>("AwakeStatue").AnimationName);
				Assert.True(Events.eventIsFinished);
			}
		}

		[Fact]
		public void AssassinSpeaksTwoLinesThenStrikesOnceAndVanishes()
		{
			using (TowerRun run = Room("AssassinEvent")) {
				run.Do("wait 0.1");
				Assert.Equal("Shh... Nobody sees me coming.", Line);
				run.Do("tap DM_Box");
				Assert.Equal("Except you. What a pity!", Line);
				// The assassin does not strike while his line is open.
				run.Do("wait 2");
				Assert.Equal(3, Hero.Life);
				run.Do("tap DM_CloseDialBtn", "wait 0.1");
				Assert.Equal("attaque", TowerRun.Get<SkeletonAnimation>("Assassin").AnimationName);
				Assert.True(TowerRun.Playing("Assassin/PS_Monster_Alert"));
				// The strike lands within 0.8 seconds of closing the line, at one life. The room
				// ends only after he vanishes, 0.4 seconds later.
				run.Do("wait 0.8");
				Assert.Equal(2, Hero.Life);
				Assert.NotNull(TowerRun.Find("PS_Monster_Attack(Clone)"));
				Assert.False(Events.eventIsFinished);
				run.Do("wait 0.4");
				Assert.False(TowerRun.Get<MeshRenderer>("Assassin").enabled);
				Assert.True(TowerRun.Playing("PoofDisapear"));
				Assert.True(Events.eventIsFinished);
			}
		}

		[Fact]
		public void ThiefStealsByThePurseTauntsAndVanishes()
		{
			using (TowerRun run = Room("VoleurEvent")) {
				// The theft lands between 0.6 and 1.4 seconds into the room, which is why a shield
				// raised at 0.6 seconds stops it.
				run.Do("set Hero HeroScript Coin 100", "wait 1.4");
				int stolen = 100 - Hero.Coin;
				// 5 + 10% to 20 + 15% of the purse.
				Assert.InRange(stolen, 15, 34);
				Assert.Equal("The thief stole " + stolen + " coins!", Line);
				Assert.Equal(Hero.Coin.ToString(), TowerRun.Text("CoinNumber"));
				run.Do("tap DM_CloseDialBtn");
				Assert.Equal("Thanks for the gold, hero!", Line);
				Assert.Contains("audio: Play VoleurVoice", run.Do("wait 1"));
				Assert.Null(TowerRun.Find("Voleur"));
				Assert.NotNull(TowerRun.Find("PS_Poof(Clone)"));
				Assert.True(Events.eventIsFinished);
			}
		}

		[Fact]
		public void WitchPoisonsTheHeroForFloorsDoublingTheBlows()
		{
			using (TowerRun run = Room("SorciereEvent")) {
				Assert.Equal("A visitor! Have a sip of my brew, dearie.", Line);
				run.Do("tap DM_Box");
				Assert.Equal("Hee hee! Enjoy the poison!", Line);
				Assert.False(Hero.isPoisoned);
				run.Do("tap DM_CloseDialBtn", "wait 0.1");
				Assert.True(Hero.isPoisoned);
				Assert.Equal("Ugh... I feel sick. Poisoned!", Line);
				Assert.Null(TowerRun.Find("SorcierePNJ"));
				Assert.NotNull(TowerRun.Find("PS_Poof(Clone)"));
				Assert.True(Events.eventIsFinished);
				// Poison speeds the hero's animation to 1.5 times normal.
				Assert.Equal(1.5f, Hero.anim.timeScale);
				Assert.True(TowerRun.Playing("Empoisonnement"));

				// The next floor is a fight: the slime's attack of 1 lands as two hits of a life each.
				run.Do("tap DM_CloseDialBtn", "set EventManager EventManagerScript forceAnEvent false");
				run.OnlyFights();
				run.Climb();
				Assert.Equal(9, Hero.timeWhilePoisoned);
				run.Until(() => Hero.Life < 3);
				Assert.Equal(1, Hero.Life);
			}
		}

		[Fact]
		public void FountainHealsAndCuresOnceAndOnlyThenOpensTheDoor()
		{
			using (TowerRun run = Room("FontaineEvent")) {
				run.Do("set Hero HeroScript Life 1", "set Hero HeroScript isPoisoned true");
				// The door stays shut until the fountain is used: no ClickDoor, and the hero stays
				// on floor 1.
				Assert.DoesNotContain("ClickDoor", run.Climb());
				Assert.Equal(1, Hero.stage);
				run.Do("tap Fontaine");
				Assert.Equal(3, Hero.Life);
				Assert.False(Hero.isPoisoned);
				Assert.True(TowerRun.Playing("Fontaine/PS_Hearts"));
				Assert.Equal("Fresh water! I feel brand new.", Line);
				Assert.True(Events.eventIsFinished);
				// A second drink neither heals nor cures.
				run.Do("tap DM_CloseDialBtn", "set Hero HeroScript Life 1", "tap Fontaine");
				Assert.Equal(1, Hero.Life);
				run.Climb();
				Assert.Equal(2, Hero.stage);
			}
		}

		[Fact]
		public void TreasurePilesPayEachTapUntilTheyBreakAndCloseWhenTheTorchesAreOut()
		{
			using (TowerRun run = Room("TasDosEvent")) {
				Assert.False(Events.eventIsFinished);
				GameObject pile = TowerRun.Find("TasDos");
				run.Do("tap TasDos");
				Coins(1, 3);
				// The pile starts with 3 taps of life, and each tap pays 1 to 3 coins, so three
				// taps pay 3 to 9.
				Assert.Equal(2, pile.GetComponent<DestructObjectScript>().life);
				run.Do("tap TasDos", "tap TasDos", "wait 0.1");
				Coins(3, 9);
				// Unity's overloaded == reports a destroyed object as null, but Assert.Null checks
				// the C# reference and would fail.
				Assert.True(pile == null);
				Assert.NotNull(TowerRun.Find("PS_DestroyTasDos(Clone)"));
				// Breaking one pile leaves the other two.
				Assert.Equal(2, GameObject.FindGameObjectsWithTag("TasDos").Length);

				// The room closes between 5.3 and 5.5 seconds later. After that, the piles pay
				// nothing.
				run.Do("wait 5.3");
				Assert.False(Events.eventIsFinished);
				run.Do("wait 0.2");
				Assert.True(Events.eventIsFinished);
				Assert.False(Tappable("TasDos"));
				int coins = Hero.Coin;
				run.Do("tap TasDos");
				Assert.Equal(coins, Hero.Coin);
			}
		}

		[Fact]
		public void PotionShelfKeepsSomePotionsAndATapSendsOneToTheHero()
		{
			using (TowerRun run = Room("ChoiceEvent")) {
				Assert.NotNull(TowerRun.Find("Potion2"));
				Assert.Null(TowerRun.Find("Potion3"));
				Assert.False(Events.eventIsFinished);
				run.Do("tap Potion");
				Assert.Equal(2, Hero.Potion);
				Assert.Equal("2", TowerRun.Text("Player_Potion/potiontext"));
				Assert.True(Events.eventIsFinished);
				run.Do("wait 0.5");
				Assert.Null(TowerRun.Find("Potion0"));
				Assert.NotNull(TowerRun.Find("Potion1"));
			}
		}

		[Fact]
		public void PedestalBookReadsOneOfItsThreeTexts()
		{
			using (TowerRun run = Room("PiedestaleEvent")) {
				Assert.True(Events.eventIsFinished);
				run.Do("tap Piedestale");
				Assert.Equal("The book says: a charged hit breaks any guard.", Line);
			}
		}

		[Fact]
		public void ManyDoorsSendTheHeroARandomNumberOfFloorsUpOrDown()
		{
			using (TowerRun run = Room("MultiDoorsEvent")) {
				Assert.Equal("Eeny, meeny, miny, door.", Line);
				Assert.True(Events.eventIsFinished);
				run.Do("tap DM_CloseDialBtn", "tap MultiDoor");
				Assert.False(Tappable("MultiDoor"));
				Assert.True(TowerRun.Get<tk2dSpriteAnimator>("MultiDoor").playing);
				run.Do("wait 2.5");
				// Floors can go below zero, and the label shows the minus sign.
				Assert.Equal(-7, Hero.stage);
				Assert.Equal("-7", TowerRun.Text("Stage_Number"));
			}
		}

		[Fact]
		public void IceWearsDownUnderTapsAndASlidingFingerCracksAndShattersOverTheChest()
		{
			using (TowerRun run = Room("IceEvent")) {
				IceBlocScript ice = TowerRun.Get<IceBlocScript>("Ice");
				Assert.Equal(114, ice.lifeStart);
				Assert.False(ice.transform.Find("crack").gameObject.activeSelf);
				run.Do("tap Ice", "wait 0.1");
				// A tap takes 10, and each finger sliding in takes 10 more: 114, then 104, then
				// 84.
				Assert.Equal(104, ice.life);
				Assert.Equal("crack_0", TowerRun.Sprite("Ice/crack"));
				run.Do("hover Ice enter", "hover Ice enter", "wait 0.1");
				Assert.Equal(84, ice.life);
				Assert.Equal("crack_2", TowerRun.Sprite("Ice/crack"));
				Assert.NotNull(TowerRun.Find("PS_HitIce(Clone)"));
				// At most 5 rounds of one tap and a short wait each.
				run.Until(() => TowerRun.Find("Ice") == null, 5, "tap Ice", "wait 0.1");
				Assert.Equal("hit", Hero.anim.AnimationName);
				Assert.Contains("audio: Play OpenTreasure", run.Do("tap Coffre Petit", "wait 1"));
				Coins(5, 10);
			}
		}

		[Fact]
		public void FairyDancesOneOfHerClipsBesideHerChest()
		{
			using (TowerRun run = Room("FeeEvent")) {
				run.Do("wait 0.1");
				FeeScript fairy = TowerRun.Get<FeeScript>("Fee");
				Animation dance = fairy.GetComponent<Animation>();
				Assert.Equal("Fee2", fairy.currentAnimFee);
				Assert.Equal("Fee2", dance.clip.name);
				Assert.True(dance.isPlaying);
				Assert.True(TowerRun.Get<InputManager>("Gestures").drawingactivated);
				Assert.True(Events.eventIsFinished);
				Assert.Contains("audio: Play OpenTreasure", run.Do("tap Coffre Magic", "wait 1"));
				Coins(5, 15);
				Assert.Equal(2, Hero.Potion);
			}
		}

		[Fact]
		public void NothingRoomAtRandomHoldsADecorationWhosePaintingShakesAndTorchTurnsOffAndOn()
		{
			// Seed 14 draws the nothing room with the painting and torch decoration.
			using (TowerRun run = new TowerRun(14)) {
				run.CloseWelcome();
				run.Climb();
				Assert.Equal(Evenements.Nothing, Events.currentEvent);
				Assert.True(Events.eventIsFinished);
				Assert.NotNull(TowerRun.Find("EventLoc/Deco_TableauTorche(Clone)"));

				Transform painting = TowerRun.Find("Tableau").transform;
				Vector3 place = painting.position;
				run.Do("tap Tableau", "wait 0.1");
				Assert.NotEqual(place, painting.position);
				run.Do("wait 0.5");
				// After shaking, the painting is back exactly where it started.
				Assert.Equal(place, painting.position);

				ParticleSystem flames = TowerRun.Get<ParticleSystem>("Torche/CFXM_DoubleFlameB");
				run.Do("tap Torche");
				Assert.False(flames.enableEmission);
				Assert.False(TowerRun.Get<ParticleSystem>("Torche/CFXM_DoubleFlameB/Glow").enableEmission);
				Assert.NotNull(TowerRun.Find("PS_NoHit(Clone)"));
				// A second tap relights the torch.
				run.Do("tap Torche");
				Assert.True(flames.enableEmission);
			}
		}

		// ---- the rules ----

		/// <summary>70 in 100 the small chest (x1), 20 the medium (x2), 10 the large (x4).</summary>
		[Theory]
		[InlineData(7, "Coffre Moyen", 2)]
		[InlineData(10, "Coffre Grand", 4)]
		public void ChestRarityShowsOneModelAndScalesItsRewards(int seed, string model, int times)
		{
			using (TowerRun run = Room("CoffreEvent", seed)) {
				foreach (string chest in new[] { "Coffre Petit", "Coffre Moyen", "Coffre Grand" }) {
					Assert.Equal(chest == model, TowerRun.Find(chest) != null);
				}
				Reward[] rewards = TowerRun.Get<CoffreEventScript>("CoffreEvent(Clone)").rewards;
				// Coins run from 5 to 10 times the model's factor, and potions up to the factor:
				// the large chest pays 20 to 40 coins and up to 4 potions.
				Assert.Equal(5 * times, rewards[0].minValue);
				Assert.Equal(10 * times, rewards[0].maxValue);
				Assert.Equal(times, rewards[1].maxValue);
			}
		}

		[Fact]
		public void TorchesLitOutOfOrderEndTheRiddleWithoutTheChest()
		{
			using (TowerRun run = Room("EnigmeTorcheEvent")) {
				EnigmeTorcheEventScript riddle = TowerRun.Get<EnigmeTorcheEventScript>("EnigmeTorcheEvent(Clone)");
				char[] order = riddle.order.ToString().ToCharArray();
				System.Array.Reverse(order);
				// The same torch tapped twice counts once.
				run.Do("tap Applique" + order[0] + "/TorcheCode", "tap Applique" + order[0] + "/TorcheCode");
				Assert.Equal(1, riddle.torcheOn);
				Assert.Equal(order[0].ToString(), riddle.entrycode);
				for (int i = 1; i < 4; i++) {
					run.Do("tap Applique" + order[i] + "/TorcheCode");
				}
				Assert.Equal(4, riddle.torcheOn);
				Assert.Equal(new string(order), riddle.entrycode);
				// Four torches lit in the wrong order bring no chest.
				Assert.Null(TowerRun.Find("Coffre Magic"));
			}
		}

		/// <summary>The theft is capped at the purse, with its lines for one coin and for none.</summary>
		[Theory]
		[InlineData(10, 10, "The thief stole 10 coins!", "Thanks for the gold, hero!")]
		[InlineData(1, 1, "The thief stole 1 coin!", "Just one coin? Cheapskate!")]
		[InlineData(0, 0, "Ha! The thief got nothing.", "Empty pockets? How sad.")]
		public void ThiefTakesNoMoreThanThePurse(int purse, int stolen, string line, string taunt)
		{
			using (TowerRun run = Room("VoleurEvent")) {
				run.Do("set Hero HeroScript Coin " + purse, "wait 1.4");
				Assert.Equal(purse - stolen, Hero.Coin);
				Assert.Equal(line, Line);
				run.Do("tap DM_CloseDialBtn");
				Assert.Equal(taunt, Line);
			}
		}

		[Fact]
		public void ShieldStopsTheThief()
		{
			using (TowerRun run = Room("VoleurEvent")) {
				run.Do("set Hero HeroScript Coin 100", "wait 0.6", "fingerdown Hero", "wait 0.8");
				Assert.Equal(100, Hero.Coin);
				Assert.Equal("Bah! Nice shield.", Line);
				Assert.NotNull(TowerRun.Find("PS_Monster_AttackMissed(Clone)"));
			}
		}

		[Fact]
		public void EachOfTheFiveBombsLeftAloneTakesALifeAndTheFifthEndsTheRoom()
		{
			// Six hearts keep the hero alive through five explosions at one life each.
			using (TowerRun run = Room("BombEvent", 1, "HeroHeartMax1", 6)) {
				Assert.Equal(6, Hero.Life);
				run.Until(() => Events.eventIsFinished, 30);
				string output = run.S.Output;
				// Counting the pieces after splitting the output gives the number of explosions.
				Assert.Equal(5, output.Split("audio: Play ExplosionBomb").Length - 1);
				Assert.Equal(1, Hero.Life);
				Assert.Equal("Phew! No more bombs.", Line);
			}
		}

		[Fact]
		public void ShieldBlocksTheAssassinAndHisStrikeCannotKill()
		{
			using (TowerRun run = Room("AssassinEvent")) {
				run.Do("wait 0.1", "tap DM_Box", "tap DM_CloseDialBtn", "fingerdown Hero", "wait 1");
				Assert.Equal(3, Hero.Life);
				Assert.NotNull(TowerRun.Find("PS_Monster_AttackMissed(Clone)"));
			}
			using (TowerRun run = Room("AssassinEvent")) {
				run.Do("set Hero HeroScript Life 1", "wait 0.1", "tap DM_Box", "tap DM_CloseDialBtn", "wait 1");
				// When the strike would kill, the hero is left at half a life instead, and stays
				// alive.
				Assert.Equal(0.5f, Hero.Life);
				Assert.True(Hero.isAlive);
			}
		}
	}
}
