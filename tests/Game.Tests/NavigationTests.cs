/*
 * Walks season and level select, pause, what follows a finished round, and the editions with their
 * ads. progress() seeds base64 "score;stars;complete;0" strings. levelButton, drawn and locked
 * read the select panels' element tree. loadingScreen() gathers every line shown during a fade,
 * and round() plays the second level to its finish window. Ad and game-service calls are read from
 * MonetizationSystem.Records and AGSClient.Records, which the checking tests clear first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Host;
using Velralix.Monetization;

/// <summary>
/// Season and level select, what follows a level (next, restart, seasons, pause), and the editions
/// and ads.
/// </summary>
public class NavigationTests : GameTest
{
	/// <summary>Saved progress before the start: level name and "score;stars;complete;0".</summary>
	void progress(params string[] levels)
	{
		// Even indices are level names and odd ones are plain progress strings, which are
		// base64-encoded before they are stored.
		PlayerPrefs.FilePath = m_prefs;
		for (int i = 0; i < levels.Length; i += 2)
		{
			PlayerPrefs.SetString(levels[i], GKitUtils.ToBase64String(levels[i + 1]));
		}
		PlayerPrefs.Save();
	}

	/// <summary>The level button of the panel on screen, by its index in the season.</summary>
	static GuiElement levelButton(string season, int index)
	{
		// m_name is the button's index within its season, while the GameObject's name is the level
		// number across seasons. For example, city's index 0 is named 4. First throws if no child
		// matches.
		return GuiManager.getInstance().getElement(season + "_levels").m_children.First(child => child.m_name == index.ToString());
	}

	static bool drawn(GuiElement element, string child)
	{
		// True when the named child's renderer is enabled. Stars and the level picture are shown
		// or hidden this way.
		return element.transform.Find(child).GetComponent<Renderer>().enabled;
	}

	static bool locked(string season)
	{
		// The season's user object is its lock, drawn for a locked season.
		return GuiManager.getInstance().getElement(season).m_userObject.GetComponent<Renderer>().enabled;
	}

	// ------------------------------------------------------------------ season and level select

	[Fact]
	public void SeasonsAndLevelsShowProgressAndAnOpenLevelLoadsWithItsNumberAndHighScore()
	{
		// Level 1 is done with 1500 and 2 stars, and level 2 is open. So village is unlocked,
		// while city and forest are locked.
		progress("village_level_01", "1500;2;1;0", "village_level_02", "0;0;1;0");
		start();
		play("wait 2", "press but_play", "wait 3");
		Assert.False(locked("village"));
		Assert.True(locked("city"));
		Assert.True(locked("forest"));

		// A locked season only shakes its lock.
		play("press city", "wait 0.1");
		Assert.True(GuiManager.getInstance().getElement("city").m_userObject.GetComponent<ScaleController>().enabled);
		play("wait 1");
		Assert.Contains("city", shown());
		// No level panel opened, so no index button named "0" shows.
		Assert.DoesNotContain("0", shown());
		// A lock set to end on its dip goes back to its size and shakes again.
		ScaleController forest = GuiManager.getInstance().getElement("forest").m_userObject.GetComponent<ScaleController>();
		// With m_isDownEnd set, the shake ends on its dip. Within 4 s the controller restores the
		// scale and disables itself, and a further press starts it again.
		forest.m_isDownEnd = true;
		Vector3 rest = forest.transform.localScale;
		play("press forest", "wait 4");
		Assert.False(forest.enabled);
		Assert.Equal(rest, forest.transform.localScale);
		play("press forest", "wait 0.1");
		Assert.True(forest.enabled);

		play("press village", "wait 1");
		GuiElement first = levelButton("village", 0);
		GuiElement second = levelButton("village", 1);
		GuiElement third = levelButton("village", 2);
		// Button names are the level numbers 1 to 3, and the first city button continues at 4.
		Assert.Equal(new[] { "1", "2", "3" }, new[] { first, second, third }.Select(b => b.name));
		Assert.Equal(new[] { "text_but_numLevel: 1", "text_but_numLevel: 2", "text_but_numLevel: 3" }, shown().Where(s => s.StartsWith("text_but")));
		Assert.Equal("4", levelButton("city", 0).name);
		// Index 3 is past the three village levels, so its button is inactive.
		Assert.False(levelButton("village", 3).gameObject.activeSelf);
		// Two stars: star02_active is drawn, and star03 shows only as inactive. Level 2 is open
		// but unplayed: it has no active star and still takes clicks. Level 3 is not open, so its
		// collider is off and its picture is drawn.
		Assert.True(drawn(first, "star02_active") && !drawn(first, "star03_active") && drawn(first, "star03_inactive"));
		Assert.True(drawn(second, "star01_inactive") && !drawn(second, "star01_active"));
		Assert.True(second.GetComponent<Collider>().enabled);
		Assert.False(third.GetComponent<Collider>().enabled);
		Assert.True(drawn(third, "picture"));
		Assert.False(drawn(first, "picture"));

		// A level not yet open does not load.
		play("press 2", "wait 1");
		Assert.Equal(Scenes.Location, Application.loadedLevelName);

		play("press 0");
		// During the fade, the loading screen shows the level number, the saved 1500 and the
		// high-score label.
		List<string> loading = loadingScreen();
		Assert.Contains("text_level: Level 1", loading);
		Assert.Contains("text_rhs: 1500", loading);
		Assert.Contains("text_hs: High score", loading);
		Assert.Equal("village_level_01", Application.loadedLevelName);
		Assert.DoesNotContain("fade", shown());
	}

	[Fact]
	public void BackLeavesTheLevelsForTheSeasonsAndTheSeasonsForTheMainMenu()
	{
		// Each Back goes one step: from the levels panel to the seasons, where no level buttons
		// show, then from the seasons to the main menu scene.
		start();
		toSeason("village");
		play("press but_back", "wait 1");
		Assert.Contains("village", shown());
		Assert.DoesNotContain("0", shown());
		play("press but_back", "wait 3");
		Assert.Equal(Scenes.MainMenu, Application.loadedLevelName);
		Assert.Contains("but_play", shown());
	}

	[Fact]
	public void AnOpenSeasonOpensTheLastLevelOfTheSeasonBefore()
	{
		// Only city level 1 is seeded. Village loads with levels 1 and 3 complete and level 2 at
		// 0, and forest stays shut. The same village level 3 value holds after a restart.
		progress("city_level_01", "0;0;1;0");
		start();
		LevelSystem.BundleInfo village = LevelSystem.getInstance().getBundle("village");
		Assert.Equal(new[] { 1, 0, 1 }, village.m_levels.Select(level => level.m_levelComplete));
		Assert.True(LevelSystem.getInstance().getBundle("city").m_isOpened);
		Assert.False(LevelSystem.getInstance().getBundle("forest").m_isOpened);
		restart();
		Assert.Equal(1, LevelSystem.getInstance().getBundle("village").m_levels[2].m_levelComplete);
	}

	// ------------------------------------------------------------------ pause and after a level

	[Fact]
	public void PauseStopsPlayAndSoundsAndResumeBringsThemBack()
	{
		// Pause sets timeScale to 0.0001, not 0, and stops a playing explosion sound. Resume
		// returns timeScale to 1, and the same AudioSource plays again.
		start();
		toLevel(0);
		play("press but_meet_out", "wait 1", "click 512 105", "press but_boom", "wait 0.1");
		// Picks an explosion SoundSource whose AudioSource exists and is playing 0.1 s after BOOM.
		AudioSource explosion = Object.FindObjectsOfType<SoundSource>().First(s => s.m_name == "explosion" && s.m_audioSource && s.m_audioSource.isPlaying).m_audioSource;

		play("press but_pause", "wait 1");
		Assert.True(StateListener.getInstance().isPause());
		Assert.Equal(0.0001f, Time.timeScale);
		Assert.False(explosion.isPlaying);
		Assert.Contains("restart_menu", shown());
		Assert.DoesNotContain("but_boom", shown());

		// The pause option toggle is stored in PlayerPrefs as pause_option_enabled = 1.
		play("press but_pause_option");
		Assert.Equal(1, PlayerPrefs.GetInt("pause_option_enabled", 0));
		play("press but_play", "wait 1");
		Assert.True(StateListener.getInstance().isPlay());
		Assert.Equal(1f, Time.timeScale);
		Assert.True(explosion.isPlaying);
		Assert.DoesNotContain("menu_pause", shown());
		Assert.Contains("but_boom", shown());
	}

	/// <summary>Every line shown while the loading screen comes and goes.</summary>
	List<string> loadingScreen()
	{
		List<string> lines = new List<string>();
		// Waits until something has been collected and then until the fade goes, capped at 300 ×
		// 0.02 s = 6 s. Every line from each frame with the fade is appended, so repeated lines
		// are kept.
		for (int i = 0; i < 300 && (lines.Count == 0 || shown().Contains("fade")); i++)
		{
			play("wait 0.02");
			if (shown().Contains("fade"))
			{
				lines.AddRange(shown());
			}
		}
		return lines;
	}

	/// <summary>A round on the untutored second level that ends with every bomb spent.</summary>
	void round()
	{
		// The click coordinates are screen pixels fitted to the second level's layout. The 20 s
		// wait lets the blast and the round end play out.
		play("press but_dynamite", "click 589 59", "wait 0.5", "click 481 59", "wait 0.5", "press but_bomb", "click 714 59",
			"press but_powder", "click 648 59", "press but_boom", "wait 20");
		Assert.Contains("level_finish", shown());
	}

	[Fact]
	public void AfterALevelRestartSeasonsAndNextLoadWhatTheySay()
	{
		// Village levels 2 and 3 are open, so Next has a level to load.
		progress("village_level_02", "0;0;1;0", "village_level_03", "0;0;1;0");
		start();
		toSeason("village");
		play("press 1", "wait 3");
		round();
		// Keeps the old StateListener. After the restart it reads false, because a Unity object
		// destroyed with its scene converts to false.
		StateListener played = StateListener.getInstance();
		play("press restart_menu", "wait 3");
		Assert.Equal("village_level_02", Application.loadedLevelName);
		Assert.False(played);
		Assert.True(StateListener.getInstance().isPlay());
		Assert.DoesNotContain("level_finish", shown());

		round();
		play("press but_seasons_finish", "wait 3");
		Assert.Equal(Scenes.Location, Application.loadedLevelName);

		play("press village", "wait 1", "press 1", "wait 3");
		round();
		// Next after level 2 shows Level 3 on the loading screen and loads village_level_03.
		play("press but_next");
		Assert.Contains("text_level: Level 3", loadingScreen());
		Assert.Equal("village_level_03", Application.loadedLevelName);
		Assert.True(StateListener.getInstance().isPlay());
	}

	[Fact]
	public void RestartFromThePauseMenuReloadsTheLevel()
	{
		start();
		toLevel(0);
		// The click at 512, 105 places the selected bomb, whose blast makes the score nonzero.
		play("press but_meet_out", "wait 1", "click 512 105", "press but_boom", "wait 1");
		Assert.NotEqual("score: 0", shown().First(line => line.StartsWith("score")));
		play("press but_pause", "wait 1", "press restart_menu");
		// A restart fades without the loading labels.
		Assert.DoesNotContain(loadingScreen(), line => new[] { "text_level", "text_loading", "text_hs", "text_rhs" }.Any(line.StartsWith));
		Assert.Equal("village_level_01", Application.loadedLevelName);
		Assert.Contains("score: 0", shown());
		Assert.Equal(1f, Time.timeScale);
		Assert.True(StateListener.getInstance().isPlay());
	}

	// ------------------------------------------------------------------ editions and ads

	[Fact]
	public void SkipLevelPlaysARewardedAdAndThenOpensAndLoadsTheNextLevel()
	{
		// Skip plays the rewarded ad (show, complete, hide) and then loads the next level without
		// an interstitial. After the restart, the village levels read 1, 1, 0.
		MonetizationSystem.Records.Clear();
		start();
		toLevel(0);
		play("press but_meet_out", "wait 1", "press but_skip");
		Assert.Equal(new[] { "show Incentivized", "complete Incentivized", "hide Incentivized" }, MonetizationSystem.Records);
		play("wait 3");
		Assert.Equal("village_level_02", Application.loadedLevelName);
		Assert.DoesNotContain("show Interstitial", MonetizationSystem.Records);

		restart();
		Assert.Equal(new[] { 1, 1, 0 }, LevelSystem.getInstance().getBundle("village").m_levels.Select(level => level.m_levelComplete));
	}

	[Fact]
	public void SkipOnTheLastLevelOfTheLastSeasonStays()
	{
		// Forest level 3 has no level after it, so Skip keeps that level loaded and in play.
		progress("forest_level_01", "0;0;1;0", "forest_level_03", "0;0;1;0");
		start();
		toSeason("forest");
		play("press 2", "wait 3", "press but_skip", "wait 3");
		Assert.Equal("forest_level_03", Application.loadedLevelName);
		Assert.True(StateListener.getInstance().isPlay());
	}

	[Fact]
	public void FreeEditionHasItsLevelCountsAndAFullScreenAdOnEachNewLevel()
	{
		// In the free edition, village shows two levels and a free-edition picture, and city's
		// first button is level 3. Each newly entered level shows one interstitial. Reaching the
		// main menu leaves a hide as the last record.
		MonetizationSystem.Records.Clear();
		start(free: true);
		toSeason("village");
		Assert.True(levelButton("village", 1).gameObject.activeSelf);
		Assert.False(levelButton("village", 2).gameObject.activeSelf);
		Assert.Contains("pic_free_village", shown());
		Assert.Equal("3", levelButton("city", 0).name);

		play("press 0", "wait 1");
		Assert.Equal("village_level_01", Application.loadedLevelName);
		Assert.Equal(new[] { "show Interstitial" }, MonetizationSystem.Records);
		// The free edition holds the loading screen a while on the new level.
		Assert.Contains("text_level: Level 1", shown());

		play("wait 3", "press but_meet_out", "wait 1", "press but_pause", "wait 1", "press restart_menu", "wait 3");
		// Restarting the same level adds no interstitial, so the count stays at 1.
		Assert.Equal(1, MonetizationSystem.Records.Count(entry => entry == "show Interstitial"));

		play("press but_skip", "wait 4");
		Assert.Equal("village_level_02", Application.loadedLevelName);
		// The level reached by Skip adds the second interstitial.
		Assert.Equal(2, MonetizationSystem.Records.Count(entry => entry == "show Interstitial"));

		play("press but_pause", "wait 1", "press but_seasons", "wait 2", "press but_back", "wait 3");
		Assert.Equal(Scenes.MainMenu, Application.loadedLevelName);
		Assert.Equal("hide Interstitial", MonetizationSystem.Records.Last());
	}

	[Fact]
	public void AmazonEditionReportsToItsGameService()
	{
		// With the amazon flag, leaving a level for the seasons reports a score to AGSClient and
		// records nothing on the Play Games side.
		AGSClient.Records.Clear();
		GooglePlayGames.PlayGamesPlatform.Records.Clear();
		start(amazon: true);
		toLevel(0);
		play("press but_meet_out", "wait 1", "press but_pause", "wait 1", "press but_seasons", "wait 3");
		Assert.Equal(Scenes.Location, Application.loadedLevelName);
		Assert.Contains(AGSClient.Records, entry => entry.StartsWith("score "));
		Assert.Empty(GooglePlayGames.PlayGamesPlatform.Records);
	}
}
