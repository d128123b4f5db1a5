using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			// An argument names the scene to start as a designer does in the editor's play mode ("ConversationEditor", ...).
			var player = args.Length > 0 ? new Player(Console.Error, args[0], true) : new Player(Console.Error);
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
