using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>A clean host for each test: no objects, time at zero, empty saved settings.</summary>
	public abstract class Fresh : IDisposable
	{
		protected Fresh()
		{
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".json"));
			Host.Reset();
			PlayerPrefs.DeleteAll();
			Start.SceneTable.Register();
		}

		public virtual void Dispose() { Host.Reset(); }
	}
}
