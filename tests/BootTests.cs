/*
 * Boots on a fresh save folder and checks the sign-in, the mock save server, the landing screen
 * and a best score of 0.
 */
using LANTAVAN.Server;
using LANTAVAN.Serializer;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootSignsInAndReachesTheLandingScreen()
    {
        Game.Boot();

        Assert.True(GameService.IsLoggedIn);
        Assert.IsType<MockSaveWrapper>(ServerAssistant.Server);
        Assert.True(Game.Showing("LandingState"));
        Assert.Equal("0", Game.Text("bestScore"));
    }
}
