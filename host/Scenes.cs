/*
 * Maps each scene name in Player.Scenes to its builder, wrapped so that Build.Prefabs is cleared
 * before every build.
 */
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
			for (int i = 1; i <= 9; i++) {
				// Copies i so that each closure keeps its own tower number, tower1 to tower9.
				int n = i;
				Add("tower" + n, () => Tower.Build(n));
			}
			Add("GameWithTutorial", Tutorial.Build);
			Add("Cinematique", Cinematique.Build);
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
