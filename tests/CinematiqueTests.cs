/*
 * Drives the Cinematique scene through a Session with scripted waits and taps, and checks the
 * opening: the hero walking to its mark, the merchant's question, both answers, and the door that
 * unlocks once the dialogue closes. Each test opens its own Session in a using block and reads
 * scene state through GameObject.Find. Each test ends by checking that the output the Session
 * gathered holds no exception line.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	public class CinematiqueTests
	{
		/// <summary>
		/// Reads the text of the tk2dTextMesh on the named object. If no object has that name, Find
		/// returns null and this throws rather than returning an empty string.
		/// </summary>
		static string Text(string name)
		{
			return GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
		}

		[Fact]
		public void HeroWalksToMarkWhileMerchantAsks()
		{
			using (Session s = new Session("Cinematique")) {
				SkeletonAnimation hero = GameObject.Find("Hero").GetComponent<SkeletonAnimation>();
				// The marker's x is read before any waiting, so the hero's final position can be
				// compared with it exactly.
				float mark = GameObject.Find("Loc_End_Hero").transform.position.x;
				s.Do("wait 0.1");
				Assert.Equal("walk", hero.AnimationName);
				Assert.Equal("Well, well! A hero at the foot of the tower.", Text("DM_Boxtext"));
				// While the opening plays, the door's collider is off, so the door cannot be
				// tapped.
				Assert.False(GameObject.Find("Decors_Porte").GetComponent<BoxCollider>().enabled);
				s.Do("wait 3");
				Assert.Equal(mark, hero.transform.position.x);
				Assert.Equal("idle_combat", hero.AnimationName);
				Assert.DoesNotContain("exception:", s.Output);
			}
		}

		[Theory]
		[InlineData("_DMbox_AnswerA", "Splendid! The monsters up there hoard gold.", "Bring it back to my shop. The door is open!")]
		[InlineData("_DMbox_AnswerB", "Hmph. The door behind you is shut anyway.", "The only way out is up. Off you go!")]
		public void EitherAnswerBringsItsFollowUpThenOpensTheDoor(string answer, string first, string second)
		{
			using (Session s = new Session("Cinematique")) {
				// Taps in the first 0.1 seconds reach neither the door nor an answer box, and the
				// returned output reports "selects nothing" for each of them.
				string early = s.Do("wait 0.1", "tap Decors_Porte", "tap _DMbox_AnswerA");
				Assert.Contains("Decors_Porte selects nothing", early);
				Assert.Contains("_DMbox_AnswerA selects nothing", early);
				s.Do("tap DM_Box");
				Assert.Equal("Here to climb it and fill your purse?", Text("DM_Boxtext"));
				Assert.True(DialogueManager.dm.isChoiceBoxOpen);
				Assert.Equal("Of course!", Text("DM_Answer1"));
				Assert.Equal("Not really", Text("DM_Answer2"));
				// The box itself does not answer the question.
				s.Do("tap DM_Box");
				Assert.True(DialogueManager.dm.isChoiceBoxOpen);
				Assert.Equal("Here to climb it and fill your purse?", Text("DM_Boxtext"));

				s.Do("tap " + answer);
				Assert.Equal(first, Text("DM_Boxtext"));
				// Choosing an answer removes the answer boxes, so Find returns null for them.
				Assert.Null(GameObject.Find("AnswerBoxes"));
				s.Do("tap DM_Box");
				Assert.Equal(second, Text("DM_Boxtext"));
				tk2dSprite eye = GameObject.Find("Door_Eye").GetComponent<tk2dSprite>();
				// The door eye stays red until the dialogue is closed.
				Assert.Equal("eye_red", eye.CurrentSprite.name);
				// On the last line only the close button ends the dialogue.
				s.Do("tap DM_Box");
				Assert.True(DialogueManager.dm.isDialogue);
				// The short wait lets the close take effect before the eye sprite and the door
				// collider are read.
				s.Do("tap DM_CloseDialBtn", "wait 0.1");
				Assert.False(DialogueManager.dm.isDialogue);
				Assert.Equal("eye_green", eye.CurrentSprite.name);
				Assert.True(GameObject.Find("Decors_Porte").GetComponent<BoxCollider>().enabled);
				Assert.DoesNotContain("exception:", s.Output);
			}
		}
	}
}
