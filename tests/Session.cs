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

		public Session(string prefsPath = null)
		{
			PrefsPath = prefsPath ?? Path.Combine(Path.GetTempPath(), "cats-" + Guid.NewGuid().ToString("N") + ".prefs");
			Engine.Output = _output;
			UnityEngine.Random.InitState(7);
			Player.Boot(PrefsPath);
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

		public void Dispose()
		{
			Engine.Output = Console.Out;
		}
	}
}
