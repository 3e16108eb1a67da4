/*
 * Drives the MainMenu scene through Sessions and checks the intro, the first-run tutorial prompt,
 * the level book and its pieces, difficulty, starting, resetting a slot, credits, social buttons,
 * stored mute and the language fallback. Most tests open the book through OpenBook, which stores
 * TutoDone before the start tap, so they skip the first-run path. Results are read from
 * PlayerPrefs, from static managers, from scene objects found by name, and from the text that each
 * Session.Do call returns.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MainMenuTests
	{
		/// <summary>A menu with the tutorial already done and the book open.</summary>
		static Session OpenBook(int unlockedLevel = 0)
		{
			Session s = new Session("MainMenu");
			PlayerPrefs.SetInt("TutoDone", 1);
			if (unlockedLevel > 0) {
				PlayerPrefs.SetInt("PlayerUnlockedLevel", unlockedLevel);
			}
			s.Do("wait 3", "tap Button_StartGrimWar", "wait 0.1");
			return s;
		}

		static string Text(string name)
		{
			return GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
		}

		[Fact]
		public void IntroStartsThemeAndOpensBackgroundAfterTwoSeconds()
		{
			using (Session s = new Session("MainMenu")) {
				// At one second the menu ignores taps. After 2.1 seconds a tap speeds time up to
				// 3x, and two more seconds bring the menu camera to CameraEnd with time back at
				// normal speed.
				string before = s.Do("wait 1", "tap MenuPrincipal");
				Assert.Contains("audio: PlayMusicPlaylist GrimWarTheme", s.Output);
				Assert.Contains("MenuPrincipal selects nothing", before);
				s.Do("wait 1.1", "tap MenuPrincipal");
				Assert.Equal(3f, Time.timeScale);
				s.Do("wait 2");
				Assert.Equal(GameObject.Find("CameraEnd").transform.position, GameObject.Find("tk2dCamera_Menu").transform.position);
				Assert.Equal(1f, Time.timeScale);
			}
		}

		[Fact]
		public void FirstStartMarksTutorialDoneAndAsksForIt()
		{
			using (Session s = new Session("MainMenu")) {
				// For 0.9 seconds after the first start tap, TutoDone is already stored but the
				// tutorial scene has not loaded. The load shows up in the next 0.2 seconds.
				string output = s.Do("wait 3", "tap Button_StartGrimWar", "wait 0.9");
				Assert.DoesNotContain("GameWithTutorial", output);
				Assert.Equal(1, PlayerPrefs.GetInt("TutoDone"));
				Assert.Contains("scene: GameWithTutorial", s.Do("wait 0.2"));
			}
		}

		[Fact]
		public void BookShowsThePiecesTheUnlockedLevelGives()
		{
			// With no unlocked level stored, only the first piece shows and no selection panel is
			// open.
			using (Session s = OpenBook()) {
				Assert.NotNull(GameObject.Find("Piece1"));
				Assert.Null(GameObject.Find("Piece2"));
				Assert.Null(GameObject.Find("SelectPanel"));
			}
			// Unlocked level 5 shows pieces 1, 2, 5, 6 and 8 and hides 3, 4, 7 and 9, so the
			// visible pieces are not simply the first five.
			using (Session s = OpenBook(5)) {
				foreach (int i in new[] { 1, 2, 5, 6, 8 }) {
					Assert.NotNull(GameObject.Find("Piece" + i));
				}
				foreach (int i in new[] { 3, 4, 7, 9 }) {
					Assert.Null(GameObject.Find("Piece" + i));
				}
			}
		}

		[Fact]
		public void ChoosingAPieceSetsSlotLabelAndAnimation()
		{
			using (Session s = OpenBook(5)) {
				Assert.NotNull(GameObject.Find("Introtext"));
				s.Do("tap Piece5");
				// Piece 5 sets slot 5, yet the tower label reads 3, and piece 6 reads Boss, so the
				// label is not the slot number.
				Assert.Equal(5, SaveManagerScript.SaveManager.save_CurrentSlot);
				Assert.Equal("3", Text("LevelTower/Level"));
				Assert.Null(GameObject.Find("Introtext"));
				Animation anim = GameObject.Find("Piece5").GetComponent<Animation>();
				// The selected piece's animation loops. Choosing another piece sets this one back
				// to Once.
				Assert.Equal(WrapMode.Loop, anim.wrapMode);
				Assert.True(anim.isPlaying);
				s.Do("tap Piece6");
				Assert.Equal("Boss", Text("LevelTower/Level"));
				Assert.Equal(WrapMode.Once, anim.wrapMode);
			}
		}

		[Fact]
		public void DifficultyButtonsMoveCursorAndStoreRank()
		{
			using (Session s = OpenBook()) {
				string[] buttons = { "VeryEasy", "Easy", "Normal", "Hard", "VeryHard" };
				// Each button's index is the stored rank, from VeryEasy at 0 to VeryHard at 4, and
				// the cursor moves to that button's x.
				for (int i = 0; i < buttons.Length; i++) {
					s.Do("tap " + buttons[i]);
					Assert.Equal(i, PlayerPrefs.GetInt("PlayerDifficultyTower"));
					Assert.Equal(GameObject.Find(buttons[i]).transform.position.x, GameObject.Find("cursor").transform.position.x);
				}
				tk2dSprite box = GameObject.Find("Bouton_Tutorial").GetComponent<tk2dSprite>();
				// Each tap switches the tutorial box between checked and unchecked.
				s.Do("tap Bouton_Tutorial");
				Assert.Equal("Btn_Check", box.CurrentSprite.name);
				s.Do("tap Bouton_Tutorial");
				Assert.Equal("Btn_Uncheck", box.CurrentSprite.name);
			}
		}

		[Fact]
		public void StartGivesNewSlotHeartsAndLoadsItsTower()
		{
			using (Session s = OpenBook(1)) {
				// Starting slot 2 stores the current level plus three max hearts and zero coins
				// under keys ending in the slot number, and the output names tower2.
				string output = s.Do("tap Piece2", "tap Bouton_Start", "wait 1.1");
				Assert.Equal(2, PlayerPrefs.GetInt("CurrentGameLevel"));
				Assert.Equal(3, PlayerPrefs.GetInt("HeroHeartMax2"));
				Assert.Equal(0, PlayerPrefs.GetInt("PlayerCoinSave2"));
				Assert.Contains("tower2", output);
			}
			using (Session s = OpenBook()) {
				// With the tutorial box checked, starting slot 1 loads the tutorial scene instead.
				Assert.Contains("GameWithTutorial", s.Do("tap Piece1", "tap Bouton_Tutorial", "tap Bouton_Start", "wait 1.1"));
			}
		}

		[Fact]
		public void ResetAsksAndErasesTheSlotOnFirstAnswer()
		{
			using (Session s = OpenBook()) {
				// Slot 1 is given 40 coins and 5 hearts so that the reset has something visible to
				// erase.
				PlayerPrefs.SetInt("PlayerCoinSave1", 40);
				PlayerPrefs.SetInt("HeroHeartMax1", 5);
				s.Do("tap Piece1", "tap Bouton_Reset");
				Assert.True(DialogueManager.dm.isChoiceBoxOpen);
				Assert.Equal("Cancel", Text("DM_Answer2"));
				// Answer B is Cancel: it closes the dialogue and the answer boxes and keeps the
				// coins. Answer A erases the slot, leaving zero coins and three hearts.
				s.Do("tap _DMbox_AnswerB");
				Assert.False(DialogueManager.dm.isDialogue);
				Assert.Null(GameObject.Find("AnswerBoxes"));
				Assert.Equal(40, PlayerPrefs.GetInt("PlayerCoinSave1"));
				s.Do("tap Bouton_Reset", "tap _DMbox_AnswerA");
				Assert.Equal(0, PlayerPrefs.GetInt("PlayerCoinSave1"));
				Assert.Equal(3, PlayerPrefs.GetInt("HeroHeartMax1"));
			}
		}

		[Fact]
		public void CreditsOpenAndCloseAndBookClosesStoppingPieces()
		{
			using (Session s = OpenBook()) {
				s.Do("tap Credits", "wait 0.1");
				// The look command lists open panels, and the credits panel appears in that list
				// once opened.
				Assert.Contains("CreditsPanel: ", s.Do("look"));
				s.Do("tap Close_credits");
				Assert.Null(GameObject.Find("CreditsPanel"));
				s.Do("tap Piece1");
				Animation anim = GameObject.Find("Piece1").GetComponent<Animation>();
				// Closing the book removes sousmenu and stops the selected piece's animation.
				s.Do("tap Close_sousmenu");
				Assert.Null(GameObject.Find("sousmenu"));
				Assert.False(anim.isPlaying);
			}
		}

		[Fact]
		public void SocialButtonsReachThePlatformWithTheSlotsLeaderboard()
		{
			// With level 9 unlocked, the leaderboard button targets slot 4 before any piece is
			// chosen and slot 9 after Piece9 is tapped. Each id ends in the slot number.
			using (Session s = OpenBook(9)) {
				Assert.Contains("social: ShowAchievementsUI", s.Do("tap GooglePlayServices"));
				Assert.Contains("social: ShowLeaderboardUI YOUR_LEADERBOARD_ID_SLOT_4", s.Do("tap GooglePlayLeaderboards"));
				Assert.Contains("social: ShowLeaderboardUI YOUR_LEADERBOARD_ID_SLOT_9", s.Do("tap Piece9", "tap GooglePlayLeaderboards"));
			}
		}

		[Fact]
		public void StoredMuteHoldsVolume()
		{
			using (Session s = new Session("MainMenu")) {
				// Mute is set after the Session starts, yet the global volume follows it within
				// 0.1 seconds: 0 when "true" and 100 when "false".
				PlayerPrefs.SetString("Mute", "true");
				s.Do("wait 0.1");
				Assert.Equal(0f, AudioController.GetGlobalVolume());
				PlayerPrefs.SetString("Mute", "false");
				s.Do("wait 0.1");
				Assert.Equal(100f, AudioController.GetGlobalVolume());
			}
		}

		[Fact]
		public void ShieldKeySwipeAndTouchesOnNothingLeaveTheMenuAlone()
		{
			using (Session s = OpenBook()) {
				// Keys, a long press, finger events and a swipe aimed at an object named Nothing
				// must not raise an exception.
				string said = s.Do("key space down", "wait 0.1", "key space up", "wait 0.1", "longpress Nothing", "fingerdown Nothing", "fingerup Nothing", "swipe left 2000", "wait 0.1");
				Assert.DoesNotContain("exception:", said);
			}
		}

		[Fact]
		public void LanguageWithoutItsFileReadsEnglish()
		{
			// The current culture is shared by the whole process, so it is saved here and restored
			// in finally to keep other tests unaffected.
			CultureInfo saved = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
			try {
				using (Session s = new Session("MainMenu")) {
					s.Do("wait 0.1");
					LocalizationManager lm = GameObject.Find("DialogueManager").GetComponent<LocalizationManager>();
					// With French as the culture and no French file, the menu falls back to
					// English, so the start button reads Play.
					Assert.Equal("English", lm.languageFileUsed);
					Assert.Equal("Play", Text("Button_StartGrimWar"));
				}
			} finally {
				CultureInfo.CurrentCulture = saved;
			}
		}
	}
}
