using System;
using UnityEngine;

namespace Host
{
	/// <summary>Every scene that the scripts load, by name.</summary>
	public static class Scenes
	{
		public static void Register()
		{
			Player.Scenes.Clear();
			Add("MainMenu", MainMenu.Build);
		}

		static void Add(string name, Action builder)
		{
			Player.Scenes[name] = () => {
				Build.Prefabs.Clear();
				builder();
			};
		}
	}
}
