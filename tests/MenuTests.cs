/*
 * Drives the splash, menu and about levels through the host and checks level changes, button
 * sprites, labels and the AudioManager's three volumes. The AudioManager survives level loads, so
 * a setting made in one level is checked after moving to another. All tests share the engine's
 * static world and Host.Load wipes it, which is why the assembly turns off parallel test runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
	// The AudioManager's sources: music, breath, effects.
	internal static AudioSource[] Sources() => GameObject.Find("AudioManager").GetComponents<AudioSource>();

	static float[] Volumes() => Sources().Select(s => s.volume).ToArray();

	/// <summary>
	/// Blank assets carry their load path as their name, so this gives the resource path that was
	/// chosen.
	/// </summary>
	static string Sprite(string name) => GameObject.Find(name).GetComponent<SpriteRenderer>().sprite.name;

	internal static string Label(string name) => GameObject.Find(name).GetComponent<Text>().text;

	[Fact]
	public void SplashLoadsTheMenuAfterOneSecond()
	{
		Host.Load("_splash");
		// Load's frame plus 27 frames is about 0.93 s, still the splash; 6 more frames pass 1 s.
		Host.Command("wait 0.9");
		Assert.Equal("_splash", Application.loadedLevelName);
		Host.Command("wait 0.2");
		Assert.Equal("_menu", Application.loadedLevelName);
	}

	[Fact]
	public void MenuPlaysItsMusicRaisesBubblesAndQuitsOnEscape()
	{
		Host.Load("_menu");
		Host.Command("wait 2");
		Assert.True(Sources()[0].isPlaying);
		Assert.Equal("music_menu", Sources()[0].clip.name);
		var bubbles = GameObject.Find("Bubbles").GetComponentsInChildren<SplashBubble>().Select(b => b.transform).ToArray();
		var before = bubbles.Select(b => b.position.y).ToArray();
		Host.Command("wait 2");
		Assert.All(bubbles.Zip(before), b => Assert.True(b.First.position.y > b.Second));
		Host.Command("key Escape");
		// Escape in the menu sets quit within the single frame that the key command plays.
		Assert.True(PlayerLoop.quit);
	}

	[Theory]
	[InlineData("Click_play_zen", PlayerMovement.GAMETYPE_ZEN)]
	[InlineData("Click_play_zen_short", PlayerMovement.GAMETYPE_ZENSHORT)]
	[InlineData("Click_play_arcade", PlayerMovement.GAMETYPE_ARCADE)]
	public void PlayButtonsHideTheButtonsAndStartTheirMode(string click, int mode)
	{
		Host.Load("_menu");
		var buttons = GameObject.Find("Buttons");
		// The message is sent without playing a frame, so the buttons hide at once, but the level
		// loads only on the next Step.
		GameObject.Find("Menu").SendMessage(click);
		Assert.False(buttons.activeSelf);
		Host.Command("wait 0.1");
		Assert.Equal("_gameplay", Application.loadedLevelName);
		Assert.Equal(mode, PlayerMovement.game_type);
	}

	[Fact]
	public void TogglesSilenceTheirSoundsAndShowItTwiceBringsAllBack()
	{
		Host.Load("_menu");
		Host.Command("Menu Click_ToggleMusic");
		Assert.Equal(new[] { 0f, 1, 1 }, Volumes());
		Assert.Equal("music_off", Sprite("Music"));
		Host.Command("Menu Click_ToggleSounds");
		Assert.Equal(new[] { 0f, 0, 0 }, Volumes());
		Assert.Equal("sounds_off", Sprite("Sounds"));
		// A second toggle of each brings back the stored volumes of 1.
		Host.Command("Menu Click_ToggleMusic");
		Host.Command("Menu Click_ToggleSounds");
		Assert.Equal(new[] { 1f, 1, 1 }, Volumes());
		Assert.Equal("music_on", Sprite("Music"));
		Assert.Equal("sounds_on", Sprite("Sounds"));
	}

	[Theory]
	[InlineData("Info OnMouseUp")]
	[InlineData("Menu Click_about")]
	public void InfoStandsBottomLeftAndOpensAbout(string click)
	{
		Host.Load("_menu");
		var info = GameObject.Find("Info").transform.position;
		// The point (-16, -9) lies 0.05 of the view in from its bottom-left corner: with
		// half-sizes of about 17.78 by 10, -17.78 + 35.56 × 0.05 ≈ -16 and -10 + 20 × 0.05 = -9.
		Assert.Equal(-16f, info.x, 3);
		Assert.Equal(-9f, info.y, 3);
		Host.Command(click);
		Assert.Equal("_about", Application.loadedLevelName);
	}

	[Fact]
	public void AboutShowsAndSetsVolumesPlaysSamplesAndGoesBack()
	{
		Host.Load("_menu");
		// Music is muted before leaving, and the AudioManager carries that into About and back.
		Host.Command("Menu Click_ToggleMusic");
		Host.Command("Menu Click_about");
		Host.Command("wait 0.1");
		Assert.Equal("Music: 1.00", Label("MusicVolume"));
		Assert.Equal("Effects: 1.00", Label("BreathVolume"));
		// The number goes as a float to every component of the label object, and the label shows
		// it with two decimals.
		Host.Command("MusicVolume Change 0.3");
		Host.Command("BreathVolume Change 0.4");
		Assert.Equal("Music: 0.30", Label("MusicVolume"));
		Assert.Equal("Effects: 0.40", Label("BreathVolume"));
		Host.Command("MusicVolume SetGame");
		Assert.Equal("music_game", Sources()[0].clip.name);
		Host.Command("BreathVolume SetIn");
		Assert.Equal(("breath_in", 0.4f), (Sources()[1].clip.name, Sources()[1].volume));
		Host.Command("BreathVolume SetOut");
		Assert.Equal("breath_out", Sources()[1].clip.name);
		Host.Command("BreathVolume SetOff");
		Assert.False(Sources()[1].isPlaying);
		Host.Command("Settings OnBack");
		Assert.Equal("_menu", Application.loadedLevelName);
		Assert.Equal("music_menu", Sources()[0].clip.name);
		Host.Command("wait 0.1");
		Assert.Equal("music_off", Sprite("Music"));
		// Back in the menu, music stays muted at 0 while its stored volume of 0.3 is kept.
		Assert.Equal(new[] { 0f, 0.4f, 0.4f }, Volumes());
		Assert.Equal(0.3f, AudioManager.Instance.MusicVolume);
	}

	[Fact]
	public void EachToggleAndVolumeReachesOnlyItsOwnSources()
	{
		Host.Load("_menu");
		var a = AudioManager.Instance;
		// The setters update the sources at once, with no frame played.
		a.MusicVolume = 0.3f;
		a.EffectVolume = 0.6f;
		Assert.Equal(new[] { 0.3f, 0.6f, 0.6f }, Volumes());
		a.ToggleMusic();
		Assert.Equal(new[] { 0f, 0.6f, 0.6f }, Volumes());
		a.ToggleMusic();
		a.ToggleSounds();
		Assert.Equal(new[] { 0.3f, 0, 0 }, Volumes());
	}

	[Fact]
	public void ASourceThatIsOffStaysSilentWhenItsVolumeChanges()
	{
		Host.Load("_menu");
		var a = AudioManager.Instance;
		a.ToggleMusic();
		a.ToggleSounds();
		// Volume changes made while muted are stored and heard after unmuting.
		a.MusicVolume = 0.5f;
		a.EffectVolume = 0.7f;
		Assert.Equal(new[] { 0f, 0, 0 }, Volumes());
		a.ToggleMusic();
		a.ToggleSounds();
		Assert.Equal(new[] { 0.5f, 0.7f, 0.7f }, Volumes());
	}
}
