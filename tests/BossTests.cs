/*
 * Drives stages 2 to 5 through Game's typed commands and checks each boss's close blows, its
 * thrown weapon and how its fight ends. Poses records the boss's sprite poses while holding the
 * player at a gap between 2.6 and 2.95, acting only in the frame after an idle pose. Shot waits
 * for a named projectile while backing away from the boss, and ShotsHurtScoreOrLeave uses it three
 * times to check a hit, a strike and an exit. Each test builds its own Game in a using block,
 * whose Dispose deletes its PlayerPrefs file.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Bosses 2 to 5 and their weapons.</summary>
public class BossTests {
    /// <summary>
    /// Shot heights above the boss, rounded to one decimal; ShotsHurtScoreOrLeave picks kick right
    /// for index 0, kick for 1 and kick down for 2.
    /// </summary>
    private static readonly double[] Heights = { 1.9, 1.2, 0.5 };

    /// <summary>The next shot of that name to fly, from its pool at its boss, at one of the three heights.</summary>
    private static Fire Shot(Game game, string name, bool shielded = false) {
        // With away set, WaitFor steps the player back whenever the gap is under 3.6, for up to
        // 3000 frames.
        Assert.True(game.WaitFor(() => GameObject.Find(name) != null, 3000, shielded, away: true));
        Fire shot = GameObject.Find(name).GetComponent<Fire>();
        // The shot's parent must be named after it, e.g. a Fire shot under FirePool, which shows
        // that it came from its pool.
        Assert.Equal(name + "Pool", shot.transform.parent.name);
        // The height is rounded before the lookup, e.g. 1.87 above the boss rounds to 1.9 and
        // matches Heights[0].
        Assert.Contains(Math.Round(shot.transform.position.y - game.boss.transform.position.y, 1), Heights);
        return shot;
    }

    /// <summary>A shot hurts the player, is struck for 200, or leaves the screen; each way it goes back to its pool.</summary>
    private static void ShotsHurtScoreOrLeave(Game game, string name) {
        // The player is shielded only while the shot is awaited and then exposed, so this first
        // shot can land.
        Fire shot = Shot(game, name, true);
        game.player.SetInvurable(false);
        float x = shot.transform.position.x, health = Shown.Fill("HealthPlayer");
        game.Run("wait 1");
        Assert.True(shot.transform.position.x < x);
        Assert.True(game.WaitFor(() => !shot.gameObject.activeSelf, 600));
        // One hit takes a ninth of the bar, e.g. 1 down to about 0.889, compared to 3 decimals.
        Assert.Equal(health - 1 / 9f, Shown.Fill("HealthPlayer"), 3);

        game.Run("wait 40");
        shot = Shot(game, name, true);
        // The strike waits until the shot is within 1.6 of the player along x.
        Assert.True(game.WaitFor(() => shot.transform.position.x - game.player.transform.position.x < 1.6f, 600, true));
        int score = game.controller.GetScore();
        double height = Math.Round(shot.transform.position.y - game.boss.transform.position.y, 1);
        // A height of 1.9 gets kick right, 1.2 gets kick, and anything else gets kick down.
        game.Run(height == Heights[0] ? "kick right" : height == Heights[1] ? "kick" : "kick down");
        Assert.False(shot.gameObject.activeSelf);
        // The 200 score effect must appear within the next 25 frames.
        Assert.Contains("EffectScore \"200\"", game.Run("wait 25"));
        Assert.Equal(score + 200, game.controller.GetScore());

        shot = Shot(game, name, true);
        health = Shown.Fill("HealthPlayer");
        // The predicate stores the shot's x every frame until it deactivates, so x ends as its
        // last place before going back to the pool.
        Assert.True(game.WaitFor(() => { x = shot.transform.position.x; return !shot.gameObject.activeSelf; }, 600, true));
        Assert.True(x < -8.8f);
        Assert.Equal(health, Shown.Fill("HealthPlayer"));
    }

    /// <summary>
    /// The boss's poses, one word a change, while the player does one thing just out of each
    /// other's reach.
    /// </summary>
    private static string Poses(Game game, string boss, string command, int frames) {
        // Since last starts null, the first pose is always recorded, without a leading space, so
        // callers search for later poses as " word ".
        string poses = "", last = null;
        for (int i = 0; i < frames; i++) {
            game.player.SetInvurable(true);
            // Outside 2.6 to 2.95 the player steps to bring the gap back, e.g. game.gap -3.1:
            // (false == true) is false, so hold left, toward the boss.
            float gap = Math.Abs(game.gap);
            // The boss picks its next blow in the frame after it stands idle: the player acts then.
            game.Run(gap > 2.95f || gap < 2.6f ? "hold " + (game.gap > 0 == gap > 2.95f ? "right" : "left") + " 1" : last == "idle" ? command : "wait 1");
            string pose = Shown.Sprite(boss);
            // Keeps what follows the first underscore, e.g. tao_idle gives idle; with no
            // underscore IndexOf is -1 and the whole name stays.
            pose = pose.Substring(pose.IndexOf('_') + 1);
            if (pose != last) {
                poses += pose + " ";
            }
            last = pose;
        }
        game.player.SetInvurable(false);
        return poses;
    }

    [Fact]
    public void BossTwoKicksOrPunchesUpCloseAndShootsFireballsFromAfar() {
        using (Game game = new Game()) {
            Assert.Contains("Enemy2 [tao_idle]", game.Stage(2));
            // Standing still draws a kick; kicking in the frame after idle draws a high punch.
            Assert.Contains(" kick ", Poses(game, "Enemy2", "wait 1", 300));
            Assert.Contains(" highpunch ", Poses(game, "Enemy2", "kick", 300));
            ShotsHurtScoreOrLeave(game, "Fire");
            // With every fireball in flight the pool grows by one that flies too, and is not handed out twice.
            Fire[] shots = new Fire[5];
            for (int i = 0; i < shots.Length; i++) {
                shots[i] = FirePool.Instance.GetObject();
                Assert.True(shots[i].gameObject.activeSelf);
                // shots[..i] is the shots handed out before this one, so each new shot is checked
                // against all earlier ones.
                Assert.DoesNotContain(shots[i], shots[..i]);
            }
        }
    }

    [Fact]
    public void BossFourHighKicksACrouchingPlayerAndThrowsDarts() {
        using (Game game = new Game()) {
            Assert.Contains("Enemy4 [lang_", game.Stage(4));
            Assert.Contains(" lowkick ", Poses(game, "Enemy4", "wait 1", 300));
            // Crouching in the frame after idle draws a high kick; standing still draws a low
            // kick.
            Assert.Contains(" highkick ", Poses(game, "Enemy4", "hold down 1", 300));
            ShotsHurtScoreOrLeave(game, "Darts");
        }
    }

    [Fact]
    public void BossThreeThrowsItsChainHighMiddleAndLowInTurn() {
        using (Game game = new Game()) {
            game.Stage(3);
            Assert.Contains(" kick ", Poses(game, "Enemy3", "wait 1", 300));
            Assert.Contains(" lowpunch ", Poses(game, "Enemy3", "kick", 300));
            Transform chain = game.boss.transform.FindChild("Chain");
            Animator anim = chain.GetComponent<Animator>();
            float[] heights = new float[3];
            for (int i = 0; i < 3; i++) {
                // The first throw is awaited unshielded so it can reach the player; the later ones
                // shielded.
                Assert.True(game.WaitFor(() => anim.currentState == "ChainAttack", 3000, i > 0, away: true));
                heights[i] = chain.localPosition.y;
                float health = Shown.Fill("HealthPlayer");
                if (i == 0) {
                    // The chain reaches the player and takes a cell.
                    Assert.True(game.WaitFor(() => Shown.Fill("HealthPlayer") < health, 120));
                    Assert.Contains("Enemy3/Chain [", game.Run("wait 1"));
                } else if (i == 1) {
                    // Struck, it turns back from the mirrored point of its throw, for 200.
                    Func<float> tip = () => chain.position.x + game.boss.transform.localScale.x * chain.localScale.x * chain.GetComponent<BoxCollider2D>().size.x;
                    // tip is the chain's x plus its collider width, signed by the boss's and the
                    // chain's x scales; the strike comes once that point is within 2 of the
                    // player.
                    Assert.True(game.WaitFor(() => tip() - game.player.transform.position.x < 2f, 120, true));
                    int score = game.controller.GetScore();
                    float before = anim.GetCurrentAnimatorStateInfo(0).normalizedTime;
                    // A throw lower than 0.2 needs kick down.
                    game.Run(heights[i] < 0.2f ? "kick down" : "kick");
                    Assert.True(game.WaitFor(() => anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.5f, 12, true));
                    // A throw struck at time 0.3 must now read between 0.5 and 0.72, that is 1 -
                    // 0.3 with 0.02 to spare.
                    Assert.InRange(anim.GetCurrentAnimatorStateInfo(0).normalizedTime, 0.5f, 1 - before + 0.02f);
                    Assert.Contains("EffectScore \"200\"", game.Run("wait 1"));
                    Assert.Equal(score + 200, game.controller.GetScore());
                    Assert.Equal(health, Shown.Fill("HealthPlayer"));
                }
                // The end of the throw's animation ends the throw, facing the player.
                Assert.True(game.WaitFor(() => anim.currentState != "ChainAttack", 120, true));
                string screen = game.Run("wait 1");
                Assert.Contains("Enemy3 [chen_idle]", screen);
                Assert.Contains(" ChainIdle ", screen);
                // The boss's x scale is negative exactly when it stands to the player's right.
                Assert.True(game.boss.transform.localScale.x < 0 == game.gap > 0);
            }
            float[] turn = { 0.787f, 0.507f, 0.144f };
            int first = Array.IndexOf(turn, heights[0]);
            // The heights follow this cycle from wherever it starts, e.g. a first throw at 0.507
            // gives index 1 and expects 0.507, 0.144, 0.787; a first height not in the list gives
            // -1, and turn[-1] throws.
            Assert.Equal(new[] { turn[first], turn[(first + 1) % 3], turn[(first + 2) % 3] }, heights);
        }
    }

    [Fact]
    public void BossFiveChargesAtThreeHeightsAndIsHurtWhenStruckInFlight() {
        using (Game game = new Game()) {
            game.Stage(5);
            Assert.Contains(" midkick ", Poses(game, "Enemy5", "wait 1", 300));
            Assert.Contains(" highkick ", Poses(game, "Enemy5", "punch", 300));
            Transform boss = game.boss.transform;
            float health = Shown.Fill("HealthPlayer");
            // The player stays shielded and backs away until the charge begins.
            Assert.True(game.WaitFor(() => Shown.Sprite("Enemy5") == "mu_fly", 3000, true, true));
            game.player.SetInvurable(false);
            // The charge flies at one of three heights.
            Assert.Contains(boss.localPosition.y, new[] { -3f, -3.63f, -4f });
            float x = boss.localPosition.x;
            Assert.True(game.WaitFor(() => Shown.Sprite("Enemy5") != "mu_fly", 60));
            // Unshielded, the player is hit: the boss moves more than 1 to the left, lands at -4,
            // and a ninth of the player's bar is gone.
            Assert.True(boss.localPosition.x < x - 1);
            Assert.Equal(-4f, boss.localPosition.y);
            Assert.Equal(health - 1 / 9f, Shown.Fill("HealthPlayer"), 3);

            game.Run("wait 40", "hold left 120");
            StrikeInFlight(game);
        }
    }

    /// <summary>A strike on boss 5's charge takes one of its cells and scores.</summary>
    internal static void StrikeInFlight(Game game) {
        float bossHealth = Shown.Fill("HealthEnemy");
        int score = game.controller.GetScore();
        // The player strikes once boss 5 is flying and game.gap is under 3.
        Assert.True(game.WaitFor(() => Shown.Sprite("Enemy5") == "mu_fly" && game.gap < 3f, 3000, true));
        // The top flight height of -3 needs kick right.
        game.Run(game.boss.transform.localPosition.y == -3f ? "kick right" : "kick");
        Assert.True(game.WaitFor(() => Shown.Fill("HealthEnemy") < bossHealth, 12, true));
        Assert.Equal(bossHealth - 1 / 9f, Shown.Fill("HealthEnemy"), 3);
        game.Run("wait 25");
        // Only a rise in the score is checked, not its size.
        Assert.True(game.controller.GetScore() > score);
    }

    [Fact]
    public void EachBossTakesStrikesOnBodyAndHeadAndWinsOrLoses() {
        // Sprite prefixes for bosses 2 to 5, indexed by n - 2.
        string[] names = { "tao", "chen", "lang", "mu" };
        for (int n = 2; n <= 5; n++) {
            using (Game game = new Game()) {
                game.Stage(n);
                float fill = Shown.Fill("HealthEnemy");
                // The first strike is kick right, used until the boss's bar drops, then kick until
                // the stage ends.
                Assert.True(game.Fight(() => Shown.Fill("HealthEnemy") < fill, "kick right", 3000, true));
                Assert.True(game.Fight(() => game.controller.IsEndGame(), "kick", 6000, true));
                string screen = game.Run("wait 25");
                Assert.Contains("Enemy" + n + " [" + names[n - 2] + "_die]", screen);
                Assert.Contains(" Win ", screen);
            }
            using (Game game = new Game()) {
                game.Stage(n);
                // In a second game the player does nothing and loses: Die shows, the stage card
                // returns within 120 frames, and one of three lives is gone.
                Assert.True(game.WaitFor(() => game.controller.IsEndGame(), 6000));
                Assert.Contains(" Die ", game.Run("wait 2"));
                Assert.Contains("StageName \"STAGE 0" + n + "\"", game.Run("wait 120"));
                Assert.Equal(2, game.controller.GetLives());
            }
        }
    }
}
