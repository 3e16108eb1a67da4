namespace Host
{
	/// <summary>The tower's random rooms: the event manager's bonus, malus, choice and riddle lists.</summary>
	public static class Rooms
	{
		public static void Fill(EventManagerScript em)
		{
			RoomPrefabs.Fill(em);
		}
	}
}
