using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;

namespace Game.Tests
{
	/// <summary>A designer's tool or a scene started as Host starts it with an argument: the editor's play mode, working in
	/// the project folder (the build output). What the run writes there (conversations, folders, QuestObjectives.txt,
	/// screenplays, quest reports) is removed afterwards, so that every test sees the project as it was built.</summary>
	public abstract class ToolTest : HostTest
	{
		static readonly string Project = AppContext.BaseDirectory;
		/// <summary>
		/// Taken when the test object is constructed, before the test runs, so that Dispose deletes
		/// only what the run added.
		/// </summary>
		readonly HashSet<string> m_before = new HashSet<string>(Entries());
		readonly string m_workingFolder = Directory.GetCurrentDirectory();

		static IEnumerable<string> Entries() { return Directory.EnumerateFileSystemEntries(Project, "*", SearchOption.AllDirectories); }

		protected string Start(string scene)
		{
			Game = new Player(Log, scene, true);
			return Do("wait 0.1");
		}

		/// <summary>Runs "Main Game" as the designer does before opening the editor: it writes QuestObjectives.txt.</summary>
		protected void RunMainGame()
		{
			Start("Main Game");
			Restart();
		}

		public override void Dispose()
		{
			base.Dispose();
			// Longest paths come first, so entries inside a new folder are deleted before the
			// folder itself.
			foreach (string entry in Entries().Where(e => !m_before.Contains(e)).OrderByDescending(e => e.Length))
			{
				if (File.Exists(entry)) File.Delete(entry);
				else if (Directory.Exists(entry)) Directory.Delete(entry, true);
			}
			// Relative reads such as "The Interview.txt" depend on the current folder, so it is
			// put back for the next test.
			Directory.SetCurrentDirectory(m_workingFolder);
		}
	}
}
