/*
 * Plays the GameWithTutorial scene room by room on a plain Session. The tests check which hero
 * actions each room unlocks, the dialogue lines, and the door and stage at each step. The helpers
 * build on one another: Read pages and closes a dialogue, Door waits out the fade, and Room1 to
 * Room3 replay earlier rooms so later tests start where earlier ones end. Parry times the shield
 * against the scarecrow's swing. The stage goes from -4 in the first room up to -1 in the last.
 * Until here steps single frames through Game.Wait rather than host lines.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>GameWithTutorial played room by room, as a player would.</summary>
	public class TutorialTests
	{
		/// <summary>
		/// Reads the named object's tk2dTextMesh text; a missing object throws instead of failing
		/// an assertion.
		/// </summary>
		static string Text(string name)
		{
			return GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
		}

		static string Sprite(string name)
		{
			return GameObject.Find(name).GetComponent<tk2dSprite>().CurrentSprite.name;
		}

		static HeroScript Hero { get { return HeroScript.script; } }

		static EventManagerScript Events { get { return GlobalManagerScript.gm.eManager; } }

		/// <summary>Runs frames one by one until the condition holds, at most for the given seconds.</summary>
		static void Until(Session s, System.Func<bool> condition, float seconds, string what)
		{
			// Steps one frame time at a time, allowing 30 steps per second (2 s allows 60), and
			// stops early once the condition holds. The final check names what was awaited.
			for (int i = 0; i < seconds * 30 && !condition(); i++) {
				s.Game.Wait(Player.FrameTime);
			}
			Assert.True(condition(), "waited for " + what);
		}

		/// <summary>Reads the open dialogue's lines to the end and closes it.</summary>
		static void Read(Session s, int lines)
		{
			// Taps DM_Box lines - 1 times to reach the last line, then closes; Read(s, 1) only
			// closes the dialogue.
			for (int i = 1; i < lines; i++) {
				s.Do("tap DM_Box");
			}
			s.Do("tap DM_CloseDialBtn");
			Assert.False(DialogueManager.dm.isDialogue);
		}

		static void Door(Session s)
		{
			// The short wait comes before the tap, and 2.5 s covers the fade into the next room.
			s.Do("wait 0.1", "tap Decors_Porte", "wait 2.5");
		}

		/// <summary>Room 1: the four lines of the question, an answer, its reply; then the door.</summary>
		static void Room1(Session s, string answer = "_DMbox_AnswerA")
		{
			// Three taps page to the fourth line, the question. The answer opens a one-line reply,
			// which Read closes.
			s.Do("wait 0.5", "tap DM_Box", "tap DM_Box", "tap DM_Box", "tap " + answer);
			Read(s, 1);
			Door(s);
		}

		/// <summary>
		/// Holds the shield when the scarecrow winds up (on the hero for a perfect block just before
		/// the blow, with the space key early for a plain one) and lets go once the blow is blocked.
		/// </summary>
		static void Parry(Session s, bool perfect)
		{
			TutoEvent2Script room = GameObject.Find("TutoEvent2").GetComponent<TutoEvent2Script>();
			EnemyScript scarecrow = room.esTrainingMob;
			// The parry count and life are taken before the blow so the parry, and the lack of
			// damage, can be checked against them.
			int before = room.paradeCount;
			float life = Hero.Life;
			// Waiting out a blow already under way makes sure the shield meets a fresh one.
			Until(s, () => scarecrow.anim.AnimationName != "attaque", 2, "the end of the last blow");
			Until(s, () => scarecrow.anim.AnimationName == "attaque", 6, "the scarecrow's next blow");
			// A perfect block holds the hero 0.5 s into the wind-up, while a plain one presses
			// space at once.
			if (perfect) {
				s.Do("wait 0.5", "fingerdown Hero");
			} else {
				s.Do("key space down");
			}
			Until(s, () => room.paradeCount > before, 1, "the parry");
			Assert.Equal(life, Hero.Life);
			// The shield is released the same way it was raised.
			s.Do(perfect ? "fingerup Hero" : "key space up", "wait 0.1");
		}

		/// <summary>Room 2 to the closing line, left open.</summary>
		static void Room2(Session s)
		{
			// Three parries (the first perfect) check the three Parry boxes; then two taps and a
			// charged attack bring the scarecrow down.
			Read(s, 3);
			Parry(s, true);
			Parry(s, false);
			Parry(s, false);
			Read(s, 2);
			s.Do("tap Monster_Scarecrow_Tuto", "wait 0.8", "tap Monster_Scarecrow_Tuto", "wait 0.8");
			Read(s, 2);
			s.Do("longpress Monster_Scarecrow_Tuto", "wait 1.2", "fingerup Monster_Scarecrow_Tuto");
			// The closing line comes only after the scarecrow is down, so the helper waits for it.
			Until(s, () => DialogueManager.dm.isDialogue, 3, "the closing line");
		}

		/// <summary>Room 3 to the closing line, left open.</summary>
		static void Room3(Session s)
		{
			// Three swipes in alternating directions check the Swipe boxes, then one tap each
			// finishes the slime and the skeleton.
			Read(s, 3);
			s.Do("swipe left", "wait 1", "swipe right", "wait 1", "swipe left", "wait 1");
			s.Do("tap Monster_Slime_Tuto", "wait 0.8", "tap Monster_Skeleton_Tuto", "wait 3");
		}

		[Theory]
		[InlineData("_DMbox_AnswerA", "Good! Step through the door, I will follow.")]
		[InlineData("_DMbox_AnswerB", "Suit yourself. The next floor will teach you.")]
		public void Room1HidesWeaponLocksAttacksAsksThenOpensTheDoor(string answer, string reply)
		{
			using (Session s = new Session("GameWithTutorial")) {
				s.Do("wait 0.5");
				// The weapon slot's alpha of 0 keeps the sword hidden while all four actions are
				// locked.
				Assert.Equal(0f, GameObject.Find("Hero").GetComponent<SkeletonAnimation>().skeleton.FindSlot("arme").a);
				Assert.True(Hero.disableAtk && Hero.disableChargeAtk && Hero.disableSwipeAtk && Hero.disableDefenseMode);
				Assert.True(Events.isTutoEvent);
				// The tutorial rooms use negative stages, from -4 here up to -1 in the last room.
				Assert.Equal(-4, Hero.stage);
				Assert.Equal("You again! Climbing the tower bare-handed?", Text("DM_Boxtext"));
				Assert.Contains("audio: PlayMusicPlaylist DarkDonjon", s.Output);
				s.Do("tap DM_Box", "tap DM_Box", "tap DM_Box");
				Assert.Equal("Shall I teach you how to fight?", Text("DM_Boxtext"));
				Assert.Equal("Yes please", Text("DM_Answer1"));
				Assert.Equal("No thanks", Text("DM_Answer2"));
				// The shield stays down while everything is locked.
				s.Do("key space down", "wait 0.1", "key space up");
				Assert.False(Hero.bouclierOn);

				// The answer only changes the reply. The room is finished, and the door eye turns
				// green, only once the reply is closed.
				s.Do("tap " + answer);
				Assert.Equal(reply, Text("DM_Boxtext"));
				Assert.False(Events.eventIsFinished);
				Assert.Equal("eye_red", Sprite("Door_Eye"));
				s.Do("tap DM_CloseDialBtn", "wait 0.1");
				Assert.True(Events.eventIsFinished);
				Assert.Equal("eye_green", Sprite("Door_Eye"));

				// Through the door, TutoEvent1 is replaced by TutoEvent2 and the scarecrow's intro
				// starts.
				Door(s);
				Assert.Equal(-3, Hero.stage);
				Assert.Null(GameObject.Find("TutoEvent1"));
				Assert.NotNull(GameObject.Find("TutoEvent2"));
				Assert.Equal("Meet my scarecrow. It hits back!", Text("DM_Boxtext"));
				Assert.DoesNotContain("exception:", s.Output);
			}
		}

		[Fact]
		public void Room2ParriesThenAttacksThenChargedAttackFinishesTheScarecrow()
		{
			using (Session s = new Session("GameWithTutorial")) {
				Room1(s);
				GameObject scarecrow = GameObject.Find("Monster_Scarecrow_Tuto");
				EnemyScript mob = scarecrow.GetComponent<EnemyScript>();
				// The scarecrow does nothing until its three intro lines are read.
				Assert.False(scarecrow.GetComponent<BoxCollider>().enabled);
				Assert.False(mob.enabled);
				Read(s, 3);
				s.Do("wait 0.1");
				Assert.True(scarecrow.GetComponent<BoxCollider>().enabled);
				Assert.True(mob.enabled);
				Assert.Equal("Hold the hero to raise your shield.", Text("ParadeText"));
				// Attack stays 0 while the sword is hidden.
				Assert.Equal(0f, Hero.Attack);

				// A blow taken without the shield does not count.
				Until(s, () => Hero.Life < Hero.LifeMax, 6, "an unblocked blow");
				Assert.Equal("Protection wall", Sprite("Parry1"));
				// A perfect block checks the first box and stuns; after the next plain block the
				// stun is gone.
				Parry(s, true);
				Assert.Equal("Protection wall checked", Sprite("Parry1"));
				Assert.True(mob.isStunned, "a perfect block stuns");
				Parry(s, false);
				Assert.False(mob.isStunned);
				Parry(s, false);
				Assert.Equal("Protection wall checked", Sprite("Parry3"));
				// After the third block the sword comes back: its slot is shown again and attack
				// becomes 10.
				Assert.Equal("Nice blocking! Here is your sword back.", Text("DM_Boxtext"));
				Assert.Equal(1f, GameObject.Find("Hero").GetComponent<SkeletonAnimation>().skeleton.FindSlot("arme").a);
				Assert.Equal(10f, Hero.Attack);
				Read(s, 2);
				s.Do("wait 0.1");
				Assert.Equal("Tap the scarecrow to attack.", Text("AttackText"));

				// The charged attack is still locked: the charge does not start.
				s.Do("longpress Monster_Scarecrow_Tuto", "wait 1", "fingerup Monster_Scarecrow_Tuto");
				// 25 life at 10 per tap goes 25, 15, 5; at 5 the scarecrow is stunned and the
				// merchant asks for the charge.
				Assert.Equal(25f, mob.life);
				s.Do("tap Monster_Scarecrow_Tuto", "wait 0.8");
				Assert.Equal(15f, mob.life);
				s.Do("tap Monster_Scarecrow_Tuto", "wait 0.8");
				Assert.Equal(5f, mob.life);
				Assert.True(mob.isStunned);
				Assert.Equal("It is nearly down. Time for a big hit.", Text("DM_Boxtext"));
				Read(s, 2);
				Assert.Equal("Hold on the scarecrow, then let go to strike hard.", Text("DM_Boxtext"));
				s.Do("wait 0.1");
				Assert.Equal("Hold on the scarecrow, then let go.", Text("ChargeText"));

				// Plain attacks are locked again: only the charge finishes it.
				s.Do("tap Monster_Scarecrow_Tuto", "wait 0.8");
				Assert.Equal(5f, mob.life);
				// A 1.2 s hold gives a charge that brings the 5 life to 0 or less, and the closing
				// line follows within 2 s.
				s.Do("longpress Monster_Scarecrow_Tuto", "wait 1.2", "fingerup Monster_Scarecrow_Tuto", "wait 0.5");
				Assert.True(mob.life <= 0);
				Assert.False(DialogueManager.dm.isDialogue);
				Until(s, () => DialogueManager.dm.isDialogue, 2, "the closing line once the scarecrow is down");
				Assert.Equal("Well done! Just a pile of straw now.", Text("DM_Boxtext"));
				Assert.False(Events.eventIsFinished);
				// Closing the last line finishes the event and locks the attacks again, leaving
				// only the shield.
				Read(s, 1);
				Assert.True(Events.eventIsFinished);
				Assert.True(Hero.disableAtk && Hero.disableChargeAtk && Hero.disableSwipeAtk);
				Assert.False(Hero.disableDefenseMode);
				Assert.DoesNotContain("exception:", s.Output);
			}
		}

		[Fact]
		public void Room3SwipesThenAttacksClearBothEnemies()
		{
			using (Session s = new Session("GameWithTutorial")) {
				Room1(s);
				Room2(s);
				Read(s, 1);
				Door(s);
				Assert.Equal(-2, Hero.stage);
				// Both enemies stay disabled until the room's three intro lines are read.
				EnemyScript slime = GameObject.Find("Monster_Slime_Tuto").GetComponent<EnemyScript>();
				EnemyScript skeleton = GameObject.Find("Monster_Skeleton_Tuto").GetComponent<EnemyScript>();
				Assert.False(slime.enabled || skeleton.enabled);
				Assert.Equal("Two foes at once? Try a swipe.", Text("DM_Boxtext"));
				Read(s, 3);
				s.Do("wait 0.1");
				Assert.True(slime.enabled && skeleton.enabled);
				Assert.Equal("Swipe left or right to slash.", Text("SwipeText"));

				// A slow swipe and an upward one do not count; nor does a tap, attacks are locked.
				s.Do("swipe left 300", "swipe up", "tap Monster_Slime_Tuto", "wait 1");
				// Indexed 1 to 3 to match Swipe1 to Swipe3, with slot 0 left empty.
				tk2dSprite[] boxes = new tk2dSprite[4];
				for (int i = 1; i <= 3; i++) {
					boxes[i] = GameObject.Find("Swipe" + i).GetComponent<tk2dSprite>();
					Assert.Equal("Swipe", boxes[i].CurrentSprite.name);
				}
				Assert.Equal(40f, slime.life);
				for (int i = 1; i <= 3; i++) {
					// The directions alternate. Each swipe checks one box and takes 10 from both
					// enemies: 40 to 30, then 20, then 10.
					s.Do(i % 2 == 1 ? "swipe left" : "swipe right", "wait 1");
					Assert.Equal("Swipeok", boxes[i].CurrentSprite.name);
					Assert.Equal(40f - 10 * i, slime.life);
					Assert.Equal(40f - 10 * i, skeleton.life);
				}
				// The third swipe swaps SwipeText for FinishText and unlocks tap and charged
				// attacks.
				Assert.Null(GameObject.Find("SwipeText"));
				Assert.Equal("Defeat both enemies!", Text("FinishText"));
				Assert.False(Hero.disableAtk || Hero.disableChargeAtk);

				// At 10 life each, one tap apiece finishes both, and the closing line follows
				// within 4 s.
				s.Do("tap Monster_Slime_Tuto", "wait 0.8", "tap Monster_Skeleton_Tuto");
				Assert.False(DialogueManager.dm.isDialogue);
				Until(s, () => DialogueManager.dm.isDialogue, 4, "the closing line");
				Assert.False(slime.isAlive || skeleton.isAlive);
				Assert.Null(GameObject.Find("FinishText"));
				Assert.Equal("Room cleared. You learn fast!", Text("DM_Boxtext"));
				Read(s, 1);
				Assert.True(Events.eventIsFinished);
				Assert.DoesNotContain("exception:", s.Output);
			}
		}

		[Fact]
		public void Room4LastLinesThenDoorBackToMenuEndsTheTutorial()
		{
			using (Session s = new Session("GameWithTutorial")) {
				Room1(s);
				Room2(s);
				Read(s, 1);
				Door(s);
				Room3(s);
				Read(s, 1);
				Door(s);
				// The last room is stage -1 with TutoEvent3.
				Assert.Equal(-1, Hero.stage);
				Assert.NotNull(GameObject.Find("TutoEvent3"));
				Assert.Equal("That is all I can teach you.", Text("DM_Boxtext"));
				s.Do("tap DM_Box");
				Assert.Equal("Mind your shield: once broken, you are open.", Text("DM_Boxtext"));
				s.Do("tap DM_Box");
				Assert.Equal("Take the door when you are ready. Good luck!", Text("DM_Boxtext"));
				// The door waits for the end of the dialogue.
				s.Do("tap Decors_Porte");
				Assert.Equal("GameWithTutorial", Application.loadedLevelName);
				s.Do("tap DM_CloseDialBtn", "wait 0.1");
				Assert.True(Events.eventIsFinished);
				// Kept in a local so isTutoEvent is read on the tutorial's manager after MainMenu
				// has loaded.
				EventManagerScript events = Events;
				// The last door, once the dialogue is closed, clears the tutorial flag and loads
				// MainMenu.
				string output = s.Do("tap Decors_Porte", "wait 0.1");
				Assert.False(events.isTutoEvent);
				Assert.Contains("scene: MainMenu", output);
				Assert.Equal("MainMenu", Application.loadedLevelName);
				Assert.DoesNotContain("exception:", s.Output);
			}
		}

		[Fact]
		public void MerchantGivesHintsOrIsBusyDuringAFight()
		{
			// Seed 2 fixes the draws, and each hint is still checked against both lines of its
			// pair.
			using (Session s = new Session("GameWithTutorial", 2)) {
				s.Do("wait 0.5", "tap Merchant");
				Assert.Equal("You again! Climbing the tower bare-handed?", Text("DM_Boxtext"));
				s.Do("tap DM_Box", "tap DM_Box", "tap DM_Box", "tap _DMbox_AnswerA");
				Read(s, 1);
				// Outside a fight the merchant gives one of two hints, with its close button
				// shown.
				s.Do("tap Merchant");
				Assert.Contains(Text("DM_Boxtext"), new[] { "Go on, the door is right there.", "Don't keep the monsters waiting." });
				Assert.True(DialogueManager.dm.isCloseDialBtnOn);
				Read(s, 1);
				Door(s);
				Read(s, 3);
				// While the scarecrow fight runs he only says he is busy.
				s.Do("tap Merchant");
				Assert.Equal("Not now, you are in a fight!", Text("DM_Boxtext"));
				Read(s, 1);

				Room2(s);
				Read(s, 1);
				// Once a room's closing line is read, each room has its own pair of hints.
				s.Do("tap Merchant");
				Assert.Contains(Text("DM_Boxtext"), new[] { "Eyes on the scarecrow!", "Less talking, more fighting!" });
				Read(s, 1);
				Door(s);
				Room3(s);
				Read(s, 1);
				s.Do("tap Merchant");
				Assert.Contains(Text("DM_Boxtext"), new[] { "Swipe, hero, swipe!", "I am only the shopkeeper. Fight!" });
				Read(s, 1);
				Door(s);
				Read(s, 3);
				s.Do("tap Merchant");
				Assert.Contains(Text("DM_Boxtext"), new[] { "The door is waiting for you.", "Off you go, hero!" });
				Read(s, 1);
				Assert.DoesNotContain("exception:", s.Output);
			}
		}
	}
}
