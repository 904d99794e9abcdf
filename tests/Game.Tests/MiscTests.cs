/*
 * Checks achievements, the first level's briefing, the level camera and a few persistent
 * components, using the same start, play and restart flow. prefs() seeds counters so that one
 * action crosses a threshold. Reports are read from AGSClient.Records, the achievement board's
 * counts from boardTexts(), and the current briefing step from briefing(). clickWorld() clicks the
 * screen point of a world point and then runs 0.3 s, so each placement settles before the next
 * command.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Achievements, the first level's briefing, the level camera and the small persistent components.
/// </summary>
public class MiscTests : GameTest
{
	// ------------------------------------------------------------------ achievements

	[Fact]
	public void CrossingThresholdsInPlayEarnsAchievementsOnTheBoardSavedAndReported()
	{
		// Each counter sits one short of its threshold (100 bombs, 100 glass, 150 rock). The
		// briefing is marked done, so no briefing steps interrupt the round.
		prefs("explodeBombs", 99, "glassBlockSmashed", 99, "rockBlockSmashed", 149, "numBriefingComplete", 1);
		AGSClient.Records.Clear();
		start(amazon: true);
		toLevel(0);
		play("press but_meet_out");
		// The blast from these two placements adds a bomb, a glass block and a rock block, so all
		// three thresholds are crossed at once.
		clickWorld(-1, -2);
		clickWorld(1.25f, -2);
		play("press but_boom");
		// boardTexts() runs 12 s and collects every new board count, so three achievements in a
		// row show 1/15, 2/15 and 3/15.
		List<string> boards = boardTexts(12);

		// Each is sent once, and the board shows them one after the other, oldest first.
		Assert.Equal(1, AGSClient.Records.Count(r => r == "achievement boom_land_100_bombs 100"));
		Assert.Contains("achievement boom_land_100_glass 100", AGSClient.Records);
		Assert.Contains("achievement boom_land_150_rock 100", AGSClient.Records);
		Assert.Equal(new[] { "1/15", "2/15", "3/15" }, boards);

		// After the restart, the earned flag comes from achiev_Exp100Bombs. Another blast must not
		// send that achievement a second time.
		restart(amazon: true);
		Assert.Equal(1, PlayerPrefs.GetInt("achiev_Exp100Bombs"));
		Assert.True(ScoreSystem.getInstance().getAchievement("Exp100Bombs").isEarned());
		toLevel(0);
		play("press but_meet_out");
		clickWorld(-1, -2);
		play("press but_boom", "wait 3");
		Assert.Equal(1, AGSClient.Records.Count(r => r == "achievement boom_land_100_bombs 100"));
	}

	/// <summary>
	/// The free edition's board total is 9, not 15. With only the bomb counter seeded, only the
	/// bomb achievement is reported.
	/// </summary>
	[Fact]
	public void FreeEditionLeavesOutThePaidAchievementsAndCountsOnlyItsOwn()
	{
		prefs("explodeBombs", 99, "numBriefingComplete", 1);
		AGSClient.Records.Clear();
		start(free: true, amazon: true);
		toLevel(0);
		play("press but_meet_out");
		clickWorld(-1, -2);
		play("press but_boom");

		// Six seconds are enough to see the single board count.
		Assert.Equal(new[] { "1/9" }, boardTexts(6));
		Assert.Equal(new[] { "achievement boom_land_100_bombs 100" }, AGSClient.Records.Where(r => r.StartsWith("achievement")));
	}

	[Fact]
	public void AFastFinishOfTheLastLevelEarnsFastManCompleteGameLevelsInARowAndStars()
	{
		// 98 stars and a row of 9 levels, together with the open third forest level (1 star kept),
		// set up four achievements for one quick win. They must arrive in this order: fast man,
		// complete, levels in a row, 100 stars.
		prefs("earnedStars", 98, "levelsInRow", 9);
		PlayerPrefs.SetString("forest_level_01", GKitUtils.ToBase64String("0;0;1;0"));
		PlayerPrefs.SetString("forest_level_03", GKitUtils.ToBase64String("0;1;1;0"));
		PlayerPrefs.Save();
		AGSClient.Records.Clear();
		start(amazon: true);
		toSeason("forest");
		// "press 2" is the third level button (index 2). The loaded scene name confirms which
		// level it opened.
		play("press 2", "wait 2");
		Assert.Equal("forest_level_03", Application.loadedLevelName);
		clickWorld(-1, -2);
		clickWorld(1, -2);
		play("press but_bomb");
		clickWorld(-3, -2);
		play("press but_powder");
		clickWorld(1, -1);
		play("press but_boom", "wait 8");

		Assert.Equal(new[] { "achievement boom_land_fast_man 100", "achievement boom_land_complete 100",
			"achievement boom_land_levels_row_1 100", "achievement boom_land_100_stars 100" },
			AGSClient.Records.Where(r => r.StartsWith("achievement")));
		// Only the stars beyond the level's kept best count: 3 earned, 1 kept.
		AchievementData data = AchievementData.getInstance();
		// 98 + (3 − 1) = 100.
		Assert.Equal(100, data.getCountFromData(data.m_starsIndex));
		// Leaving the level breaks the row.
		play("press but_seasons_finish");
		Assert.Equal(0, data.getCountFromData(data.m_levelsInRowIndex));
	}

	/// <summary>
	/// Delete resets achievements, counters and the current level's high score only while
	/// Application.platform is an editor. The first press, on the default platform, must change
	/// nothing.
	/// </summary>
	[Fact]
	public void DeleteKeyResetsAchievementsCountersAndTheLevelsHighScoreOnlyInTheEditor()
	{
		prefs("achiev_Exp100Bombs", 1, "explodeBombs", 120, "numBriefingComplete", 1);
		PlayerPrefs.SetString("village_level_01", GKitUtils.ToBase64String("500;2;1;0"));
		PlayerPrefs.Save();
		start();
		toLevel(0);
		Assert.Equal(500, LevelSystem.getInstance().getCurrentLevelInfo().m_highScore);
		play("press but_meet_out", "key Delete");
		Assert.True(ScoreSystem.getInstance().getAchievement("Exp100Bombs").isEarned());
		Assert.Equal(500, LevelSystem.getInstance().getCurrentLevelInfo().m_highScore);

		// Switching the platform to the Windows editor is what lets the next Delete take effect.
		Application.platform = RuntimePlatform.WindowsEditor;
		play("key Delete");
		Assert.False(ScoreSystem.getInstance().getAchievement("Exp100Bombs").isEarned());
		Assert.Equal(0, AchievementData.getInstance().getCountFromData(AchievementData.getInstance().m_explodeBombIndex));
		Assert.Equal(0, LevelSystem.getInstance().getCurrentLevelInfo().m_highScore);

		// The reset was written out: after the restart the achievement is still unearned and the
		// bomb counter reads 0.
		restart();
		Assert.False(ScoreSystem.getInstance().getAchievement("Exp100Bombs").isEarned());
		Assert.Equal(0, PlayerPrefs.GetInt("explodeBombs"));
	}

	/// <summary>
	/// Eleven destructions in the same moment build a combo of 11, which is enough for combo_1 but
	/// not for combo_2. One more destruction 1.5 s later falls outside the one-second window. It
	/// starts a new combo, and the recorded best stays 11.
	/// </summary>
	[Fact]
	public void DestructionsWithinASecondBuildAComboAndTheBestEarnsMasterCombo()
	{
		prefs("numBriefingComplete", 1);
		AGSClient.Records.Clear();
		start(amazon: true);
		toLevel(0);
		// Each update(true) call on the glass block's ComboScoreObject feeds one destruction into
		// the combo.
		ComboScoreObject score = GameObject.Find("glass_block").GetComponent<Block>().m_scoreObject;
		for (int i = 0; i < 11; i++)
		{
			score.update(true);
		}
		play("wait 1.5");
		score.update(true);

		AchievementData data = AchievementData.getInstance();
		Assert.Equal(11, data.getCountFromData(data.m_countComboIndex));
		Assert.Contains("achievement boom_land_combo_1 100", AGSClient.Records);
		Assert.DoesNotContain("achievement boom_land_combo_2 100", AGSClient.Records);
	}

	// ------------------------------------------------------------------ the briefing

	[Fact]
	public void FirstLevelBriefingFollowsPlaceBoomAndPowderAndIsSaved()
	{
		// Without numBriefingComplete seeded, the first level opens on meet_bomb and then walks
		// the steps: place, boom, and after the blast powder and place_powder. Finishing stores
		// the flag as 1, so the next run shows no steps.
		start();
		toLevel(0);
		Assert.Contains("meet_bomb", shown());
		Assert.Null(briefing());
		play("press but_meet_out");
		Assert.Equal("brief_place", briefing());
		clickWorld(-1, -2);
		Assert.Equal("brief_boom", briefing());
		// The step is gone while the blast runs. brief_powder appears only after the further 5 s
		// wait.
		play("press but_boom", "wait 1");
		Assert.Null(briefing());
		play("wait 5");
		Assert.Equal("brief_powder", briefing());
		play("press but_powder");
		Assert.Equal("brief_place_powder", briefing());
		clickWorld(1.25f, -2);
		Assert.Null(briefing());

		restart();
		Assert.Equal(1, PlayerPrefs.GetInt("numBriefingComplete"));
		toLevel(0);
		play("press but_meet_out", "wait 1");
		Assert.Null(briefing());
	}

	/// <summary>
	/// Restarting in the middle of the briefing reloads the level straight into play. The meet_bomb
	/// screen is skipped and the steps begin again at brief_place.
	/// </summary>
	[Fact]
	public void RestartInTheBriefingSkipsTheMeetScreenAndStartsTheStepsAgain()
	{
		start();
		toLevel(0);
		play("press but_meet_out");
		clickWorld(-1, -2);
		play("press but_restart", "wait 4");

		Assert.DoesNotContain("meet_bomb", shown());
		Assert.Equal("brief_place", briefing());
		Assert.True(StateListener.getInstance().isPlay());
	}

	// ------------------------------------------------------------------ the camera

	[Fact]
	public void KeysAndWheelMoveTheCameraInsideItsLimitsWithTheBackgroundAndBlastsShakeIt()
	{
		// Arrow keys move the camera, and the background moves half as far. Twenty more presses
		// stop the camera with its centre over the stone column's left edge.
		start();
		toLevel(0);
		play("press but_meet_out");
		Transform cam = Camera.main.transform;
		Transform background = GameObject.Find("background").transform;
		float camX = cam.position.x;
		float backgroundX = background.position.x;

		play("key LeftArrow");
		Assert.True(cam.position.x < camX);
		// Half the camera's move: a camera step of −1 moves the background −0.5.
		Assert.Equal((cam.position.x - camX) * 0.5f, background.position.x - backgroundX, 3);
		for (int i = 0; i < 20; i++)
		{
			play("key LeftArrow");
		}
		// The centre stays over the blocks.
		Assert.Equal(GameObject.Find("stone_column").GetComponent<Renderer>().bounds.min.x, cam.position.x, 3);

		// The level is taller than the closest view: the wheel zooms in, and the view then pans up
		// and down inside its limits.
		float widest = Camera.main.orthographicSize;
		// The background's scale is kept to check that it shrinks with the zoom and comes back
		// when fully zoomed out.
		float scale = background.localScale.x;
		// A small scroll zooms part of the way, so the size must lie strictly between the minimum
		// and the widest view.
		play("scroll 0.1", "wait 1");
		Assert.InRange(Camera.main.orthographicSize, CameraController.m_minSize + 0.01f, widest - 0.01f);
		Assert.True(background.localScale.x < scale);
		// A large scroll clamps the size at CameraController.m_minSize.
		play("scroll 10", "wait 1");
		Assert.Equal(CameraController.m_minSize, Camera.main.orthographicSize, 3);
		float camY = cam.position.y;
		play("key DownArrow");
		Assert.True(cam.position.y < camY);
		for (int i = 0; i < 20; i++)
		{
			play("key DownArrow");
		}
		// The view's lower edge stops 1.5 below the lowest block.
		float bottom = GameObject.Find("wood_block").GetComponent<Renderer>().bounds.min.y - 1.5f;
		// An orthographic size is half the view height, so the centre sits m_minSize above the
		// view's lower edge.
		Assert.Equal(bottom + CameraController.m_minSize, cam.position.y, 3);
		// Zooming fully out must restore both the widest size and the background scale.
		play("scroll -10", "wait 1");
		Assert.Equal(widest, Camera.main.orthographicSize, 3);
		Assert.Equal(scale, background.localScale.x, 3);

		// A lone blast is over before the shake's delay; a bomb it sets off keeps them going.
		clickWorld(-1, -2);
		play("press but_bomb");
		clickWorld(-1, 0.6f);
		play("press but_boom");
		// Samples the largest distance from the stored camera position over 30 steps of 0.02 s.
		// Any distance above 0.01 counts as a shake.
		float shake = 0;
		for (int i = 0; i < 30; i++)
		{
			play("wait 0.02");
			shake = Mathf.Max(shake, (cam.position - SaveSystem.getInstance().m_cameraPosition).magnitude);
		}
		Assert.True(shake > 0.01f);
		play("wait 1");
		// Once the blasts end, the camera is back exactly at the position stored in SaveSystem.
		Assert.Equal(SaveSystem.getInstance().m_cameraPosition, cam.position);
	}

	/// <summary>
	/// A click at 1020, 384 pans the view right until the camera's centre reaches the rock's right
	/// edge. A restart of the level must keep that view.
	/// </summary>
	[Fact]
	public void EdgePanStopsAtTheLimitAndARestartKeepsTheView()
	{
		start();
		toLevel(0);
		play("press but_meet_out", "click 1020 384", "wait 2");
		float right = GameObject.Find("rock_block").GetComponent<Renderer>().bounds.max.x;
		play("press but_restart", "wait 4");

		Assert.Equal(right, Camera.main.transform.position.x, 3);
	}

	// ------------------------------------------------------------------ small components

	[Fact]
	public void LevelPhysicsSettingsApplyWhenTheLevelLoadsAndDefaultsElsewhere()
	{
		// The level's physics settings apply when it loads, including the rigidbody's own sleep
		// threshold. Back on the location scene, the values read 0.005 and 6 again.
		start();
		toLevel(0);
		Assert.Equal(0.05f, Physics.sleepThreshold);
		Assert.Equal(0.02f, Physics.defaultContactOffset);
		Assert.Equal(12, Physics.defaultSolverIterations);
		Assert.Equal(4, Physics.defaultSolverVelocityIterations);
		Assert.Equal(0.05f, GameObject.Find("wood_block").GetComponent<Rigidbody>().sleepThreshold);

		play("press but_meet_out", "press but_pause", "wait 1", "press but_seasons", "wait 4");
		Assert.Equal("location", Application.loadedLevelName);
		Assert.Equal(0.005f, Physics.sleepThreshold);
		Assert.Equal(6, Physics.defaultSolverIterations);
	}

	/// <summary>
	/// On the KFTHWI model, the reported landscape sides are swapped, and a portrait reading keeps
	/// the current orientation. On KFOT, landscape left is not swapped.
	/// </summary>
	[Fact]
	public void LandscapeIsSwappedOnlyOnTheNamedAmazonModels()
	{
		try
		{
			SystemInfo.deviceModel = "Amazon KFTHWI";
			start();
			Input.SetDeviceOrientation(DeviceOrientation.LandscapeLeft);
			play("wait 0.1");
			Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
			Input.SetDeviceOrientation(DeviceOrientation.Portrait);
			play("wait 0.1");
			Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
			Input.SetDeviceOrientation(DeviceOrientation.LandscapeRight);
			play("wait 0.1");
			Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);

			// The model changes before restart(), so the new run starts with it.
			SystemInfo.deviceModel = "Amazon KFOT";
			restart();
			Input.SetDeviceOrientation(DeviceOrientation.LandscapeLeft);
			play("wait 0.1");
			Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
		}
		finally
		{
			// Puts the device model back even when an assert fails, so later tests start from the
			// default.
			SystemInfo.deviceModel = "PC";
		}
	}

	/// <summary>
	/// Setting Capture takes one screenshot under screens/ and clears the flag, so no second shot
	/// is taken in the next 0.5 s.
	/// </summary>
	[Fact]
	public void SettingCaptureTakesOneScreenshotAndClearsItself()
	{
		start();
		ScreenCapture capture = Object.FindObjectOfType<ScreenCapture>();
		capture.Capture = true;
		play("wait 0.5");

		Assert.Single(Application.Screenshots);
		Assert.StartsWith("screens/", Application.Screenshots[0]);
		Assert.False(capture.Capture);
	}

	// ------------------------------------------------------------------ helpers

	/// <summary>Writes name/value pairs to this test's PlayerPrefs file before the start.</summary>
	void prefs(params object[] pairs)
	{
		// Pairs alternate name and value. A value that is not a boxed int fails the (int) cast,
		// and an odd count indexes past the end.
		PlayerPrefs.FilePath = m_prefs;
		for (int i = 0; i < pairs.Length; i += 2)
		{
			PlayerPrefs.SetInt((string)pairs[i], (int)pairs[i + 1]);
		}
		PlayerPrefs.Save();
	}

	/// <summary>Clicks the screen point of a world point, then lets a few frames run.</summary>
	void clickWorld(float x, float y)
	{
		clickAt(x, y);
		play("wait 0.3");
	}

	/// <summary>The briefing step on screen, if any.</summary>
	string briefing()
	{
		// Takes the part of each shown line before any ':', so a line with text after a colon
		// gives just its name. The result is null when no brief_ step shows.
		return shown().Select(s => s.Split(':')[0]).FirstOrDefault(s => s.StartsWith("brief_"));
	}

	/// <summary>Runs seconds of frames and lists each count the achievement board came up with.</summary>
	List<string> boardTexts(float seconds)
	{
		List<string> boards = new List<string>();
		string last = null;
		// Polls every 0.05 s. A count is added only when it differs from the previous poll, so a
		// board that stays up over many frames counts once. A board that hides and comes back with
		// the same text counts again, because the poll in between stored null.
		for (float t = 0; t < seconds; t += 0.05f)
		{
			play("wait 0.05");
			string line = shown().FirstOrDefault(s => s.StartsWith("text_num_achiev: "));
			if (line != null && line != last)
			{
				boards.Add(line.Substring("text_num_achiev: ".Length));
			}
			last = line;
		}
		return boards;
	}
}
