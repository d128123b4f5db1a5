using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var player = new Player(Console.Error);
			Console.Write(player.Screen());
			string line;
			while (!player.Quit && (line = Console.ReadLine()) != null)
			{
				Console.Write(player.Execute(line));
			}
			UnityEngine.EngineHost.Reset();
			return 0;
		}
	}
}
