/*
 * Plays a tower's jobs end to end through TowerRun, which writes the starting PlayerPrefs in a
 * first MainMenu session and then loads the tower on the same save folder. Each test drives the
 * host with tap, wait, set, swipe and key lines. It then checks scene objects by name, the host's
 * output lines (audio, log, scene, social, url) and the saved prefs. The prices, stats and scores
 * checked follow from a few starting values: attack 10, three hearts and one potion. Tests that
 * call Load check what the saved prefs carry into the next start.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The tower's jobs played through the host: merchant floor, shop, floors, potion, death, pause, victory, room objects.</summary>
	public class TowerTests
	{
		/// <summary>
		/// Reads the text of the tk2dTextMesh on the named object, failing the test if no such
		/// object is shown.
		/// </summary>
		static string Text(string name) { return TowerRun.Text(name); }

		/// <summary>
		/// Reads a saved int pref as invariant text so it can be compared with the strings the
		/// menus show; an unset key reads as 0.
		/// </summary>
		static string Int(string key) { return PlayerPrefs.GetInt(key).ToString(CultureInfo.InvariantCulture); }

		[Fact]
		public void MerchantFloorPlaysHisMusicAndWelcomesAFirstRunInFourLines()
		{
			// Seed 1, tower 1 and no prefs, so no death is saved and the full first-run welcome
			// plays.
			using (TowerRun run = new TowerRun()) {
				run.Do("wait 1");
				Assert.Contains("audio: SetMusicPlaylist Marchand", run.S.Output);
				Assert.Contains("audio: PlayMusicPlaylist Marchand", run.S.Output);
				string[] lines = {
					"Welcome to my shop, hero!",
					"Any gold you bring back can be spent here.",
					"Blades, armour, elixirs, hearts: take your pick.",
					"When you are ready, take the door and climb.",
				};
				// Four taps page through the four lines, and the box still stays open on the last
				// one until DM_CloseDialBtn is tapped.
				foreach (string line in lines) {
					Assert.Equal(line, Text("DM_Boxtext"));
					run.Do("tap DM_Box");
				}
				// The last line waits for its close button.
				Assert.True(DialogueManager.dm.isDialogue);
				run.Do("tap DM_CloseDialBtn");
				Assert.False(DialogueManager.dm.isDialogue);
			}
		}

		/// <summary>
		/// Seeds 1 and 2 land on either side of the half-time draw: seed 1 opens no dialogue, seed
		/// 2 opens one with the given line.
		/// </summary>
		[Theory]
		[InlineData(1, null)]
		[InlineData(2, "Gold is made for spending, friend.")]
		public void AfterADeathTheMerchantSaysARandomLineHalfTheTime(int seed, string line)
		{
			// A saved death replaces the four-line welcome with the random line.
			using (TowerRun run = new TowerRun(seed, 1, "HeroDeaths", 1)) {
				run.Do("wait 1");
				Assert.Equal(line != null, DialogueManager.dm.isDialogue);
				if (line != null) {
					Assert.Equal(line, Text("DM_Boxtext"));
					run.Do("tap DM_CloseDialBtn");
					Assert.False(DialogueManager.dm.isDialogue);
				}
			}
		}

		[Fact]
		public void ShopSellsAWeaponOrArmourOnceAndComparesItsStats()
		{
			// 110 coins: the Longsword at 80 leaves 30, too few for the Greatsword at 150 later.
			using (TowerRun run = new TowerRun(1, 1, "PlayerCoinSave1", 110)) {
				run.CloseWelcome();
				Assert.Null(TowerRun.Find("Menu Marchand"));
				string said = run.Do("tap MerchantPNJ", "wait 0.1");
				Assert.Contains("audio: Play MarchandVoice", said);
				Assert.Equal("Shop", Text("MenuMarchand_Title"));
				Assert.Equal("110", Text("MenuMarchand_HeroGold/Value"));

				run.Do("tap Longsword");
				Assert.Equal("Longsword", Text("MenuMarchand_ObjectName"));
				Assert.Equal("80", Text("BuyCoinIcon/Value"));
				Assert.Equal("A fine blade. Hits much harder.", Text("MenuMarchand_ObjectDescription"));
				// Stats show the difference with the worn item: the base attack of 10 against the
				// Longsword's 20 gives +10, in green because it is better.
				Assert.Equal("+10", Text("MenuMarchand_Stat_Atk"));
				Assert.Equal(Color.green, TowerRun.Get<tk2dTextMesh>("MenuMarchand_Stat_Atk").color);
				Assert.Equal("Buy it?", Text("Acheter?"));
				Assert.Equal("Buy", Text("Buy_Button/Buy_Button_Text"));

				// Buying equips the sword at once (attack 20, tier 2) and takes 80 of the 110
				// coins, updating both gold displays.
				run.Do("tap Buy_Button");
				Assert.Equal(20, TowerRun.Hero.Attack);
				Assert.Equal(2, TowerRun.Hero.equipment_weapontier);
				Assert.Equal("30", Text("CoinNumber"));
				Assert.Equal("30", Text("MenuMarchand_HeroGold/Value"));
				// The bought item loses its picture and no longer takes a tap, so it can be bought
				// only once.
				Assert.Null(TowerRun.Find("Longsword/Picture"));
				Assert.Equal("Can't buy", Text("NoBuy_Button/NoBuy_Button_Text"));
				Assert.Contains("Longsword selects nothing", run.Do("tap Longsword"));

				// Against the sword worn, a weaker one shows in red.
				run.Do("tap Shortsword");
				// The Shortsword's 15 against the worn 20 gives -5.
				Assert.Equal("-5", Text("MenuMarchand_Stat_Atk"));
				Assert.Equal(Color.red, TowerRun.Get<tk2dTextMesh>("MenuMarchand_Stat_Atk").color);
				Assert.NotNull(TowerRun.Find("Buy_Button"));

				// Too dear: 150 for 30 coins. Buy stays hidden.
				run.Do("tap Greatsword");
				// Without enough coins, Buy_Button is hidden and NoBuy_Button is shown, so a tap
				// where Buy was hits nothing and the 30 coins stay.
				Assert.Null(TowerRun.Find("Buy_Button"));
				Assert.NotNull(TowerRun.Find("NoBuy_Button"));
				// The Greatsword's 25 against the worn 20 gives +5.
				Assert.Equal("+5", Text("MenuMarchand_Stat_Atk"));
				Assert.Contains("Buy_Button selects nothing", run.Do("tap Buy_Button"));
				Assert.Equal(30, TowerRun.Hero.Coin);

				// An armour: a faster refill is better higher, a slower drain and a shorter break lower.
				run.Do("tap Jerkin");
				Assert.Equal("+0.05", Text("MenuMarchand_Stat_Speedload"));
				Assert.Equal("-0.04", Text("MenuMarchand_Stat_Speedunload"));
				Assert.Equal("-0.5", Text("MenuMarchand_Stat_Timerbroken"));
				Assert.Equal("0", Text("MenuMarchand_Stat_Atk"));
				// Drain's -0.04 is green because lower is better for it; the unchanged attack
				// reads 0 in black.
				Assert.Equal(Color.green, TowerRun.Get<tk2dTextMesh>("MenuMarchand_Stat_Speedunload").color);
				Assert.Equal(Color.black, TowerRun.Get<tk2dTextMesh>("MenuMarchand_Stat_Atk").color);

				// Tapping a stat's label opens its help box, and tapping the box closes it.
				run.Do("tap MenuMarchand_Speedunload");
				Assert.Equal("Drain: how fast the shield empties while held. Lower is better.", Text("Box_Help_Stat/Text"));
				run.Do("tap Box_Help_Stat");
				Assert.Null(TowerRun.Find("Box_Help_Stat"));

				// A second tap on the selected item deselects it: the name empties, both buttons
				// go and the selector is moved off screen to y 5000.
				run.Do("tap Jerkin");
				Assert.Equal("", Text("MenuMarchand_ObjectName"));
				Assert.Null(TowerRun.Find("Buy_Button"));
				Assert.Null(TowerRun.Find("NoBuy_Button"));
				Assert.Equal(new Vector3(0, 5000, 10), TowerRun.Find("Selecteur").transform.localPosition);

				// A tap on the background closes the shop.
				run.Do("tap Decors_Background");
				Assert.Null(TowerRun.Find("Menu Marchand"));
			}
		}

		[Fact]
		public void ShopSellsPotionsAtRisingPricesAndHeartsUpToTheCap()
		{
			// 300 coins: the elixir costs 10, then 20, then 40, so two purchases leave 270.
			using (TowerRun run = new TowerRun(1, 1, "PlayerCoinSave1", 300)) {
				run.CloseWelcome();
				run.Do("tap MerchantPNJ", "wait 0.1", "tap Elixir");
				Assert.Equal("10", Text("BuyCoinIcon/Value"));
				run.Do("tap Buy_Button");
				// The hero starts with one potion, so the two purchases make 2, then 3.
				Assert.Equal("2", Text("potiontext"));
				Assert.Equal("20", Text("BuyCoinIcon/Value"));
				run.Do("tap Buy_Button");
				Assert.Equal("3", Text("potiontext"));
				Assert.Equal("40", Text("BuyCoinIcon/Value"));
				Assert.Equal(270, TowerRun.Hero.Coin);

				// One heart raises both the maximum and the current life from 3 to 4 and shows
				// fond4 at full scale, while fond5 stays at zero.
				run.Do("tap Heart", "tap Buy_Button");
				Assert.Equal(4, TowerRun.Hero.heartMaxHero);
				Assert.Equal(4, TowerRun.Hero.Life);
				Assert.Equal(Vector3.one, TowerRun.Find("fond4").transform.localScale);
				Assert.Equal(Vector3.zero, TowerRun.Find("fond5").transform.localScale);
				// Two more hearts reach 6. The three hearts cost 150 together (270 down to 120),
				// and the maximum is saved to HeroHeartMax1 straight away.
				run.Do("tap Buy_Button", "tap Buy_Button");
				Assert.Equal(6, TowerRun.Hero.heartMaxHero);
				Assert.Equal("6", Int("HeroHeartMax1"));
				Assert.Equal(120, TowerRun.Hero.Coin);
				// At the cap of six hearts the heart cannot be bought, coins or not.
				Assert.Null(TowerRun.Find("Buy_Button"));
				Assert.NotNull(TowerRun.Find("NoBuy_Button"));

				// With 99 potions, the elixir keeps its last price of 40 but can't be bought.
				run.Do("set Hero HeroScript Potion 99", "tap Elixir");
				Assert.Equal("40", Text("BuyCoinIcon/Value"));
				Assert.Null(TowerRun.Find("Buy_Button"));
				Assert.NotNull(TowerRun.Find("NoBuy_Button"));

				// The hearts bought are the level's on the next start.
				run.Load("tower1", 1);
				run.Do("wait 0.1");
				Assert.Equal(6, TowerRun.Hero.heartMaxHero);
			}
		}

		[Fact]
		public void LeavingTheMerchantFloorAsksWhileCoinsAreLeftThenDropsThem()
		{
			// 30 unspent coins make the door ask before leaving.
			using (TowerRun run = new TowerRun(1, 1, "PlayerCoinSave1", 30)) {
				run.CloseWelcome();
				run.Do("tap Decors_Porte");
				Assert.Equal("You still have gold. Leave anyway?", Text("DM_Boxtext"));
				// The question takes two lines, and the second one carries the Leave and Stay
				// answers.
				run.Do("tap DM_Box");
				Assert.Equal("Unspent gold is lost on the climb.", Text("DM_Boxtext"));
				Assert.Equal("Leave", Text("DM_Answer1"));
				Assert.Equal("Stay", Text("DM_Answer2"));
				// AnswerB is Stay: the dialogue closes and, even after the time a climb would
				// take, the hero is still on stage 0 with all 30 coins.
				run.Do("tap _DMbox_AnswerB", "wait 2.5");
				Assert.False(DialogueManager.dm.isDialogue);
				Assert.Equal(0, TowerRun.Hero.stage);
				Assert.Equal(30, TowerRun.Hero.Coin);

				// PorteMarchand asks the same question as Decors_Porte.
				run.Do("tap PorteMarchand");
				Assert.Equal("You still have gold. Leave anyway?", Text("DM_Boxtext"));
				// AnswerA is Leave: the coins drop to 0 at once, the door opens with its eye
				// animation, the merchant's music stops and a two-second fade to black starts.
				string left = run.Do("tap _DMbox_AnswerA");
				Assert.Equal(0, TowerRun.Hero.Coin);
				Assert.Equal("0", Text("CoinNumber"));
				Assert.True(TowerRun.Get<Animator>("PorteMarchand").GetBool("opendoor"));
				Assert.True(TowerRun.Get<tk2dSpriteAnimator>("PorteMarchand/Oeil").playing);
				Assert.Contains("audio: Stop Marchand 1", left);
				Assert.Contains("log: CameraFade fade out to RGBA(0, 0, 0, 1) 2s", left);
				// About a second into the fade, the dungeon playlist replaces the merchant's.
				string music = run.Do("wait 1.1");
				Assert.Contains("audio: SetMusicPlaylist DarkDonjon", music);
				Assert.Contains("audio: PlayMusicPlaylist DarkDonjon", music);
				// 2.5 s after leaving, the hero is on stage 1 and the merchant is gone.
				run.Do("wait 1.4");
				Assert.Equal(1, TowerRun.Hero.stage);
				Assert.Equal("1", Text("Stage_Number"));
				Assert.Null(TowerRun.Find("MerchantPNJ"));
			}
		}

		[Fact]
		public void DoorOpensOnceTheFloorIsDoneAndTheNextFloorComesWithItsEventDecorAndBanner()
		{
			// With onlyCombat set, each floor gets a CombatEvent, so every door stays shut until
			// that floor's fight is won.
			using (TowerRun run = new TowerRun()) {
				run.CloseWelcome();
				run.OnlyFights();
				string climbed = run.Climb();
				Assert.Contains("log: CameraFade fade in from RGBA(0, 0, 0, 1) 1s", climbed);
				Assert.Equal("1", Text("Stage_Number"));
				Assert.NotNull(TowerRun.Find("CombatEvent(Clone)"));
				// Seed 1 draws the third wall and the second floor.
				Assert.Equal("Fond_Pierre_3", TowerRun.Sprite("Decors_Background"));
				Assert.Equal("Sol_Pierre_2", TowerRun.Sprite("Decors_Floor"));
				Assert.NotNull(TowerRun.Find("Decors_Objects/Objects"));
				Assert.Equal("eye_red", TowerRun.Sprite("Door_Eye"));

				// The door stays shut during the fight.
				run.Climb();
				Assert.Equal(1, TowerRun.Hero.stage);

				// Attack 100 lets WinFight end the fight quickly; then the door eye turns green,
				// its particles play and the unlock sound is heard.
				run.Do("set Hero HeroScript Attack 100");
				run.WinFight();
				run.Do("wait 0.1");
				Assert.Equal("eye_green", TowerRun.Sprite("Door_Eye"));
				Assert.True(TowerRun.Playing("PS_OpenDoor"));
				Assert.Contains("audio: Play UnlockDoor", run.S.Output);

				// Poison lasts floors: two floors from now the hero is cured.
				run.Do("set Hero HeroScript isPoisoned true", "set Hero HeroScript timeWhilePoisoned 2", "wait 0.1");
				Assert.True(TowerRun.Playing("Empoisonnement"));
				// timeWhilePoisoned counts floors: the climb to stage 2 takes it from 2 to 1, and
				// the climb to stage 3 cures the hero.
				run.Climb();
				Assert.Equal(2, TowerRun.Hero.stage);
				Assert.True(TowerRun.Hero.isPoisoned);
				Assert.Equal(1, TowerRun.Hero.timeWhilePoisoned);
				// Each floor must be won before its door opens again.
				run.WinFight();
				run.Climb();
				Assert.Equal(3, TowerRun.Hero.stage);
				Assert.False(TowerRun.Hero.isPoisoned);
				run.Do("wait 0.1");
				Assert.False(TowerRun.Playing("Empoisonnement"));

				// Every fifth floor shows its banner.
				Assert.Null(TowerRun.Find("NewFloor(Clone)"));
				run.WinFight();
				// Stage 4 makes the next climb land on floor 5, which brings the banner.
				run.Do("set Hero HeroScript stage 4");
				run.Climb();
				Assert.Equal("5", Text("Stage_Number"));
				Assert.Equal("Floor 5", Text("NewFloor(Clone)/Parchemin/Text"));
				// A second after it appears the parchment grows and its sparks play.
				Assert.False(TowerRun.Playing("NewFloor(Clone)/PS_NewFloor"));
				run.Do("wait 1.1");
				Assert.True(TowerRun.Playing("NewFloor(Clone)/PS_NewFloor"));
			}
		}

		[Fact]
		public void PotionHealsOneLifeWhenHurtAndNothingAtFullLife()
		{
			// In the first fight the hero is still at full life (3), so the tap uses no potion and
			// the count stays at 1.
			using (TowerRun run = new TowerRun()) {
				run.CloseWelcome();
				run.OnlyFights();
				run.Climb();
				run.Do("tap Player_Potion");
				Assert.Equal(3, TowerRun.Hero.Life);
				Assert.Equal("1", Text("potiontext"));

				// Waits for an enemy blow. At 2 lives the potion brings back one, the count drops
				// to 0 and the third heart is shown again at full scale.
				run.Until(() => TowerRun.Hero.Life < 3);
				Assert.Equal(2, TowerRun.Hero.Life);
				run.Do("tap Player_Potion", "wait 0.1");
				Assert.Equal(3, TowerRun.Hero.Life);
				Assert.Equal("0", Text("potiontext"));
				Assert.Equal(Vector3.one, TowerRun.Find("heart3").transform.localScale);
			}
		}

		[Fact]
		public void DeathSumsUpTheRunSavesItAsTheLevelsCoinsAndRestartStartsWithThem()
		{
			// Seed 2 with 40 coins: the Shortsword at 30 leaves 10, which are dropped at the door,
			// so the gold carried is only what the crate pays.
			using (TowerRun run = new TowerRun(2, 1, "PlayerCoinSave1", 40)) {
				run.CloseWelcome();
				run.Do("tap MerchantPNJ", "wait 0.1", "tap Shortsword", "tap Buy_Button", "tap Decors_Background");
				run.OnlyFights();
				// The door asks because coins are left; DM_Box pages to the answers and AnswerA
				// leaves, dropping them.
				run.Do("tap Decors_Porte", "tap DM_Box", "tap _DMbox_AnswerA", "wait 2.5");
				run.Do("tap Caisse", "wait 0.1");
				int coins = TowerRun.Hero.Coin;
				Assert.InRange(coins, 1, 3);

				// Polls every half second, for at most 30 s, until the hero has died and the
				// game-over popup shows.
				run.Until(() => TowerRun.Find("GameOverPopUp") != null, 30, "wait 0.5");
				string died = run.S.Output;
				Assert.Contains("audio: Stop DarkDonjon 0.5", died);
				Assert.Equal("Game Over", Text("GameOverPopUp/Title"));
				// 10 a floor; the sword's 30 and the potion at its first price, 10; the coins carried.
				Assert.Equal("10", Text("GameOverPopUp/Floors/Value"));
				Assert.Equal("40", Text("GameOverPopUp/Equipment/Value"));
				Assert.Equal(coins.ToString(), Text("GameOverPopUp/Gold/Value"));
				// Total is floors 10 plus equipment 40 plus the coins carried, for example 52 with
				// 2 coins. It becomes the level's saved coins, while the heart maximum stays 3 and
				// the death count becomes 1.
				int total = 50 + coins;
				Assert.Equal(total.ToString(), Text("GameOverPopUp/Total/Value"));
				Assert.Equal(total.ToString(), Int("PlayerCoinSave1"));
				Assert.Equal("3", Int("HeroHeartMax1"));
				Assert.Equal("1", Int("HeroDeaths"));

				// Retry reloads tower1, which starts on stage 0 with the saved total as its coins.
				run.Do("wait 0.1");
				Assert.Equal("Retry", Text("Restart/Text"));
				string restarted = run.Do("tap Restart", "wait 1");
				Assert.Contains("scene: tower1", restarted);
				Assert.Equal(total, TowerRun.Hero.Coin);
				Assert.Equal(total.ToString(), Text("CoinNumber"));
				Assert.Equal(0, TowerRun.Hero.stage);
			}
		}

		[Fact]
		public void PauseShowsTheStatsFreezesTimeAndHandlesHelpSoundMenuTweetAndQuit()
		{
			// 60 coins minus a heart at 50 leave the 10 that the pause shows as gold and that Menu
			// later saves.
			using (TowerRun run = new TowerRun(1, 1, "PlayerCoinSave1", 60)) {
				run.CloseWelcome();
				run.Do("tap MerchantPNJ", "wait 0.1", "tap Heart", "tap Buy_Button", "tap Decors_Background");
				// Pausing sets the time scale to 0, so a one-second wait leaves Time.time
				// unchanged.
				run.Do("tap Player_Pause", "wait 0.1");
				Assert.Equal(0f, Time.timeScale);
				float frozen = Time.time;
				run.Do("wait 1");
				Assert.Equal(frozen, Time.time);
				Assert.Equal("0", Text("PausePopUp/Stage/Value"));
				Assert.Equal("10", Text("PausePopUp/Gold/Value"));
				Assert.Equal("x 4", Text("PausePopUp/Hearts/Value"));
				Assert.Equal("10", Text("PausePopUp/MenuMarchand_Atk/Value"));
				Assert.Equal("0.25", Text("PausePopUp/MenuMarchand_Speedload/Value"));
				Assert.Equal("0.2", Text("PausePopUp/MenuMarchand_Speedunload/Value"));
				Assert.Equal("3", Text("PausePopUp/MenuMarchand_Timerbroken/Value"));

				// Each stat label in the pause opens its own help box, which its close button
				// removes.
				run.Do("tap MenuMarchand_Timerbroken");
				Assert.Equal("Broken: seconds a broken shield stays useless. Lower is better.", Text("Box_Help_StatPause/Text"));
				run.Do("tap CloseDialBtn_Stat_Pause");
				Assert.Null(TowerRun.Find("Box_Help_StatPause"));

				// The sound button sets the global volume to 0, saves Mute as the string true and
				// switches to the off sprite.
				run.Do("tap Sound_Button");
				Assert.Equal(0f, AudioController.GetGlobalVolume());
				Assert.Equal("true", PlayerPrefs.GetString("Mute"));
				Assert.Equal("Son_Off", TowerRun.Sprite("Sound_Button"));

				// Resume and Back both close the popup and bring the time scale back to 1.
				run.Do("tap Resume_Button");
				Assert.Equal(1f, Time.timeScale);
				Assert.Null(TowerRun.Find("PausePopUp"));
				run.Do("tap Player_Pause", "wait 0.1", "tap Back_Button");
				Assert.Equal(1f, Time.timeScale);
				Assert.Null(TowerRun.Find("PausePopUp"));

				run.Do("tap Player_Pause", "wait 0.1");
				// TweetIt opens a url carrying the slot's best score, which is 0 while none is
				// saved.
				Assert.Contains("url: http://twitter.com/intent/tweet?text=I+played+GrimWar+and+my+best+score+is%3A+0.", run.Do("tap TweetIt"));
				// Menu loads MainMenu, restores the time scale and saves the run so far: four
				// hearts and 10 coins.
				string menu = run.Do("tap Menu_Button", "wait 0.1");
				Assert.Contains("scene: MainMenu", menu);
				Assert.Equal(1f, Time.timeScale);
				Assert.Equal("4", Int("HeroHeartMax1"));
				Assert.Equal("10", Int("PlayerCoinSave1"));

				// The sound stays off in the next game, until it is turned on again.
				run.Load("tower1", 1);
				run.CloseWelcome();
				// The saved Mute is applied on load as a global volume of 0; the sound button then
				// restores 100 and saves false.
				Assert.Contains("audio: SetGlobalVolume 0", run.S.Output);
				run.Do("tap Player_Pause", "wait 0.1");
				Assert.Equal("Son_Off", TowerRun.Sprite("Sound_Button"));
				run.Do("tap Sound_Button");
				Assert.Equal(100f, AudioController.GetGlobalVolume());
				Assert.Equal("false", PlayerPrefs.GetString("Mute"));
				Assert.Equal("Son_On", TowerRun.Sprite("Sound_Button"));

				// Quit ends the game.
				run.Do("tap Quit_Button");
				Assert.True(run.S.Game.Ended);
			}
		}

		[Fact]
		public void VictoryPastTheLastFloorScoresTheRunUnlocksThePieceAndResetsTheRun()
		{
			// PlayerDifficultyTower 3 gives the x4 bonus. The Jerkin and a heart spend all 80
			// coins, so the door asks nothing and the only gold is what the fight pays.
			using (TowerRun run = new TowerRun(1, 1, "PlayerCoinSave1", 80, "PlayerDifficultyTower", 3)) {
				run.CloseWelcome();
				run.Do("tap MerchantPNJ", "wait 0.1", "tap Jerkin", "tap Buy_Button", "tap Heart", "tap Buy_Button", "tap Decors_Background");
				run.OnlyFights();
				run.Climb();
				run.Do("set Hero HeroScript Attack 100");
				run.WinFight();
				// The won fight pays 1 to 3 coins.
				run.Do("wait 3");
				int gold = TowerRun.Hero.Coin;
				Assert.InRange(gold, 1, 3);

				// Stage 10 makes the next climb go past this tower's last floor, which brings the
				// victory popup.
				run.Do("set Hero HeroScript stage 10");
				string won = run.Climb();
				// 10000; hearts 20000 + 30000 - 10000 x 4; the jerkin's tier 60000 - 20000; no sword 60000.
				Assert.Equal("120000", Text("VictoryPopUp/Floors/Value"));
				Assert.Equal("100", Text("VictoryPopUp/Kills/Value"));
				Assert.Equal(gold.ToString(), Text("VictoryPopUp/Gold/Value"));
				// Total = (floors + kills + gold) x 4, for example (120000 + 100 + 2) x 4 =
				// 480408.
				int total = (120000 + 100 + gold) * 4;
				Assert.Equal(total.ToString(), Text("VictoryPopUp/Total/Value"));
				Assert.Equal("x4", Text("DifficultyBonus"));
				// The total goes to the global board and the tower's board, and the tower's
				// achievement is reported at 100. The global board is reported only once.
				Assert.Contains("social: ReportScore " + total + " LEADERBOARD_ID_GLOBAL -> false", won);
				Assert.Contains("social: ReportScore " + total + " LEADERBOARD_ID_LEVEL_1 -> false", won);
				Assert.Contains("social: ReportProgress ACHIEVEMENT_ID_LEVEL_1 100 -> false", won);
				Assert.Equal(won.IndexOf("LEADERBOARD_ID_GLOBAL"), won.LastIndexOf("LEADERBOARD_ID_GLOBAL"));
				Assert.NotNull(GameObject.Find("UnlockedPuzzle"));
				// Tapping the unlocked piece closes it, and the pause button's collider stays off.
				run.Do("tap UnlockedPuzzle", "wait 0.1");
				Assert.Null(GameObject.Find("UnlockedPuzzle"));
				Assert.False(TowerRun.Get<BoxCollider>("Player_Pause").enabled);

				// Victory saves the unlocked level and the best score in slot 0, and resets
				// hearts, coins, deaths and the current level for the next run.
				Assert.Equal("1", Int("PlayerUnlockedLevel"));
				Assert.Equal(total.ToString(), Int("BestScore0"));
				Assert.Equal("3", Int("HeroHeartMax1"));
				Assert.Equal("0", Int("PlayerCoinSave1"));
				Assert.Equal("0", Int("HeroDeaths"));
				Assert.Equal("0", Int("CurrentGameLevel"));

				// The next game's tweet carries the slot's best score.
				run.Load("tower1", 1);
				run.CloseWelcome();
				run.Do("tap Player_Pause", "wait 0.1");
				Assert.Contains("best+score+is%3A+" + total + ".", run.Do("tap TweetIt"));
			}
		}

		[Fact]
		public void VictoryInTowerSixKeepsTheUnlockedLevelAndHidesTheBanner()
		{
			// Tower 6 starts with PlayerUnlockedLevel already at 5.
			using (TowerRun run = new TowerRun(1, 6, "PlayerUnlockedLevel", 5)) {
				run.CloseWelcome();
				// Host.Tower.Floors(6) gives tower 6's floor count, so this climb ends the tower.
				run.Do("set Hero HeroScript stage " + Host.Tower.Floors(6));
				run.Climb();
				Assert.True(GlobalManagerScript.gm.victoryPopUp.activeSelf);
				Assert.Null(GameObject.Find("UnlockedPuzzle"));
				Assert.Equal("5", Int("PlayerUnlockedLevel"));
			}
		}

		[Fact]
		public void HiddenCoinsCratesAndBarrelsPayWallAndGargoyleAnswerAndVTakesAScreenshot()
		{
			// Seed 2's first fight floor is used for the room objects.
			using (TowerRun run = new TowerRun(2)) {
				run.CloseWelcome();
				run.OnlyFights();
				run.Climb();

				// Counts the hidden coins under EventLoc before the tap, so the test can check
				// that exactly one is taken.
				int coins = GameObject.Find("EventLoc").GetComponentsInChildren<HideCoinScript>().Length;
				run.Do("tap HideCoin", "wait 0.1");
				int coin = TowerRun.Hero.Coin;
				Assert.InRange(coin, 1, 3);
				Assert.Equal(coin.ToString(), Text("CoinNumber"));
				Assert.Equal(coin.ToString(), Text("Feedback_Gold(Clone)/Value"));
				Assert.Equal(coins - 1, GameObject.Find("EventLoc").GetComponentsInChildren<HideCoinScript>().Length);

				// A crate pays 1 to 3 coins and a barrel 2 to 4. Both are removed, and the crate
				// leaves a PS_DestroyBox particle.
				string crate = run.Do("tap Caisse", "wait 0.1");
				Assert.Contains("audio: Play BreakBarrels", crate);
				Assert.InRange(TowerRun.Hero.Coin - coin, 1, 3);
				Assert.Null(TowerRun.Find("Caisse"));
				Assert.NotNull(TowerRun.Find("PS_DestroyBox(Clone)"));
				coin = TowerRun.Hero.Coin;
				run.Do("tap Tonneau", "wait 0.1");
				Assert.InRange(TowerRun.Hero.Coin - coin, 2, 4);
				Assert.Null(TowerRun.Find("Tonneau"));

				// Tapping the wall plays ClickWall and PS_HitRock at z -400, while the gargoyle
				// plays PS_HitWater at a fixed position.
				Assert.Contains("audio: Play ClickWall", run.Do("tap Decors_Background"));
				Assert.True(TowerRun.Playing("PS_HitRock"));
				Assert.Equal(-400, TowerRun.Find("PS_HitRock").transform.position.z);
				run.Do("tap Gargouille");
				Assert.True(TowerRun.Playing("PS_HitWater"));
				Assert.Equal(new Vector3(190, 560, -400), TowerRun.Find("PS_HitWater").transform.position);

				// v down, up and down again gives two screenshots, numbered 0 and 1.
				string shots = run.Do("key v down", "wait 0.1", "key v up", "key v down", "wait 0.1");
				Assert.Contains("log: screenshot GrimWar_Screenshot0.png", shots);
				Assert.Contains("log: screenshot GrimWar_Screenshot1.png", shots);
			}
		}
	}
}
