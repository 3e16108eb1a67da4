using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The tower's scripted floors: its bosses, by the tower's number. Every tower meets a random
	/// boss halfway up and the sorcerer on the floor below the top; the top floor holds the dragon
	/// in the towers that end with it (6, the boss tower, and 9, the last), the chest that ends the
	/// run in the others. The boss tower meets a random boss on four floors, each a boss not met yet.
	/// </summary>
	public static class Bosses
	{
		public static void Fill(EventManagerScript em, int tower)
		{
			BossRooms.Set rooms = BossRooms.Make();
			int top = em.nombreEtageTour;
			bool dragon = tower == 6 || tower == 9;
			int randomFloors = tower == 6 ? 4 : 1;

			List<EventStory> floors = new List<EventStory>();
			for (int i = 1; i <= randomFloors; i++) {
				floors.Add(Floor("Random boss", top * i / (randomFloors + 1), rooms.randomBoss));
			}
			floors.Add(Floor("Sorcerer", top - 1, rooms.sorcier));
			floors.Add(dragon ? Floor("Dragon", top, rooms.finale) : Floor("Last chest", top, rooms.chestEnd));

			List<Story> stories = new List<Story>(em.EtagesScripted);
			stories.Add(new Story { name = "Bosses", histoires = floors.ToArray() });
			em.EtagesScripted = stories.ToArray();
		}

		static EventStory Floor(string name, int floor, GameObject room)
		{
			return new EventStory { name = name, etageNumero = floor, gbEvent = room };
		}
	}
}
