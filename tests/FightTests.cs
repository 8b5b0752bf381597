using System;
using UnityEngine;
using Xunit;

/// <summary>Issue 4: the fight on stage 1.</summary>
public class FightTests {
    [Fact]
    public void ThePlayerRunsJumpsCrouchesAndFacesTheBoss() {
        using (Game game = new Game()) {
            game.Start();
            Transform player = game.player.transform;
            game.Run("hold right 30");
            Assert.Equal(-1.46f, player.localPosition.x, 2);
            string screen = game.Run("hold left 200");
            Assert.InRange(player.localPosition.x, -6.05f, -6f);
            Assert.Contains("Player [player_idle] at (-6.03, -4.00)\n", screen);

            Assert.Contains("Player [player_fly]", game.Run("hold up 1", "wait 20"));
            Assert.True(player.localPosition.y > -3f);
            Assert.Contains("Player [player_idle] at (-6.03, -4.00)", game.Run("wait 60"));
            game.Run("hold upright 1", "wait 80");
            Assert.Equal(-4f, player.localPosition.y);
            Assert.InRange(player.localPosition.x, 0f, 1f);

            Assert.Contains("Player [player_fly]", game.Run("hold down 10"));
            Assert.True(game.player.IsSitting());
            Assert.Contains("Player [player_idle]", game.Run("wait 1"));
            Assert.False(game.player.IsSitting());

            // Jumped over, the player lands facing the boss behind it.
            game.Fight(() => game.gap < 1.5f, "wait 1");
            game.Run("hold upright 1", "wait 80");
            Assert.True(game.gap < 0);
            Assert.Contains(" facing left\n", game.Run("wait 1").Split("\nPlayer [")[1].Split("\n")[0] + "\n");
        }
    }
}
