namespace Host
{
	/// <summary>Puts the plug-in stand-ins back as a new program finds them, for a new game in the same process.</summary>
	public static class Stubs
	{
		public static void Reset()
		{
			AudioController.Reset();
			UnityEngine.Social.Active = null;
		}
	}
}
