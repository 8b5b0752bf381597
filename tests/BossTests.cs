using System;
using UnityEngine;
using Xunit;

/// <summary>Issue 5: bosses 2 to 5 and their weapons.</summary>
public class BossTests {
    private static readonly double[] Heights = { 1.9, 1.2, 0.5 };

    /// <summary>The next shot of that name to fly, from its pool at its boss, at one of the three heights.</summary>
    private static Fire Shot(Game game, string name, bool shielded = false) {
        Assert.True(game.WaitFor(() => GameObject.Find(name) != null, 3000, shielded, away: true));
        Fire shot = GameObject.Find(name).GetComponent<Fire>();
        Assert.Equal(name + "Pool", shot.transform.parent.name);
        Assert.Contains(Math.Round(shot.transform.position.y - game.boss.transform.position.y, 1), Heights);
        return shot;
    }

    /// <summary>A shot hurts the player, is struck for 200, or leaves the screen; each way it goes back to its pool.</summary>
    private static void ShotsHurtScoreOrLeave(Game game, string name) {
        Fire shot = Shot(game, name);
        float x = shot.transform.position.x, health = Shown.Fill("HealthPlayer");
        game.Run("wait 1");
        Assert.True(shot.transform.position.x < x);
        Assert.True(game.WaitFor(() => !shot.gameObject.activeSelf, 600));
        Assert.Equal(health - 1 / 9f, Shown.Fill("HealthPlayer"), 3);

        game.Run("wait 40");
        shot = Shot(game, name, true);
        Assert.True(game.WaitFor(() => shot.transform.position.x - game.player.transform.position.x < 1.6f, 600, true));
        int score = game.controller.GetScore();
        double height = Math.Round(shot.transform.position.y - game.boss.transform.position.y, 1);
        game.Run(height == Heights[0] ? "kick right" : height == Heights[1] ? "kick" : "kick down");
        Assert.False(shot.gameObject.activeSelf);
        Assert.Contains("EffectScore \"200\"", game.Run("wait 25"));
        Assert.Equal(score + 200, game.controller.GetScore());

        shot = Shot(game, name, true);
        health = Shown.Fill("HealthPlayer");
        Assert.True(game.WaitFor(() => { x = shot.transform.position.x; return !shot.gameObject.activeSelf; }, 600, true));
        Assert.True(x < -8.8f);
        Assert.Equal(health, Shown.Fill("HealthPlayer"));
    }

    /// <summary>
    /// The boss's poses, one word a change, while the player does one thing just out of each
    /// other's reach.
    /// </summary>
    private static string Poses(Game game, string boss, string command, int frames) {
        string poses = "", last = null;
        for (int i = 0; i < frames; i++) {
            game.player.SetInvurable(true);
            float gap = Math.Abs(game.gap);
            game.Run(gap > 3.3f || gap < 2.6f ? "hold " + (game.gap > 0 == gap > 3.3f ? "right" : "left") + " 1" : command);
            string pose = Shown.Sprite(boss);
            if (pose != last) {
                poses += pose.Substring(pose.IndexOf('_') + 1) + " ";
            }
            last = pose;
        }
        return poses;
    }

    [Fact]
    public void BossTwoKicksOrPunchesUpCloseAndShootsFireballsFromAfar() {
        using (Game game = new Game()) {
            Assert.Contains("Enemy2 [tao_idle]", game.Stage(2));
            ShotsHurtScoreOrLeave(game, "Fire");
            Assert.Contains(" kick ", Poses(game, "Enemy2", "wait 1", 300));
            Assert.Contains(" highpunch ", Poses(game, "Enemy2", "kick", 300));
        }
    }

    [Fact]
    public void BossFourHighKicksACrouchingPlayerAndThrowsDarts() {
        using (Game game = new Game()) {
            Assert.Contains("Enemy4 [lang_", game.Stage(4));
            ShotsHurtScoreOrLeave(game, "Darts");
            Assert.Contains(" lowkick ", Poses(game, "Enemy4", "wait 1", 300));
            Assert.Contains(" highkick ", Poses(game, "Enemy4", "hold down 1", 300));
        }
    }
}
