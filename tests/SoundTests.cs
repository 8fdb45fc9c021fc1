// Effects for bombs, box and menus; music per location; noise while music is off.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests
{
	/// <summary>
	/// Collects every Sound component now in the scene. Each effect is its own Sound object, so an
	/// empty result means every effect has finished and is gone.
	/// </summary>
	static Sound[] Live() => Object.FindObjectsOfType(typeof(Sound)).OfType<Sound>().ToArray();
	/// <summary>
	/// Clip names come in the order FindObjectsOfType returns them. Exact-array asserts are
	/// therefore used only where a single effect should be alive, and Contains is used where two
	/// effects overlap.
	/// </summary>
	static string[] Clips() => Live().Select(s => s.audio.clip.name).ToArray();
	/// <summary>
	/// Looks up the object named source_i. By the asserts below, index 0 carries music, 1 ambience
	/// and 2 the cup sound.
	/// </summary>
	static AudioSource Source(int i) => Game.Find("source_" + i).audio;

	/// <summary>
	/// Both checks are needed, because a source can hold the right clip while stopped.
	/// </summary>
	static void Plays(AudioSource source, string clip)
	{
		Assert.Equal(clip, source.clip.name);
		Assert.True(source.isPlaying);
	}

	[Fact]
	public void BombBoxAndBlastEffectsPlayOnceAndGo()
	{
		// Entering a level replaces the menu pair, music_0 and ambience_0, with the level pair,
		// music_1 and ambience_1.
		Game.ToLevel(8);
		Plays(Source(0), "music_1");
		Plays(Source(1), "ambience_1");
		// Each wait of 0.6 to 1.5 s between taps lets the previous effect die out, so each Clips
		// check sees only the fresh sound.
		Game.Run("tap BUTTON_HELP", "wait 0.6");
		Assert.Equal(new[] { "menu_2" }, Clips());
		Game.Run("wait 1", "tap BUTTON_CLOSE", "wait 0.1");
		Assert.Equal(new[] { "menu_3" }, Clips());
		// Choosing a beam plays a menu click and the bomb sound at once.
		Game.Run("wait 1.5", "tap beam_01", "wait 0.1");
		Assert.Contains("menu_0", Clips());
		Assert.Contains("set_bomb_0", Clips());
		Game.Run("wait 0.6");
		Assert.Empty(Live());
		// Picking bomb type 4 on the chosen beam plays set_bomb_2 on its own.
		Game.Run("tap BOMB_4");
		Assert.Equal(new[] { "set_bomb_2" }, Clips());
		Game.Run("wait 0.6", "tap BUTTON_ON", "wait 0.1");
		Assert.Contains("menu_1", Clips());
		// The vacuum budget is spent: a second one is refused with its own sound.
		Game.Run("wait 0.6", "tap beam_02", "wait 0.6", "tap BOMB_4");
		Assert.Equal(new[] { "set_bomb_1" }, Clips());
		// The order dial answers within 0.05 s.
		Game.Run("wait 0.6", "drag RULE 100 0", "wait 0.05");
		Assert.Equal(new[] { "set_bomb_3" }, Clips());
		// A blast can start several explosion effects. The next check needs at least one besides
		// explosion_3, and six seconds later all of them must have ended.
		Game.Run("wait 0.6", "tap BUTTON_ON", "wait 0.6", "tap BUTTON_BOOM", "wait 1.3");
		Assert.Contains("explosion_3", Clips());
		Assert.Contains(Clips(), c => c != "explosion_3" && c.StartsWith("explosion_"));
		Game.Run("wait 6");
		Assert.Empty(Live());
		Game.NoErrors();
	}

	[Fact]
	public void WithMusicOffNoiseFillsTheSilenceEveryFewSeconds()
	{
		Game.ToMainMenu();
		Plays(Source(0), "music_0");
		Plays(Source(1), "ambience_0");
		// Kept as a set, so a noise effect found by several polls is timed only once, at the first
		// poll that sees it.
		var noises = new HashSet<Sound>();
		var times = new List<float>();
		// Polls every 0.1 s, so a recorded time can lag the real start by up to one step. The
		// ranges below allow that slack.
		void Listen(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Game.Run("wait 0.1");
				foreach (var s in Live().Where(s => s.audio.clip.name.StartsWith("noise")))
					if (noises.Add(s)) times.Add(Time.time);
			}
		}
		// Three seconds with music on must bring no noise.
		Listen(30);
		Assert.Empty(times);
		Game.Run("tap MUSIC");
		Assert.False(Source(0).isPlaying);
		// times[0] is the moment the music stopped, so the first gap measures the delay before the
		// first noise.
		times.Add(Time.time);
		Listen(200);
		// The first 2 s after the music stops, then one every 5 to 15 s.
		Assert.InRange(times.Count, 3, 5);
		Assert.InRange(times[1] - times[0], 1.9f, 2.2f);
		for (int i = 2; i < times.Count; i++) Assert.InRange(times[i] - times[i - 1], 4.9f, 15.1f);
		// Music stays off into the level, while ambience switches to the level track.
		Game.Run("tap START", "wait 3");
		Assert.False(Source(0).isPlaying);
		Plays(Source(1), "ambience_1");
		Game.NoErrors();
	}

	[Fact]
	public void LeavingTheGameStopsTheMusicAndComingBackGoesOnWhereItWas()
	{
		Game.ToMainMenu();
		// Taken before pausing. After a 1 s pause the track must be within 0.001 s of it, so it
		// resumes in place rather than restarting or running on.
		float at = Source(0).time;
		Host.Pause(true);
		Assert.False(Source(0).isPlaying);
		Game.Run("wait 1");
		Host.Pause(false);
		Assert.True(Source(0).isPlaying && Source(1).isPlaying);
		Assert.Equal(at, Source(0).time, 3);
		// Coming back starts again only what is turned on.
		Game.Run("tap MUSIC");
		Host.Pause(true);
		Host.Pause(false);
		Assert.True(!Source(0).isPlaying && Source(1).isPlaying);
		// Music is turned back on and sound turned off, so the expected pair flips.
		Game.Run("tap MUSIC", "tap SOUND");
		Host.Pause(true);
		Host.Pause(false);
		Assert.True(Source(0).isPlaying && !Source(1).isPlaying);
		Game.NoErrors();
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void WithSoundOffNothingPlaysNotEvenTheCup(bool soundOn)
	{
		Game.ToMainMenu();
		// With music off, noise would arrive within 20 s. An empty result therefore shows that
		// sound off silences noise too.
		if (!soundOn) Game.Run("tap SOUND", "tap MUSIC", "wait 20");
		Assert.Equal(soundOn, Source(1).isPlaying);
		Assert.Empty(Live());
		// Sets level 8 directly, so START opens it without going through the level list.
		LevelSelect.SetLevel(8);
		Game.Run("tap START", "wait 3", "tap beam_01", "wait 0.1");
		Assert.Equal(soundOn, Live().Length > 0);
		// A cup won in the level is shown, with its sound, back in the main menu.
		MainMenu.showCup = true;
		// Cancels the bomb, pauses, and returns to the menu. The last wait gives the menu time to
		// show the cup.
		Game.Run("wait 1", "tap BUTTON_OFF", "wait 1", "tap BUTTON_PAUSE", "wait 1", "tap BUTTON_MENU", "wait 2.5");
		Assert.True(Game.Shows("cup_fx"));
		// The cup animation shows either way, but its sound plays only with sound on.
		Assert.Equal(soundOn, Source(2).isPlaying);
		Game.NoErrors();
	}
}
