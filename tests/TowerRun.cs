using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A tower played on its own save folder: the prefs a run starts from are written through a
	/// first session on that folder, then the tower loads. Taps and waits go through the host.
	/// </summary>
	public sealed class TowerRun : IDisposable
	{
		public readonly string Data = Path.Combine(Path.GetTempPath(), "tower-test-" + Guid.NewGuid().ToString("N"));
		public Session S;

		/// <summary>prefs: key and value pairs, an int or a string each; the level is the tower's.</summary>
		public TowerRun(int seed = 1, int tower = 1, params object[] prefs)
		{
			using (new Session("MainMenu", seed, Data)) {
				PlayerPrefs.SetInt("CurrentGameLevel", tower);
				for (int i = 0; i < prefs.Length; i += 2) {
					if (prefs[i + 1] is string) {
						PlayerPrefs.SetString((string)prefs[i], (string)prefs[i + 1]);
					} else {
						PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
					}
				}
			}
			Load("tower" + tower, seed);
		}

		/// <summary>A new program on the same folder, as when the player starts the game again.</summary>
		public Session Load(string scene, int seed)
		{
			if (S != null) {
				S.Dispose();
			}
			S = new Session(scene, seed, Data);
			Assert.DoesNotContain("exception:", S.Output);
			return S;
		}

		/// <summary>Runs host commands; no script may have thrown so far.</summary>
		public string Do(params string[] lines)
		{
			string said = S.Do(lines);
			Assert.DoesNotContain("exception:", said);
			return said;
		}

		/// <summary>The merchant's four-line welcome of a first run, paged and closed.</summary>
		public void CloseWelcome()
		{
			Do("wait 1", "tap DM_Box", "tap DM_Box", "tap DM_Box", "tap DM_CloseDialBtn");
		}

		/// <summary>Through the room's door to the next floor, once the fade is over.</summary>
		public string Climb()
		{
			return Do("tap Decors_Porte", "wait 2.5");
		}

		/// <summary>Every floor a fight, as the inspector's onlyCombat does.</summary>
		public void OnlyFights()
		{
			Do("set EventManager EventManagerScript onlyCombat true");
		}

		/// <summary>Swipes every second until the floor's fight is over.</summary>
		public void WinFight()
		{
			Until(() => GlobalManagerScript.gm.eManager.eventIsFinished, 30, "swipe left", "wait 1");
		}

		/// <summary>Runs the lines (a frame by default) until the condition holds, failing after the time.</summary>
		public void Until(Func<bool> done, float seconds = 20, params string[] lines)
		{
			if (lines.Length == 0) {
				lines = new[] { "wait 0.03" };
			}
			int start = Player.FrameCount;
			while (!done()) {
				Assert.True(Player.FrameCount - start < seconds / Player.FrameTime, "still waiting after " + seconds + " s");
				Do(lines);
			}
		}

		public static HeroScript Hero { get { return HeroScript.script; } }

		public static GameObject Find(string name)
		{
			return GameObject.Find(name);
		}

		public static T Get<T>(string name)
		{
			GameObject go = GameObject.Find(name);
			Assert.True(go != null, name + " is not shown");
			return go.GetComponent<T>();
		}

		public static string Text(string name)
		{
			return Get<tk2dTextMesh>(name).text;
		}

		public static string Sprite(string name)
		{
			return Get<tk2dSprite>(name).CurrentSprite.name;
		}

		public static bool Playing(string name)
		{
			return Get<ParticleSystem>(name).isPlaying;
		}

		public void Dispose()
		{
			if (S != null) {
				S.Dispose();
			}
			if (Directory.Exists(Data)) {
				Directory.Delete(Data, true);
			}
		}
	}
}
