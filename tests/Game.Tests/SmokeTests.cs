using UnityEngine;
using Xunit;

public class SmokeTests
{
	[Fact]
	public void GameBootsToLevelOne()
	{
		World.Fresh();
		Game game = World.Boot();
		Assert.Equal(1, Application.loadedLevel);
	}
}
