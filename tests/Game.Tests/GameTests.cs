using UnityEngine;
using Xunit;

public class GameTests
{
	static GameObject UI(Game game, string path) { return game.transform.Find("UI Root/" + path).gameObject; }

	/// <summary>The boot as the engine starts it: fade-in, level 1, the title tapped away, a level loaded
	/// through the loading screen, coins saved and read back by a new Game.</summary>
	[Fact]
	public void BootFadesInLoadsLevelsAndKeepsCoins()
	{
		World.Fresh();
		Game game = Game.Manager;
		Host.Frame();
		Assert.True(game.isFading);
		Assert.Equal(0, Game.Run);
		Assert.True(Host.RunUntil(() => !game.isFading, 5f));
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(game.VersionLabel.gameObject.activeSelf);
		Assert.Equal("v1.0 running on PC", game.VersionLabel.text);

		// The title's Start button sends StartGame: the title is hidden once the screen is dark.
		GameObject title = UI(game, "Title Screen");
		Host.Tap(UI(game, "Title Screen/Start"));
		Assert.True(game.isFading);
		Assert.True(Host.RunUntil(() => !title.activeSelf, 5f));
		Assert.True(Host.RunUntil(() => !game.isFading, 5f));

		game.LoadLevel(7);
		Assert.True(Host.RunUntil(() => game.isLoading, 5f));
		Assert.Equal(States.Loading, Game.State);
		Assert.True(game.LoadingUI.activeSelf);
		Host.Frames(3);
		Assert.Matches("^[0-9]+%$", game.LoadingLabel.text);
		Assert.True(Host.RunUntil(() => !game.isLoading && !game.isFading, 20f));
		Assert.Equal(7, Application.loadedLevel);
		Assert.Equal(States.Title, Game.State);
		Assert.False(game.LoadingUI.activeSelf);
		Assert.Equal("100%", game.LoadingLabel.text);

		game.AddCoins(25);
		Assert.Equal(25, PlayerPrefs.GetInt("Coins"));
		Game.Coins = 0;
		new GameObject("Other").AddComponent<Game>().LoadPrefs();
		Assert.Equal(25, Game.Coins);
	}

	/// <summary>No text for the system language falls back to English; "Chinese" is taken as
	/// "Traditional Chinese" unchecked. Quit answers only the localized Exit text.</summary>
	[Theory]
	[InlineData(SystemLanguage.English, "English")]
	[InlineData(SystemLanguage.French, "English")]
	[InlineData(SystemLanguage.Chinese, "Traditional Chinese")]
	public void LanguageFallsBackToEnglish(SystemLanguage system, string language)
	{
		World.Fresh();
		Host.SystemLanguage = system;
		Game game = World.Boot();
		Assert.Equal(language, Localization.instance.currentLanguage);
		game.QuitCallback("Quit");
		Assert.False(Host.QuitRequested);
		game.QuitCallback(Localization.instance.Get("Exit"));
		Assert.True(Host.QuitRequested);
	}

	[Theory]
	[InlineData("PC", Quality.Medium)]
	[InlineData("HTC HTC Desire S", Quality.Low)]
	[InlineData("samsung SPH-P100", Quality.Low)]
	public void QualityFollowsDeviceModel(string model, Quality quality)
	{
		World.Fresh();
		Host.DeviceModel = model;
		World.Boot();
		Assert.Equal(quality, QualityControl.Manager.currentQuality);
	}

	/// <summary>Tips show, in turn, on loads of levels outside the listed ones (not in Survival); once
	/// mission 3 is finished, the next load shows tip 3 whatever the level, and only that once.</summary>
	[Fact]
	public void TipsShowOutsideListedLevelsAndOnceAfterMission3()
	{
		World.Fresh();
		Game game = World.Boot();
		World.Load(10);
		Assert.True(game.tipObject.activeSelf);
		Assert.True(game.tips[0].activeSelf);
		World.Load(9);
		Assert.False(game.tipObject.activeSelf);
		World.Load(10);
		Assert.True(game.tips[1].activeSelf);
		Assert.False(game.tips[0].activeSelf);
		Game.Mode = GameModes.Survival;
		World.Load(9);
		World.Load(10);
		Assert.False(game.tipObject.activeSelf);

		Game.Mode = GameModes.Arcade;
		Campaign.Manager.Missions[2].Finished = true;
		World.Load(9);
		Assert.True(game.tipObject.activeSelf);
		Assert.True(game.tips[2].activeSelf);
		Assert.True(PlayerPrefs.HasKey("DoneMission3"));
		World.Load(7);
		Assert.False(game.tipObject.activeSelf);
	}

	/// <summary>The purchase wait screen shows its back button after 15 s; closing it resets the count.</summary>
	[Fact]
	public void WaitScreenOffersBackAfter15Seconds()
	{
		World.Fresh();
		Game game = World.Boot();
		game.ProcessingIAP(0);
		Host.RunSeconds(14.5f);
		Assert.False(game.backNutton.activeSelf);
		Assert.Equal("Please wait. Processing Transaction...", game.loadingMessage.text);
		Host.RunSeconds(0.6f);
		Assert.True(game.backNutton.activeSelf);
		Assert.StartsWith("Process is taking too long", game.loadingMessage.text);

		Host.Tap(game.backNutton);
		Assert.False(game.loadingIAP.activeSelf);
		game.ProcessingIAP(0);
		Host.RunSeconds(1f);
		Assert.False(game.backNutton.activeSelf);
		game.ProcessingIAP(1);
		Assert.False(game.loadingIAP.activeSelf);
	}
}
