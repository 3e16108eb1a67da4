using UnityEngine;

namespace Host
{
	/// <summary>
	/// GameWithTutorial: the tower's objects with the merchant's four lessons instead of the
	/// merchant floor. The first room (TutoEvent1) is on the starting floor and moves the hero to
	/// stage -4; each door then climbs one floor, where the "Tutorial" story puts the training
	/// room (parry, attack, charged attack), the swipe room and the last words. The last door leads
	/// back to the menu. Every room has the merchant (tag Merchant), who gives the room's hints.
	/// </summary>
	public static class Tutorial
	{
		/// <summary>The stage TutoEvent1Script gives the hero; the story's rooms follow it.</summary>
		public const int FirstStage = -4;

		public static void Build()
		{
			EventManagerScript em = Tower.BuildTowerObjects(Tower.Floors(1));
			GameObject loc = em.transform.Find("EventLoc").gameObject;
			// No shop here: the merchant floor's Start would also switch the Tutorial story off.
			Object.DestroyImmediate(loc.Child("MarchandEvent"));
			// The scene's playlist, which the first room starts.
			AudioController.SetMusicPlaylist(new[] { "DarkDonjon" });

			GameObject first = Host.Build.Obj("TutoEvent1", loc);
			Merchant(first);
			first.Add<TutoEvent1Script>();

			em.EtagesScripted = new[] {
				new Story {
					name = "Tutorial",
					histoires = new[] {
						Floor("Training", FirstStage + 1, Training()),
						Floor("Swipes", FirstStage + 2, Swipes()),
						Floor("LastWords", FirstStage + 3, LastWords()),
					},
				},
			};
		}

		static EventStory Floor(string name, int stage, GameObject room)
		{
			return new EventStory { name = name, etageNumero = stage, gbEvent = room };
		}

		/// <summary>The merchant, standing by the door, tappable for his hints.</summary>
		static GameObject Merchant(GameObject room)
		{
			return Host.Build.Obj("Merchant", room, 1000, 200, "Merchant").Tappable().Sprite("Merchant");
		}

		/// <summary>
		/// An enemy of the room, asleep until its turn: its collider and EnemyScript off.
		/// </summary>
		static GameObject Sleeper(GameObject room, float x, GameObject enemy)
		{
			enemy.transform.parent = room.transform;
			enemy.transform.localPosition = new Vector3(x, 180, 0);
			enemy.GetComponent<BoxCollider>().enabled = false;
			enemy.GetComponent<EnemyScript>().enabled = false;
			return enemy;
		}

		/// <summary>A hint of Interface/Tuto, hidden until the room shows it, with its check boxes.</summary>
		static GameObject Hint(GameObject room, string name, string node, string boxes = null, string box = null)
		{
			GameObject hint = Host.Build.Obj(name, room, 640, 560, null, false).Label("Interface", "Tuto", node);
			for (int i = 1; boxes != null && i <= 3; i++) {
				Host.Build.Obj(boxes + i, hint, (i - 2) * 80, -60).Sprite(box);
			}
			return hint;
		}

		/// <summary>
		/// Room 2: the scarecrow (25 life, one light blow every 2.7 s) to block three times, hit
		/// below 10 and finish, stunned, with a charged attack.
		/// </summary>
		static GameObject Training()
		{
			GameObject room = Host.Build.Prefab("TutoEvent2");
			Merchant(room);
			GameObject scarecrow = Sleeper(room, 850, Tower.Enemy("Monster_Scarecrow_Tuto", 25, 0.5f, 10, 2,
				new[] { Tower.Pattern(Tower.Strike(1.5f)) },
				new Reward[0], true));
			GameObject parry = Hint(room, "ParadeText", "Parry", "Parry", "Protection wall");
			GameObject attack = Hint(room, "AttackText", "Attack");
			GameObject charge = Hint(room, "ChargeText", "Charge");
			room.Add<TutoEvent2Script>(t => {
				t.ParadeText = parry;
				t.AttackText = attack;
				t.ChargeText = charge;
				t.esTrainingMob = scarecrow.GetComponent<EnemyScript>();
			});
			return room;
		}

		/// <summary>
		/// Room 3: a slime and a skeleton (40 life each, slow blows) for three swipes, then any
		/// attack to finish them.
		/// </summary>
		static GameObject Swipes()
		{
			GameObject room = Host.Build.Prefab("TutoEvent2bis");
			Merchant(room);
			GameObject slime = Sleeper(room, 750, Tower.Enemy("Monster_Slime_Tuto", 40, 0.5f, 10, 2,
				new[] { Tower.Pattern(Tower.Strike(3)) },
				new[] { Tower.Gold(1, 2) }));
			GameObject skeleton = Sleeper(room, 900, Tower.Enemy("Monster_Skeleton_Tuto", 40, 0.5f, 10, 2,
				new[] { Tower.Pattern(Tower.Strike(3.5f)) },
				new[] { Tower.Gold(1, 2) }));
			GameObject swipe = Hint(room, "SwipeText", "Swipe", "Swipe", "Swipe");
			GameObject finish = Hint(room, "FinishText", "Finish");
			room.Add<TutoEvent2BisScript>(t => {
				t.SwipeText = swipe;
				t.FinishText = finish;
				t.enemy1 = slime;
				t.enemy2 = skeleton;
			});
			return room;
		}

		/// <summary>Room 4: the merchant's last words, then the door.</summary>
		static GameObject LastWords()
		{
			GameObject room = Host.Build.Prefab("TutoEvent3");
			Merchant(room);
			room.Add<TutoEvent3Script>();
			return room;
		}
	}
}
