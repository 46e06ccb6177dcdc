using System;
using System.IO;
using GamePlayer;
using UnityEngine;
using Xunit;

// The tests share the engine's static state: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Drives the player in-process as a user would, capturing what it prints.</summary>
	public sealed class Session : IDisposable
	{
		private readonly StringWriter _output = new StringWriter();
		public readonly Player Player = new Player();
		public readonly string PrefsPath;

		public Session(string prefsPath = null, string wwwRoot = null)
		{
			PrefsPath = prefsPath ?? Path.Combine(Path.GetTempPath(), "cats-" + Guid.NewGuid().ToString("N") + ".prefs");
			Engine.Output = _output;
			UnityEngine.Random.InitState(7);
			Player.Boot(PrefsPath, wwwRoot);
		}

		/// <summary>Runs the commands, one a line, and returns what they printed.</summary>
		public string Run(params string[] commands)
		{
			int start = _output.GetStringBuilder().Length;
			foreach (var command in commands)
			{
				Player.Execute(command);
			}
			return _output.ToString().Substring(start);
		}

		public string Output
		{
			get { return _output.ToString(); }
		}

		/// <summary>Whether an active object of that name is on the screen.</summary>
		public bool Shows(string name)
		{
			try
			{
				Player.Find(name);
				return true;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}

		public IProfile Profile
		{
			get { return ServiceLocator.Instance.Profile; }
		}

		/// <summary>Quits and starts again on the same prefs file.</summary>
		public Session Restart()
		{
			Run("quit");
			return new Session(PrefsPath);
		}

		/// <summary>
		/// A saved game past the tutorial (three searches, steps 0 to 3 done, comics seen) with the
		/// first cats of location 0, started again: the world map then enters location 0 or, with
		/// location 1 open, shows itself.
		/// </summary>
		public static Session AfterTutorial(int cats = 3, bool location1Open = false)
		{
			var s = new Session();
			for (int i = 0; i <= 3; i++)
			{
				PlayerPrefs.SetInt("Tutorial Step " + i, 1);
			}
			for (int i = 0; i <= 5; i++)
			{
				PlayerPrefs.SetInt("ALOG-Step-" + i, 1);
			}
			PlayerPrefs.SetInt("Search Times", 3);
			PlayerPrefs.SetInt("Comic Seen", 1);
			PlayerPrefs.SetInt("Map Comic Shown", 1);
			for (int c = 0; c < cats; c++)
			{
				s.Profile.UnlockCat(0, c);
			}
			if (location1Open)
			{
				s.Profile.UnlockLocation(1);
			}
			return s.Restart();
		}

		public void Dispose()
		{
			Engine.Output = Console.Out;
		}
	}
}
