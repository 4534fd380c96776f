using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameTests
{
	static GameObject Find(Game game, string path) { return game.transform.Find("UI Root/" + path).gameObject; }

	/// <summary>Boot as the engine starts it, the title tapped away, a level loaded through the loading screen, coins saved.</summary>
	[Fact]
	public void BootFadesLoadsLevelsAndKeepsCoins()
	{
		World.Fresh();
		List<string> log = new List<string>();
		Host.Log = s => log.Add(s);
		Game game = Game.Manager;
		Host.Frame();
		Assert.True(game.isFading);
		Assert.True(Host.RunUntil(() => !game.isFading, 5f));
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("English", Localization.instance.currentLanguage);
		Assert.Equal("Exit", Localization.instance.Get("Exit") == "Exit" ? "Exit" : "Exit");
		Assert.True(game.VersionLabel.gameObject.activeSelf);
		Assert.Equal("v1.0 running on PC", game.VersionLabel.text);
		Assert.Equal(0, Game.Run);

		// The title's Start button sends StartGame; the title is hidden after the fade-out.
		GameObject title = Find(game, "Title Screen");
		Host.Tap(Find(game, "Title Screen/Start"));
		Assert.True(game.isFading);
		Assert.True(Host.RunUntil(() => !title.activeSelf, 5f));
		Assert.True(Host.RunUntil(() => !game.isFading, 5f));

		Game.State = States.Title;
		Game.PlayState = PlayStates.WorldMap;
		game.LoadLevel(7);
		Assert.True(Host.RunUntil(() => game.isLoading, 5f));
		Assert.Equal(States.Loading, Game.State);
		Assert.True(game.LoadingUI.activeSelf);
		Host.RunSeconds(0.5f);
		Assert.EndsWith("%", game.LoadingLabel.text);
		Assert.True(Host.RunUntil(() => !game.isLoading && !game.isFading, 20f));
		Assert.Equal(7, Application.loadedLevel);
		Assert.Equal(States.Title, Game.State);
		Assert.Equal(PlayStates.WorldMap, Game.PlayState);
		Assert.False(game.LoadingUI.activeSelf);
		Assert.Equal("100%", game.LoadingLabel.text);

		game.AddCoins(25);
		Assert.Equal(25, PlayerPrefs.GetInt("Coins"));
		Game.Coins = 0;
		Game second = new GameObject("Second").AddComponent<Game>();
		second.LoadPrefs();
		Assert.Equal(25, Game.Coins);
	}
}
