/*
 * Plays stage 1 through Game's typed commands and checks the player's moves, each strike's type
 * and points, boss 1's pattern and blows, and the end of a stage lost or won. Each test opens a
 * fresh Game and calls Start, which taps play and waits 61 frames for the play screen. It then
 * checks the screen text, the controller's score, lives and level, and the health bars read
 * through Shown.Fill. BossOneTests.Poses samples the boss's sprite names as BossTests.Poses does,
 * but strikes every sixth frame and steps left whenever the gap falls under 2.9.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The fight on stage 1.</summary>
public class FightTests {
    [Fact]
    public void ThePlayerRunsJumpsCrouchesAndFacesTheBoss() {
        using (Game game = new Game()) {
            game.Start();
            Transform player = game.player.transform;
            game.Run("hold right 30");
            // From the start at -2.46, thirty frames right end at -1.46.
            Assert.Equal(-1.46f, player.localPosition.x, 2);
            string screen = game.Run("hold left 200");
            // Holding left for 200 frames stops the player at the screen's left end, -6.03.
            Assert.InRange(player.localPosition.x, -6.05f, -6f);
            Assert.Contains("Player [player_idle] at (-6.03, -4.00)\n", screen);

            // A jump shows the player_fly sprite and lifts the player above -3; after 60 frames it
            // is back at -6.03, -4.
            Assert.Contains("Player [player_fly]", game.Run("hold up 1", "wait 20"));
            Assert.True(player.localPosition.y > -3f);
            Assert.Contains("Player [player_idle] at (-6.03, -4.00)", game.Run("wait 60"));
            game.Run("hold upright 1", "wait 80");
            Assert.Equal(-4f, player.localPosition.y);
            // A jump to the upper right lands back on -4 with x between 0 and 1.
            Assert.InRange(player.localPosition.x, 0f, 1f);

            // Crouching also shows player_fly, and IsSitting is true only while down is held.
            Assert.Contains("Player [player_fly]", game.Run("hold down 10"));
            Assert.True(game.player.IsSitting());
            Assert.Contains("Player [player_idle]", game.Run("wait 1"));
            Assert.False(game.player.IsSitting());

            // Jumped over, the player lands facing the boss behind it.
            game.Fight(() => game.gap < 1.5f, "wait 1");
            // Jumping from under 1.5 away carries the player past the boss, so the gap turns
            // negative.
            game.Run("hold upright 1", "wait 80");
            Assert.True(game.gap < 0);
            // Takes the text after "\nPlayer [" up to the next newline and adds "\n", so " facing
            // left" must end the player's line.
            Assert.Contains(" facing left\n", game.Run("wait 1").Split("\nPlayer [")[1].Split("\n")[0] + "\n");
        }
    }
}

public class StrikeTests {
    [Fact]
    public void EachStrikeThatReachesTheBossTakesACellAndScoresItsPoints() {
        using (Game game = new Game()) {
            game.Start();
            // Each entry is a command list, the attack type it must register and its points; Fight
            // splits "hold up 1,wait 12,kick" at the commas into a jump, 12 frames and a kick.
            var strikes = new[] { ("kick", 2, 200), ("kick down", 1, 300), ("punch", 4, 100), ("punch down", 3, 100), ("kick right", 0, 200), ("hold up 1,wait 12,kick", 5, 300) };
            foreach (var (strike, type, points) in strikes) {
                int score = game.controller.GetScore();
                float fill = Shown.Fill("HealthEnemy");
                Assert.True(game.Fight(() => Shown.Fill("HealthEnemy") < fill, strike), strike);
                Assert.Equal(type, game.player.GetTypeAttack());
                // The hit effect shows the frame after the strike lands.
                Assert.Contains("Player/EffectAttack [hit]", game.Run("wait 1"));
                string screen = game.Run("wait 20");
                Assert.Contains("EffectScore \"" + points + "\"", screen);
                Assert.Equal(score + points, game.controller.GetScore());
                // The best score follows the score as it rises.
                Assert.Contains("BestScore \"" + game.controller.GetScore() + "\"", screen);
                game.Run("wait 30");
            }
            // Six strikes, a ninth each, leave 3/9 of the boss's bar, shown as 0.33.
            Assert.Contains("HealthEnemy [enemy_health_low] fill 0.33", game.Run("wait 1"));
            int best = game.controller.GetScore();
            Assert.Contains("\"bestScore\":" + best, game.saved);
            // The restart reads the same PlayerPrefs file, so the best score survives.
            game.Restart();
            Assert.Contains("BestScore \"" + best + "\"", game.Start());
        }
    }
}

public class BossOneTests {
    /// <summary>The boss's poses, one word a change, while the player strikes every sixth frame from out of reach.</summary>
    private static string Poses(Game game, string strike, int frames) {
        string poses = "", last = null;
        for (int i = 0; i < frames; i++) {
            // The strike is made on frames 0, 6, 12 and so on, from a gap of at least 2.9.
            game.Run(game.gap < 2.9f ? "hold left 1" : i % 6 == 0 ? strike : "wait 1");
            // Drops the first five characters, e.g. wang_idle gives idle.
            string pose = Shown.Sprite("Enemy1").Substring(5);
            if (pose != last) {
                poses += pose + " ";
            }
            last = pose;
        }
        return poses;
    }

    [Fact]
    public void BossOneWalksInAnswersTheLastStrikeAndHurtsThePlayer() {
        using (Game game = new Game()) {
            game.Start();
            game.Run("wait 9");
            // Nine frames after the play screen the boss has walked in from 2.46 to 2.06.
            Assert.Equal(2.06f, game.boss.transform.localPosition.x, 2);
            string poses = Poses(game, "wait 1", 300);
            Assert.Contains("run idle run idle ", poses);
            Assert.Contains("idle prepare kick idle prepare kick idle prepare kick idle prepare kick idle run ", poses);
            Assert.DoesNotContain("punch", poses);
            // Punching draws a punch back; kicking draws a low punch.
            Assert.Contains(" punch ", Poses(game, "punch", 240));
            Assert.Contains(" lowpunch ", Poses(game, "kick", 240));

            // Standing still, the player takes the boss's blows, shaking at each.
            float[] shake = new float[4];
            Assert.True(game.Fight(() => Shown.Fill("HealthPlayer") < 1, "wait 1"));
            for (int i = 0; i < 4; i++) {
                game.Run("wait 1");
                shake[i] = game.player.transform.localPosition.x;
            }
            // Hit, the player's x alternates by 0.04 from frame to frame.
            Assert.Equal(0.04f, Math.Abs(shake[0] - shake[1]), 3);
            Assert.Equal(shake[0], shake[2], 3);
            Assert.True(game.Fight(() => Shown.Fill("HealthPlayer") < 0.5f, "wait 1"));
            // Blows of a ninth each first fall under 0.5 at four ninths, shown as 0.44.
            Assert.Contains("HealthPlayer [player_health_low] fill 0.44", game.Run("wait 1"));
        }
    }
}

public class EndOfStageTests {
    [Fact]
    public void LosingCostsALifeAndTheLastLifeEndsTheGame() {
        using (Game game = new Game()) {
            game.Start();
            game.Run("hold right 60", "kick", "wait 30");
            for (int lives = 2; lives >= 0; lives--) {
                // The player only waits, so each stage is lost.
                Assert.True(game.Fight(() => game.controller.IsEndGame(), "wait 1", 3000));
                Assert.Contains("Player [player_idle]", game.Run("wait 30"));
                Assert.Contains(" Die ", game.Run("wait 1"));
                // Lives drop by one only after Die shows, within the next 90 frames.
                Assert.Equal(lives + 1, game.controller.GetLives());
                if (lives > 0) {
                    string screen = game.Run("wait 90");
                    Assert.Equal(lives, game.controller.GetLives());
                    Assert.Contains("StageName \"STAGE 01\"", screen);
                    // The first life icon shows only while two lives remain; the second one never
                    // does.
                    Assert.Equal(lives == 2, screen.Contains("Live1 [life]"));
                    Assert.DoesNotContain("Live2", screen);
                    screen = game.Run("wait 60");
                    Assert.Contains("HealthPlayer [player_health]\n", screen);
                    Assert.Contains("Enemy1 [wang_idle] at (2.46, -4.00)", screen);
                }
            }
            // The ad count is static, so it is read before the game over and compared after.
            int ads = GoogleMobileAds.Api.InterstitialAd.shownCount;
            string over = game.Run("wait 90");
            Assert.Contains("GameOver \"GAME OVER\"", over);
            Assert.Equal(ads + 1, GoogleMobileAds.Api.InterstitialAd.shownCount);
            Assert.Contains("play [button_play]", game.Run("wait 60"));
            // After the game over, level, lives and score are back at 1, 3 and 0.
            Assert.Equal(1, game.controller.GetLevel());
            Assert.Equal(3, game.controller.GetLives());
            Assert.Equal(0, game.controller.GetScore());
        }
    }

    [Fact]
    public void WinningCountsTheScoreAndOpensStageTwo() {
        using (Game game = new Game()) {
            game.Start();
            // Shielded, the player wins without losing health, which the 5000 perfect bonus then
            // rewards.
            Assert.True(game.Fight(() => game.controller.IsEndGame(), "kick", shielded: true));
            string screen = game.Run("wait 25");
            Assert.Contains("Enemy1 [wang_die]", screen);
            Assert.Contains(" Win ", screen);
            Assert.Contains("music: winBGM playing", screen);
            int score = game.controller.GetScore();
            screen = game.Run("wait 135");
            Assert.Contains("Perfect \"PERFECT\"", screen);
            Assert.Equal(score + 5000, game.controller.GetScore());
            int ads = GoogleMobileAds.Api.InterstitialAd.shownCount;
            screen = game.Run("wait 170");
            // Within 170 more frames a further 9 × 800 = 7200 is added before stage 2 opens.
            Assert.Equal(score + 5000 + 9 * 800, game.controller.GetScore());
            Assert.Contains("StageName \"STAGE 02\"\nLabelStage \"STAGE-02\"\nEnemyName \"TAO\"", screen);
            Assert.Equal(ads + 1, GoogleMobileAds.Api.InterstitialAd.shownCount);
            Assert.Contains("music: mainBGM playing", screen);
            screen = game.Run("wait 61");
            Assert.Contains("HealthPlayer [player_health]\nHealthEnemy [enemy_health]\n", screen);
            Assert.Contains("Enemy2 [tao_idle] at (2.46, -4.00) facing left", screen);
            Assert.DoesNotContain("Enemy1", screen);
        }
    }
}
