/*
 * Drives the main menu with scripted input and checks the game state that results. Each test calls
 * start(), sometimes with an edition flag, then feeds commands such as wait, press and click to
 * play(), and reads the visible element names and texts from shown(). restart() runs the game
 * again, so values written while leaving are read back. Values written to PlayerPrefs before
 * start() act as saved progress. walkLeft and drag turn slider moves into pointer input: repeated
 * clicks beside the knob, or a press, move and release spread over three frames.
 */
using UnityEngine;
using Xunit;
using GooglePlayGames;
using Velralix;

/// <summary>
/// The main menu: the start, options (volume sliders, reset game), the side screens, and what
/// survives a restart.
/// </summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// Goes from the menu to level select and back, so the menu scene loads a second time while the
	/// persistent systems from the first load still exist. The second load must keep one of each
	/// system, keep the menu music playing, and leave the fade element with the same children.
	/// </summary>
	[Fact]
	public void SceneLoadsKeepOneOfEachPersistentSystem()
	{
		start();
		play("wait 2", "press but_play", "wait 3", "press but_back");
		// Polls in 0.1 s steps, at most 50 times (5 s), until the menu scene is the loaded level.
		// The loop does not fail on its own if the scene never arrives; the asserts after it do.
		for (int i = 0; i < 50 && Application.loadedLevelName != "main_menu"; i++)
		{
			play("wait 0.1");
		}
		// The logo shows once a run, not on every load of the menu.
		Assert.DoesNotContain("screen_logo", shown());
		// Lets the menu finish appearing before the play button is expected on screen.
		play("wait 2");
		Assert.Contains("but_play", shown());
		Assert.Single(Object.FindObjectsOfType<GameStart>());
		Assert.Single(Object.FindObjectsOfType<LevelSystem>());
		Assert.Single(Object.FindObjectsOfType<SaveSystem>());
		Assert.Single(Object.FindObjectsOfType<SoundManager>());
		// The predicate form of Single: exactly one AudioSource in the scene is the menu track,
		// and it is playing.
		Assert.Single(Object.FindObjectsOfType<AudioSource>(), music => music.name == "music_menu" && music.isPlaying);
		// The captured log of the run must have no line reporting a duplicate singleton.
		Assert.DoesNotContain(m_log, line => line.Contains("duplicate singleton"));
		// The reload must leave the fade element with its 4 children.
		Assert.Equal(4, GuiManager.getInstance().getElement("fade").m_children.Count);

		// A second copy of the level system, as from a scene that holds one, goes at once.
		EngineLoop.Build(() => new GameObject("core").AddComponent<LevelSystem>());
		// One short wait gives the new component its first frames, in which it must remove itself.
		play("wait 0.1");
		Assert.Single(Object.FindObjectsOfType<LevelSystem>());
	}

	/// <summary>
	/// A player types a slider drag as clicks on the knob's left edge: each click moves the knob
	/// to the pointer.
	/// </summary>
	[Fact]
	public void OptionsSlidersSetTheVolumesShowMuteAndAreSavedOnQuit()
	{
		// Both sliders start at their default volumes. Fifteen steps drive music to the bottom of
		// its row, while three steps leave sound between 0.6 and 0.9. Music therefore shows its
		// mute sign and sound does not.
		start();
		play("wait 2", "press but_options", "wait 2");
		Assert.Contains("text_option: Options", shown());
		Assert.DoesNotContain("but_play", shown());

		// Fifteen steps are more than the row needs, so music ends clamped at 0. The asserts after
		// this read both the manager's value and the playing AudioSource.
		walkLeft("sbut_music", 15);
		walkLeft("sbut_sound", 3);
		Assert.Equal(0f, SoundManager.getInstance().getMusicVolume());
		Assert.Equal(0f, GameObject.Find("music_menu").GetComponent<AudioSource>().volume);
		Assert.Contains("mute_volume_music", shown());
		// The exact sound value depends on the knob's width in pixels, so it is read here and
		// compared after the restart instead of being fixed in the test.
		float sound = SoundManager.getInstance().getSoundVolume();
		Assert.InRange(sound, 0.6f, 0.9f);
		Assert.DoesNotContain("mute_volume_sound", shown());

		// The values must come back from what was stored when the game was left.
		restart();
		play("wait 2");
		Assert.Equal(0f, SoundManager.getInstance().getMusicVolume());
		// The restored sound slider must hold exactly the value read before the restart.
		Assert.Equal(sound, GuiManager.getInstance().getElement("sbut_sound").m_buttonComponent.m_sliderValue);
		// m_isEnabledSign is the mute sign, and music is at 0, so it must be on.
		Assert.True(GuiManager.getInstance().getElement("sbut_music").m_buttonComponent.m_isEnabledSign);
	}

	/// <summary>
	/// A held slider stays pressed when the pointer leaves it: the knob follows, clamped to the
	/// ends of its row, and the mute sign follows the value both ways.
	/// </summary>
	[Fact]
	public void DraggedSliderFollowsThePointerClampedToItsRow()
	{
		// The knob's parent is the slider row. Its screen centre is the reference point for both
		// drags.
		start();
		play("wait 2", "press but_options", "wait 2");
		BL_Button knob = GuiManager.getInstance().getElement("sbut_sound").m_buttonComponent;
		Vector3 row = Camera.main.WorldToScreenPoint(knob.transform.parent.position);

		// 400 px left of the row centre is past the row's left end, so the knob clamps there.
		// Sound reads 0 and the mute sign turns on.
		drag(knob, row.x - 400);
		Assert.Equal(0f, SoundManager.getInstance().getSoundVolume());
		Assert.True(knob.m_isEnabledSign);

		// Dragging back to the row centre gives half volume (0.5 to three decimals) and turns the
		// mute sign off. The knob itself must sit at the centre, to one decimal of a pixel.
		drag(knob, row.x);
		Assert.Equal(0.5f, SoundManager.getInstance().getSoundVolume(), 3);
		Assert.False(knob.m_isEnabledSign);
		Assert.Equal(row.x, Camera.main.WorldToScreenPoint(knob.transform.position).x, 1);
	}

	/// <summary>
	/// Seeds saved progress and checks both answers of the reset dialog. No must keep everything.
	/// Yes must clear the stars, the achievement, the bomb counter and the briefing. After Yes the
	/// first level stays open and the second is locked again.
	/// </summary>
	[Fact]
	public void ResetGameAsksAndOnlyYesWipesProgressAchievementsAndBriefing()
	{
		// Points PlayerPrefs at this test's own file, so start() reads these seeded values.
		PlayerPrefs.FilePath = m_prefs;
		// Progress is "score;stars;complete;0" stored as base64. Here level 1 is complete with 700
		// and 3 stars, and level 2 is open with no score.
		PlayerPrefs.SetString("village_level_01", GKitUtils.ToBase64String("700;3;1;0"));
		PlayerPrefs.SetString("village_level_02", GKitUtils.ToBase64String("0;0;1;0"));
		PlayerPrefs.SetInt("achiev_FastMan", 1);
		PlayerPrefs.SetInt("explodeBombs", 40);
		PlayerPrefs.SetInt("numBriefingComplete", 1);
		PlayerPrefs.Save();

		start();
		play("wait 2", "press but_options", "wait 2", "press but_reset_game", "wait 2");
		Assert.Contains("text_reset1: Reset the game?", shown());
		Assert.Contains("but_yes", shown());
		// The confirm dialog replaces the options panel, so the music slider is hidden while it
		// shows.
		Assert.DoesNotContain("sbut_music", shown());

		play("press but_no", "wait 2");
		Assert.Contains("sbut_music", shown());
		Assert.DoesNotContain("but_yes", shown());
		// The same bundle object is read after No and again after Yes, so both sets of asserts
		// check the same level entries.
		LevelSystem.BundleInfo village = LevelSystem.getInstance().getBundle("village");
		Assert.Equal(3, village.m_levels[0].m_starCount);
		Assert.True(ScoreSystem.getInstance().getAchievement("FastMan").isEarned());
		Assert.Equal(1, SaveSystem.getInstance().getNumBriefingComplete());

		play("press but_reset_game", "wait 2", "press but_yes", "wait 2");
		Assert.Contains("but_reset_game", shown());
		// After Yes the kept stars drop to 0, the first level stays open (complete 1), and the
		// second level closes (complete 0).
		Assert.Equal(0, village.m_levels[0].m_starCount);
		Assert.Equal(1, village.m_levels[0].m_levelComplete);
		Assert.Equal(0, village.m_levels[1].m_levelComplete);
		Assert.False(ScoreSystem.getInstance().getAchievement("FastMan").isEarned());
		AchievementData data = AchievementData.getInstance();
		Assert.Equal(0, data.getCountFromData(data.m_explodeBombIndex));
		Assert.Equal(0, SaveSystem.getInstance().getNumBriefingComplete());
	}

	/// <summary>
	/// Clears the recorded URL, promotion and play-games calls first, so each list holds only this
	/// test's calls, in order.
	/// </summary>
	[Fact]
	public void SideScreensCreditsPromotionOverlaysAndLinks()
	{
		Application.OpenedURLs.Clear();
		PromotionSystem.Records.Clear();
		PlayGamesPlatform.Records.Clear();
		start();

		play("wait 2", "press but_credits", "wait 1");
		Assert.Contains("credits_info: Credits", shown());
		Assert.Contains("but_back", shown());
		Assert.DoesNotContain("but_play", shown());
		play("press but_back", "wait 0.1");
		// 0.1 s after Back, the credits panel is still fading out (TO_INVISIBLE). After 2 s more,
		// the menu's play button is back.
		Assert.Equal(AlphaController.State.TO_INVISIBLE, GuiManager.getInstance().getElement("credits_info").GetComponent<AlphaController>().getState());
		play("wait 2");
		Assert.Contains("but_play", shown());
		Assert.DoesNotContain("credits_info: Credits", shown());

		// The promotion screen's interstitial button records one "complete". After Back, the
		// promotion button itself is no longer shown.
		play("press but_promotion", "wait 2", "press but_promotion_interstitial", "press but_back", "wait 2");
		Assert.Equal(new[] { "complete" }, PromotionSystem.Records);
		Assert.DoesNotContain("but_promotion", shown());

		// Of these four presses, two open game-service overlays and two open links.
		play("press but_achievements", "press but_leaderboards", "press but_share_twitter", "press but_get_full");
		Assert.Equal(2, PlayGamesPlatform.Records.Count);
		Assert.Equal("overlay achievements", PlayGamesPlatform.Records[0]);
		// Only the prefix of the leaderboard record is checked.
		Assert.StartsWith("overlay leaderboard ", PlayGamesPlatform.Records[1]);
		// The first link is the one opened from the promotion screen earlier in the test. The
		// share link and the full-version link follow it.
		Assert.Equal(new[] { "https://example.org/promoted-game",
			"http://api.addthis.com/oexchange/0.8/forward/twitter/offer?url=", "https://example.org/store/full" }, Application.OpenedURLs);
	}

	/// <summary>
	/// With the amazon flag, the same buttons record their overlays on AGSClient, and get-full
	/// opens that edition's store link.
	/// </summary>
	[Fact]
	public void AmazonEditionOpensItsOwnOverlaysAndStoreLink()
	{
		Application.OpenedURLs.Clear();
		AGSClient.Records.Clear();
		start(amazon: true);
		play("wait 2", "press but_achievements", "press but_leaderboards", "press but_get_full");
		Assert.Equal(new[] { "overlay achievements", "overlay leaderboards" }, AGSClient.Records);
		Assert.Equal(new[] { "https://example.org/amazon/full" }, Application.OpenedURLs);
	}

	/// <summary>
	/// Seeds 99 exploded bombs, so the first blast of the played briefing makes 100 and earns
	/// Exp100Bombs. It then records a 3-star win. After the restart, the achievement, the stars,
	/// the opened second level and the finished briefing must all still hold.
	/// </summary>
	[Fact]
	public void ProgressAchievementsAndBriefingSurviveARestart()
	{
		PlayerPrefs.FilePath = m_prefs;
		PlayerPrefs.SetInt("explodeBombs", 99);
		PlayerPrefs.Save();
		start();
		toLevel(0);
		// The first level's briefing played through; its blast is the 100th bomb.
		play("press but_meet_out", "wait 1", "press but_dynamite", "click 486 33", "press but_boom", "wait 5",
			"press but_powder", "click 648 33", "wait 1");
		Assert.True(ScoreSystem.getInstance().getAchievement("Exp100Bombs").isEarned());
		// As the round end records a won level.
		LevelSystem.getInstance().levelComplete(700, 3);

		// restart() loads everything again from what the first run stored.
		restart();
		play("wait 2");
		Assert.True(ScoreSystem.getInstance().getAchievement("Exp100Bombs").isEarned());
		LevelSystem.BundleInfo village = LevelSystem.getInstance().getBundle("village");
		Assert.Equal(3, village.m_levels[0].m_starCount);
		Assert.Equal(1, village.m_levels[1].m_levelComplete);
		toSeason("village");
		// "press 0" opens the first level. After its meet screen no brief_ step shows, because the
		// briefing was completed and saved.
		play("press 0", "wait 3", "press but_meet_out", "wait 1");
		Assert.Contains("but_boom", shown());
		Assert.DoesNotContain(shown(), line => line.StartsWith("brief_"));
	}

	/// <summary>Clicks just inside the knob's left edge, steps times.</summary>
	private void walkLeft(string knob, int steps)
	{
		// Reads the knob's screen position again on every step, since each click moves it. The
		// click coordinates are cut to whole pixels for the command string.
		for (int i = 0; i < steps; i++)
		{
			Vector3 at = Camera.main.WorldToScreenPoint(GuiManager.getInstance().getElement(knob).transform.position);
			play("click " + (int)(at.x - 16) + " " + (int)at.y);
		}
	}

	/// <summary>Presses the knob, moves off it while held, and lets go there.</summary>
	private void drag(BL_Button knob, float x)
	{
		// Three frames, in order: press on the knob, move to x 50 px above the knob while still
		// held, then release. Being off the row vertically checks that a held slider keeps
		// following the pointer.
		Vector3 at = Camera.main.WorldToScreenPoint(knob.transform.position);
		Input.SetMousePosition(at);
		Input.SetMouseButton(0, true);
		EngineLoop.Frame();
		// Only screen x and y matter for the pointer, so z is 0.
		Input.SetMousePosition(new Vector3(x, at.y + 50, 0));
		EngineLoop.Frame();
		Input.SetMouseButton(0, false);
		EngineLoop.Frame();
	}
}
