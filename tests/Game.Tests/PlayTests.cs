using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A round of play on the first level: choosing and placing bombs, BOOM and the blast, and the end
/// of the round with its finish window. The level (Scenes.blocks) holds a wood block at x -2 that
/// breaks into two pieces, a glass block at 0, a rock at 2.5 (all at y -2), a bonus box above the
/// glass and an uncounted stone column at x -5; the stock is 2 dynamite, 1 bomb and 1 powder.
/// </summary>
public class PlayTests : GameTest
{
	/// <summary>From a fresh start into the first level, past its meet-bomb screen.</summary>
	void toFirstLevel()
	{
		start();
		toLevel(0);
		play("press but_meet_out", "wait 1");
	}

	/// <summary>Both dynamites beside the glass, the bomb left of the wood, the powder above a dynamite.</summary>
	void placeAllBombs()
	{
		clickAt(-1, -2);
		clickAt(1, -2);
		play("press but_bomb", "wait 1");
		clickAt(-3, -2);
		play("press but_powder", "wait 1");
		clickAt(1, -1);
	}

	/// <summary>The stock pips drawn on a bomb button.</summary>
	static int pips(string button)
	{
		Transform t = GuiManager.getInstance().getElement(button).transform;
		return Enumerable.Range(0, t.childCount).Count(i => t.GetChild(i).GetComponent<Renderer>().enabled);
	}

	static Bomb placed(BombType type)
	{
		return Object.FindObjectsOfType<Bomb>().FirstOrDefault(b => b.m_type == type && b.getState() != Bomb.BombState.DEACTIVATED);
	}

	static Block block(string name)
	{
		return GameObject.Find(name).GetComponent<Block>();
	}

	// ------------------------------------------------------------------ bombs

	[Fact]
	public void BombMenuChoosesATypeAndClicksPlaceItNudgeItOutOfABlockOrRefuseIt()
	{
		toFirstLevel();
		BombManager bombs = BombManager.getInstance();
		Assert.Equal(new[] { 2, 1, 1 }, new[] { pips("but_dynamite"), pips("but_bomb"), pips("but_powder") });
		Transform frame = BombButtonController.getInstance().m_frameBombButton.transform;
		Assert.Equal(BombType.DYNAMITE, bombs.m_currentBombType);
		Assert.Equal(GuiManager.getInstance().getElement("but_dynamite").transform.localPosition.y, frame.localPosition.y, 3);

		play("press but_bomb", "wait 1");
		Assert.Equal(BombType.BOMB, bombs.m_currentBombType);
		Assert.Equal(GuiManager.getInstance().getElement("but_bomb").transform.localPosition.y, frame.localPosition.y, 3);

		// Free space: the bomb lands where clicked and its last stock leaves the menu.
		clickAt(-3, -2);
		Assert.Equal(new Vector3(-3, -2, 0), placed(BombType.BOMB).transform.position);
		Assert.Equal(Bomb.BombState.CREATED, placed(BombType.BOMB).getState());
		Assert.Equal(0, bombs.getCount(BombType.BOMB));
		Assert.Equal(0, pips("but_bomb"));
		play("wait 1");
		Assert.DoesNotContain("but_bomb", shown());

		// Deep inside the glass there is no room: nothing is placed or spent.
		play("press but_dynamite", "wait 1");
		clickAt(0, -2);
		Assert.Null(placed(BombType.DYNAMITE));
		Assert.Equal(2, bombs.getCount(BombType.DYNAMITE));

		// Just inside the wood's right face: pushed out until it clears the face.
		clickAt(-1.55f, -2);
		Bomb dynamite = placed(BombType.DYNAMITE);
		Assert.Equal(-1.25f, dynamite.transform.position.x, 2);
		Assert.Equal(1, bombs.getCount(BombType.DYNAMITE));
		Assert.Equal(1, pips("but_dynamite"));
	}

	// ------------------------------------------------------------------ detonation

	[Fact]
	public void BoomFiresTheBombsAndTheBlastBreaksBlocksForPercentScoreCombosAndABonusBomb()
	{
		toFirstLevel();
		placeAllBombs();
		BL_Button boom = GuiManager.getInstance().getElement("but_boom").m_buttonComponent;
		Transform gauge = GameObject.Find("fracture_fill").transform;
		float emptyGauge = gauge.localScale.x;

		play("press but_boom", "wait 0.1");
		Assert.False(boom.m_guiElement.m_enabled);
		Assert.All(Object.FindObjectsOfType<Bomb>().Where(b => b.m_type == BombType.DYNAMITE), b => Assert.Equal(Bomb.BombState.EXPLODED, b.getState()));
		// BOOM leaves the powder alone: the dynamite's blast sets it off.
		Assert.Equal(Bomb.BombState.EXPLODED, placed(BombType.POWDER).getState());
		Assert.Equal(Bomb.BombState.PRE_EXPLODE, placed(BombType.BOMB).getState());
		// The wood breaks into its pieces; the glass and the rock burst.
		Block wood = block("wood_block");
		Assert.True(wood.m_isFractured);
		Assert.Equal(2, wood.m_fragList.Count);
		Assert.Contains(wood.m_fragList, piece => piece.Renderer.enabled);
		Assert.True(block("glass_block").m_isFractured);
		Assert.True(block("rock_block").m_isFractured);

		List<string> seen = new List<string>();
		List<int> percents = new List<int>();
		for (int i = 0; i < 20; i++)
		{
			play("wait 0.1");
			seen.AddRange(shown());
			percents.Add(DestructionSystem.getInstance().getRoundPercent());
		}
		Assert.True(boom.m_guiElement.m_enabled);
		Assert.Contains("combo_text: x2", seen);
		Assert.True(percents.Distinct().Count() > 2);
		Assert.Equal(100, percents.Last());
		Assert.True(gauge.localScale.x > emptyGauge);
		Assert.True(ScoreSystem.getInstance().m_score > 0);
		Assert.Contains("score: " + ScoreSystem.getInstance().m_score, shown());

		// The bonus box's bomb flies to the menu and is stock again.
		play("wait 5");
		Assert.Equal(1, BombManager.getInstance().getCount(BombType.DYNAMITE));
		Assert.Equal(1, pips("but_dynamite"));
	}

