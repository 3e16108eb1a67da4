using System;
using System.IO;
using Host;

namespace Tests
{
	/// <summary>A game played through the host in this process, its console output kept.</summary>
	public sealed class Session : IDisposable
	{
		readonly StringWriter output = new StringWriter();
		readonly TextWriter saved;
		readonly bool ownData;

		public readonly Game Game;
		public readonly string Data;

		public Session(string scene, int seed = 1, string data = null)
		{
			saved = Console.Out;
			Console.SetOut(output);
			ownData = data == null;
			Data = data ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			Game = new Game(scene, Data, seed);
		}

		public string Output { get { return output.ToString(); } }

		/// <summary>Runs host commands, one a line, and returns what they printed.</summary>
		public string Do(params string[] lines)
		{
			int start = output.GetStringBuilder().Length;
			foreach (string line in lines) {
				Game.Execute(line);
			}
			return output.ToString().Substring(start);
		}

		public void Dispose()
		{
			Console.SetOut(saved);
			if (ownData && Directory.Exists(Data)) {
				Directory.Delete(Data, true);
			}
		}
	}
}
