/*
 * Saves a music volume of 0.25 and a sound volume of 0, starts the game, then checks that the logo
 * gives way to the main menu after two seconds, with menu music playing and the saved volumes
 * carried into the sound manager and sliders.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void LogoThenMainMenuWithMusicAndSavedVolumes()
	{
		PlayerPrefs.FilePath = m_prefs;
		PlayerPrefs.SetFloat("music_volume", 0.25f);
		PlayerPrefs.SetFloat("sound_volume", 0f);
		// The preferences are saved before start() so that startup reads these values.
		PlayerPrefs.Save();

		start();
		Assert.Equal("main_menu", Application.loadedLevelName);
		Assert.Contains("screen_logo", shown());
		Assert.Single(Object.FindObjectsOfType<LevelSystem>());

		play("wait 2");
		Assert.DoesNotContain("screen_logo", shown());
		Assert.Contains("but_play", shown());
		AudioSource music = GameObject.Find("music_menu").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);

		Assert.Equal(0.25f, SoundManager.getInstance().getMusicVolume());
		Assert.Equal(0.25f, GuiManager.getInstance().getElement("sbut_music").m_buttonComponent.m_sliderValue);
		BL_Button sound = GuiManager.getInstance().getElement("sbut_sound").m_buttonComponent;
		Assert.Equal(0f, sound.m_sliderValue);
		Assert.True(sound.m_isEnabledSign);
	}
}