	// ------------------------------------------------------------------ round end

	[Fact]
	public void AClearedLevelShowsStarsScoreAndHighScoreSavesThemAndOpensTheNextLevel()
	{
		toFirstLevel();
		placeAllBombs();
		play("press but_boom");
		for (int i = 0; i < 100 && !shown().Contains("level_finish"); i++)
		{
			play("wait 0.1");
		}
		Assert.Equal(StateListener.State.LEVEL_FINISH, StateListener.getInstance().getState());
		int score = ScoreSystem.getInstance().m_score;
		// The new high score shows only after the stars.
		play("wait 0.6");
		Assert.DoesNotContain("new_high_score", shown());
		play("wait 3");
		List<string> window = shown();
		Assert.Contains("levelComplete: Level complete", window);
		Assert.Contains("realYourScore: " + score, window);
		Assert.Contains("realHighScore: " + score, window);
		Assert.Contains("new_high_score", window);
		Assert.Equal(new[] { "1_star_active", "2_star_active", "3_star_active" }, window.Where(line => line.Contains("_star_") && char.IsDigit(line[0])));
		// The window quiets the music to a fifth of its volume, and the fade-in goes on under it.
		play("wait 5");
		AudioSource music = Object.FindObjectsOfType<AudioSource>().Single(a => a.name == "music_village");
		Assert.Equal(0.2f * SoundManager.getInstance().getMusicVolume(), music.volume, 2);

		restart();
		LevelSystem.LevelInfo first = LevelSystem.getInstance().getBundle("village").m_levels[0];
		Assert.Equal(score, first.m_highScore);
		Assert.Equal(3, first.m_starCount);
		toSeason("village");
		Assert.Contains("1", shown());
	}

	[Fact]
	public void BelowThePassMarkTheRoundFailsWithItsPercentAndLeftoverBombsTurnIntoScore()
	{
		toFirstLevel();
		// The rock takes one dynamite whole and flies out of the play area; the powder stays in stock.
		clickAt(-1, -2);
		clickAt(1, -2);
		play("press but_bomb", "wait 1");
		clickAt(-3, -2);
		play("press but_boom");
		int score = 0;
		for (int i = 0; i < 100 && BombManager.getInstance().getCount(BombType.POWDER) > 0; i++)
		{
			score = ScoreSystem.getInstance().m_score;
			play("wait 0.05");
		}
		Assert.Equal(score + 500, ScoreSystem.getInstance().m_score);
		play("wait 4");

		List<string> window = shown();
		Assert.Contains("levelComplete: Level failed", window);
		Assert.Contains("yourPercent: 77%", window);
		Assert.DoesNotContain(window, line => line.StartsWith("realYourScore") || line.StartsWith("1_star_active"));
		Assert.Equal(0, LevelSystem.getInstance().getCurrentLevelInfo().m_highScore);
		Assert.Equal(0, LevelSystem.getInstance().getBundle("village").m_levels[1].m_levelComplete);
	}

	[Fact]
	public void PassMarkAndStarsFollowTheLimits()
	{
		toFirstLevel();
		DestructionSystem destruction = DestructionSystem.getInstance();
		destruction.m_valueIncrement = 1;
		int[] limits = { 89, 90, 91, 93, 94, 96, 97 };
		bool[] complete = { false, true, true, true, true, true, true };
		int[] stars = { 0, 0, 1, 1, 2, 2, 3 };
		for (int i = 0; i < limits.Length; i++)
		{
			while (destruction.getRoundPercent() < limits[i])
			{
				destruction.increment();
			}
			Assert.Equal(complete[i], destruction.isLevelComplete());
			Assert.Equal(stars[i], destruction.getStarCount());
		}
	}

	[Fact]
	public void TheBestScoreAndStarsAreKeptApartAndTheLastLevelOpensTheNextSeason()
	{
		toFirstLevel();
		LevelSystem levels = LevelSystem.getInstance();
		Assert.True(levels.levelComplete(300, 1));
		Assert.False(levels.levelComplete(200, 3));
		Assert.Equal(300, levels.getCurrentLevelInfo().m_highScore);
		Assert.Equal(3, levels.getCurrentLevelInfo().m_starCount);

		Assert.False(levels.getBundle("city").m_isOpened);
		levels.findLevelInfo("village_level_03");
		levels.levelComplete(100, 1);
		restart();
		Assert.Equal(300, LevelSystem.getInstance().getBundle("village").m_levels[0].m_highScore);
		Assert.True(LevelSystem.getInstance().getBundle("city").m_isOpened);
		Assert.Equal(1, LevelSystem.getInstance().getBundle("city").m_levels[0].m_levelComplete);
	}
}
