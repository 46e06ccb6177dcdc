using System;

namespace GamePlayer
{
	/// <summary>
	/// `dotnet run --project player -- [--prefs FILE] [--www DIR]`: builds the main scene, then
	/// reads one command a line from standard input.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string prefs = null;
			string www = null;
			for (int i = 0; i < args.Length - 1; i++)
			{
				if (args[i] == "--prefs")
				{
					prefs = args[i + 1];
				}
				else if (args[i] == "--www")
				{
					www = args[i + 1];
				}
			}
			var player = new Player();
			player.Boot(prefs, www);
			string line;
			while (!player.Quit && (line = Console.ReadLine()) != null)
			{
				player.Execute(line);
			}
			player.End();
			return 0;
		}
	}
}
