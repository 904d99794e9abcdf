using System;
using System.IO;

namespace Host
{
	/// <summary>
	/// Starts the game: builds the persistent objects, loads the main menu and runs one typed
	/// command a line from standard input until "quit" or the end of input.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string prefs = Path.Combine(Directory.GetCurrentDirectory(), "game.prefs");
			bool free = false;
			bool amazon = false;
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--prefs": prefs = args[++i]; break;
					case "--free": free = true; break;
					case "--amazon": amazon = true; break;
					default: Console.Error.WriteLine("usage: Host [--prefs FILE] [--free] [--amazon]"); return 2;
				}
			}

			Scenes.start(prefs, free, amazon);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!Player.run(line))
				{
					break;
				}
			}
			Player.quit();
			return 0;
		}
	}
}
