// The start: does the Unity player's part. It sets the engine going, runs frames and takes typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	public class Player
	{
		readonly TextWriter m_log;

		public Player(TextWriter log)
		{
			m_log = log;
			EngineHost.Reset();
			EngineHost.LogMessage += (type, message) =>
			{
				if (type != LogType.Log) m_log.WriteLine("[" + type + "] " + message);
			};
		}

		public bool Quit { get; private set; }

		/// <summary>Runs one typed command and returns the screen after it.</summary>
		public string Execute(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return Screen();
			string argument = words.Length > 1 ? words[1] : "";
			switch (words[0].ToLowerInvariant())
			{
				case "wait":
					EngineHost.Run(float.Parse(argument, CultureInfo.InvariantCulture));
					break;
				case "quit":
					Quit = true;
					break;
				default:
					return "unknown command: " + words[0] + "\n";
			}
			if (EngineHost.QuitRequested) Quit = true;
			return Screen();
		}

		public string Screen()
		{
			var sb = new StringBuilder();
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "== scene: {0}   time: {1:F2}s", SceneManager.GetActiveScene().name ?? "(none)", Time.time));
			return sb.ToString();
		}
	}
}
