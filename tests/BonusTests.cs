using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The bonus stage, the bell, and the stages after the fifth.</summary>
public class BonusTests {
    private static Weapon[] Weapons() {
        Transform bonus = GameObject.Find("BonusController").transform;
        return Enumerable.Range(0, bonus.childCount).Select(n => bonus.GetChild(n).GetComponent<Weapon>()).ToArray();
    }

    /// <summary>Faces the nearest weapon on the screen and strikes it at its height as it comes in reach.</summary>
    private static string Defend(Game game) {
        Transform player = game.player.transform;
        Weapon next = Weapons().Where(w => w.gameObject.activeInHierarchy && Math.Abs(w.transform.position.x) < 9)
            .OrderBy(w => Math.Abs(w.transform.position.x - player.position.x)).FirstOrDefault();
        if (next == null) {
            return "wait 1";
        }
        float gap = next.transform.position.x - player.position.x;
        if (gap < 0 != player.localScale.x < 0) {
            return "hold " + (gap < 0 ? "left" : "right") + " 1";
        }
        return Math.Abs(gap) > 1.8f ? "wait 1" : next.transform.position.y < -2.7f ? "kick" : "punch";
    }

    [Fact]
    public void AfterStageThreeTheBonusStageSendsTenWeaponsToStrike() {
        using (Game game = new Game()) {
            game.Stage(3);
            Assert.True(game.Fight(() => game.controller.IsEndGame(), "kick", 6000, true));
            Assert.True(game.WaitFor(() => GameObject.Find("StageBonus") != null, 600));
            string screen = game.Run("wait 1");
            Assert.Contains("StageName \"BONUS   STAGE\"\nLabelStage \"STAGE-03\"\nStageBonus [bonus_stage]\n", screen);
            Assert.DoesNotContain("EnemyName", screen);
            screen = game.Run("wait 60");
            Assert.Contains("Player [player_idle] at (0.00, -4.00)", screen);
            Assert.DoesNotContain("\nEnemy", screen);

            int start = Engine.frame, score = game.controller.GetScore();
            int[] launched = new int[10];
            Weapon[] weapons = Weapons();
            while (GameObject.Find("Perfect") == null && Engine.frame < start + 1200) {
                game.Run(Defend(game));
                for (int i = 0; i < 10; i++) {
                    if (launched[i] == 0 && weapons[i].gameObject.activeSelf) {
                        launched[i] = Engine.frame - start;
                        Assert.Equal(weapons[i].startPosition, (Vector2)weapons[i].transform.localPosition);
                    }
                }
            }
            Assert.Equal(new[] { 10, 90, 130, 190, 270, 370, 450, 510, 630, 730 }, launched.Select(f => f - launched[0] + 10));
            screen = game.Run("wait 1");
            Assert.Contains("Player [player_smile]", screen);
            Assert.Equal(score + 10 * 200 + 5000, game.controller.GetScore());
            Assert.Contains("StageName \"STAGE 04\"\nLabelStage \"STAGE-04\"\nEnemyName \"LANG\"", game.Run("wait 100"));
        }
    }

    [Fact]
    public void AWeaponThatReachesThePlayerEndsTheBonusStageWithNoLifeLost() {
        using (Game game = new Game()) {
            game.Stage(-1);
            Assert.True(game.WaitFor(() => game.controller.IsEndGame(), 400));
            Assert.False(Weapons()[0].gameObject.activeSelf);
            Assert.Contains(" Die ", game.Run("wait 1"));
            Assert.Contains("StageName \"STAGE 04\"", game.Run("wait 120"));
            Assert.Equal(3, game.controller.GetLives());
        }
    }

    [Fact]
    public void WeaponsThatLeaveTheScreenCountButAreNotPerfect() {
        using (Game game = new Game()) {
            game.Stage(-1);
            int score = game.controller.GetScore();
            Assert.True(game.WaitFor(() => game.controller.IsEndGame(), 1200, true));
            Assert.True(Weapons().All(w => !w.gameObject.activeSelf || Math.Abs(w.transform.position.x) > 8.8f));
            string screen = game.Run("wait 20");
            Assert.Contains("Player [player_smile]", screen);
            Assert.DoesNotContain("PERFECT", screen);
            Assert.Equal(score, game.controller.GetScore());
            Assert.Contains("StageName \"STAGE 04\"", game.Run("wait 100"));
        }
    }

    [Fact]
    public void AfterStageFiveThePlayerKicksTheBellAndStageSixBegins() {
        using (Game game = new Game()) {
            game.Stage(5);
            Transform bell = GameObject.Find("Bell").transform;
            float bellX = bell.localPosition.x;
            Assert.True(game.Fight(() => game.controller.IsEndGame(), "kick", 6000, true));
            Assert.True(game.WaitFor(() => game.player.transform.localPosition.y > -4f, 900));
            Assert.InRange(game.player.transform.localPosition.x, -3.92f, -3.75f);
            string screen = game.Run("wait 20");
            Assert.Contains("Player [player_flykick]", screen);
            Assert.Equal("ringBellSE", game.scene.sound.clip.name);
            float[] shake = { bell.localPosition.x, game.Run("wait 1") == null ? 0 : bell.localPosition.x };
            Assert.Equal(0.04f, Math.Abs(shake[0] - shake[1]), 3);
            Assert.Equal(bellX, (shake[0] + shake[1]) / 2, 3);
            screen = game.Run("wait 130");
            Assert.Equal(bellX, bell.localPosition.x);
            Assert.Contains("StageName \"STAGE 06\"\nLabelStage \"STAGE-06\"\nEnemyName \"WANG\"", screen);
            Assert.Contains("music: mainBGM playing", screen);
        }
    }

    [Fact]
    public void LaterStagesBringTheBossesBackFaster() {
        using (Game game = new Game()) {
            // At stage 6 boss 1 steps in every 16 frames, not 20.
            Assert.Contains("Enemy1 [wang_idle] at (2.46, -4.00)", game.Stage(6));
            game.Run("wait 7");
            Assert.Equal(2.06f, game.boss.transform.localPosition.x, 2);
            game.Run("wait 16");
            Assert.Equal(1.66f, game.boss.transform.localPosition.x, 2);

            game.controller.GoToStageScreen(10);
            Assert.Contains("StageName \"STAGE 10\"\nLabelStage \"STAGE-10\"\nEnemyName \"MU\"", game.Run("wait 1"));
            game.Run("wait 60");
            BossTests.StrikeInFlight(game);

            game.controller.GoToStageScreen(-2);
            Assert.Contains("LabelStage \"STAGE-08\"", game.Run("wait 1"));
            Assert.True(game.WaitFor(() => game.controller.IsEndGame(), 600));
            Assert.Contains("StageName \"STAGE 09\"\nLabelStage \"STAGE-09\"\nEnemyName \"LANG\"", game.Run("wait 121"));

            // From stage 21 on the counts stay at their floor: a step every 4 frames.
            game.controller.GoToStageScreen(26);
            game.Run("wait 62");
            Assert.Equal(2.06f, game.boss.transform.localPosition.x, 2);
            game.Run("wait 4");
            Assert.Equal(1.66f, game.boss.transform.localPosition.x, 2);
        }
    }
}
