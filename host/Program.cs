/*
 * Parses the scene, the save directory and the seed from the arguments, then runs a Game on
 * commands read from standard input.
 */
using System;
using System.IO;

namespace Host
{
	public static class Program
	{
		/// <summary>dotnet run --project host -- [SCENE] [--data DIR] [--seed N] &lt; commands.txt</summary>
		public static int Main(string[] args)
		{
			string scene = "MainMenu", data = Path.Combine(Directory.GetCurrentDirectory(), "save");
			int seed = Environment.TickCount;
			for (int i = 0; i < args.Length; i++) {
				if (args[i] == "--data" && i + 1 < args.Length) {
					data = args[++i];
				} else if (args[i] == "--seed" && i + 1 < args.Length) {
					seed = int.Parse(args[++i]);
				} else {
					// Any other argument, including a trailing --data or --seed with no value
					// after it, replaces the scene, so the last such argument wins.
					scene = args[i];
				}
			}
			Game game = new Game(scene, data, seed);
			game.Run(Console.In);
			return 0;
		}
	}
}
