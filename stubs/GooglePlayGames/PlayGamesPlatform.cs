// Stand-in for the Google Play Games plug-in's PlayGamesPlatform: a social platform that is never signed in; every request prints a "social:" line and answers false.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	/// <summary>
	/// The sign-in service, not rebuilt. Activate makes it Social.Active. Each request prints
	/// "social: " with its values; those with a callback answer false (not signed in) at once.
	/// </summary>
	public class PlayGamesPlatform : ISocialPlatform
	{
		private static PlayGamesPlatform instance;

		private readonly PlayGamesLocalUser user;

		public static bool DebugLogEnabled { get; set; }

		private PlayGamesPlatform()
		{
			user = new PlayGamesLocalUser(this);
		}

		public static PlayGamesPlatform Activate()
		{
			if(instance == null)
			{
				instance = new PlayGamesPlatform();
			}
			Print("Activate");
			Social.Active = instance;
			return instance;
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		internal void Authenticate(ILocalUser user, Action<bool> callback)
		{
			Answer("Authenticate", callback);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Answer("ReportProgress " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture), callback);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Answer("ReportScore " + score.ToString(CultureInfo.InvariantCulture) + " " + board, callback);
		}

		public void ShowAchievementsUI()
		{
			Print("ShowAchievementsUI");
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			Print("ShowLeaderboardUI " + leaderboardId);
		}

		private static void Answer(string request, Action<bool> callback)
		{
			Print(request + " -> false");
			if(callback != null)
			{
				callback(false);
			}
		}

		private static void Print(string text)
		{
			Console.WriteLine("social: " + text);
		}
	}

	/// <summary>
	/// The player on this device, never signed in; Authenticate goes to the platform.
	/// </summary>
	public class PlayGamesLocalUser : ILocalUser
	{
		private readonly PlayGamesPlatform platform;

		internal PlayGamesLocalUser(PlayGamesPlatform platform)
		{
			this.platform = platform;
		}

		public void Authenticate(Action<bool> callback)
		{
			platform.Authenticate(this, callback);
		}
	}
}
