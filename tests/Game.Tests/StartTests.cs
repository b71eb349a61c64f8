/*
 * Checks that the Logo scene still shows after one second, and HomeScene, on screen too, after two
 * more.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void LogoLoadsHomeSceneAfterTwoSeconds()
	{
		Run("wait 1");
		Assert.Equal("Logo", Engine.currentScene);
		Run("wait 2");
		Assert.Equal("HomeScene", Engine.currentScene);
		Assert.Contains("scene: HomeScene", Screen());
	}
}
