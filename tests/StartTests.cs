/*
 * Checks the startup splash. Image 00 shows first and 01 after about four seconds, then the main
 * menu replaces the splash; a tap during the first image's hold jumps to its fade-out.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashImagesFadeInTurnThenTheMainMenuLoads()
	{
		Game.Start();
		var splash = Game.Find("splash").guiTexture;
		Game.Run("wait 0.1");
		Assert.Equal("00", splash.texture.name);
		Game.Run("wait 4");
		Assert.Equal("01", splash.texture.name);
		Assert.False(Game.Find("MainMenu"));
		Game.Run("wait 10");
		Assert.True(Game.Shows("START"));
		Assert.False(Game.Find("splash"));
		Game.NoErrors();
	}

	[Fact]
	public void ATapDuringTheHoldSkipsToTheFadeOut()
	{
		Game.Start();
		var splash = Game.Find("splash").guiTexture;
		Game.Run("wait 1.5", "tap 10 10", "wait 1.1");
		Assert.Equal("01", splash.texture.name);
	}
}
