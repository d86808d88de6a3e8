using UnityEngine;
using Xunit;

public class SmokeTests {
    [Fact]
    public void TitleStarts() {
        Game.Start("Title");
        Assert.Equal("Title", Application.loadedLevelName);
        Assert.True(Game.Shows("PlayButton"));
        Assert.Equal(0, Player.errors);
    }
}
