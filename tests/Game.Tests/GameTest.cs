using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Host;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game the way the host does, with its own PlayerPrefs file, and drives it
/// with the host's typed commands.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly List<string> m_log = new List<string>();
	protected readonly string m_prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".prefs");

	/// <summary>A fresh start of the game, as `dotnet run --project examples/Host` does.</summary>
	protected void start(bool free = false, bool amazon = false)
	{
		EngineLoop.Output = m_log.Add;
		Scenes.start(m_prefs, free, amazon);
	}

	/// <summary>Quits (PlayerPrefs written) and starts again on the same PlayerPrefs file.</summary>
	protected void restart(bool free = false, bool amazon = false)
	{
		Player.quit();
		start(free, amazon);
	}

	/// <summary>Runs the host's typed commands, one a line.</summary>
	protected void play(params string[] commands)
	{
		foreach (string command in commands)
		{
			Player.run(command);
		}
	}

	/// <summary>A click at the screen point of a world point.</summary>
	protected void clickAt(float x, float y)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
		play(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}", screen.x, screen.y));
	}

	/// <summary>The visible GUI elements, as the host's show command lists them.</summary>
	protected List<string> shown()
	{
		return Player.show().Split('\n').Skip(1).ToList();
	}

	/// <summary>From the main menu (logo gone) to the level select of a season.</summary>
	protected void toSeason(string season)
	{
		play("wait 2", "press but_play", "wait 3", "press " + season, "wait 1");
	}

	/// <summary>From a fresh start into a level of the first season, index counted from 0.</summary>
	protected void toLevel(int index)
	{
		toSeason("village");
		play("press " + index, "wait 3");
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		File.Delete(m_prefs);
	}
}
