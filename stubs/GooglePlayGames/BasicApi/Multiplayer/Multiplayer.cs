// Stand-in for the Google Play Games plug-in's multiplayer types that src/GooglePlayGames names (Invitation, TurnBasedMatch); nothing uses their contents.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}

	public class TurnBasedMatch
	{
	}
}
