/*
 * Covers the home screen, the first run's defaults, the play button, the settings screen, exit and
 * pause, each test on its own Game. Saved seeds the PlayerPrefs file with a stored game (best
 * score 1234, sound 0, music 1), so one test reads values it did not write; the others start with
 * no file and check the defaults the program writes. Restart reuses the same file to check that
 * settings carry over to the next run.
 */
using UnityEngine;
using Xunit;

/// <summary>Start, play, settings, exit and pause.</summary>
public class StartTests {
    /// <summary>
    /// The DataGameKungfu key holds the game's data as an escaped JSON string inside the file's
    /// JSON.
    /// </summary>
    private const string Saved = "{\"DataGameKungfu\":\"{\\\"gameplay\\\":{\\\"bestScore\\\":1234,\\\"totalScore\\\":0,\\\"countPlay\\\":2,\\\"level\\\":1},\\\"settings\\\":{\\\"sound\\\":0,\\\"music\\\":1}}\"}";

    [Fact]
    public void StartShowsHomeWithTheSavedBestScoreAndSettings() {
        using (Game game = new Game(Saved)) {
            string screen = game.Run("wait 1");
            Assert.Contains("play [button_play]\nsettings [button_settings]\nexit [button_exit]\n", screen);
            Assert.DoesNotContain("StageName", screen);
            // The stored sound 0 shows as muted, and no ad has been shown yet.
            Assert.Contains("sound: muted; ads shown: 0", screen);
            Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
            Assert.Equal(5f, camera.orthographicSize);
            Assert.Equal(0f, camera.transform.position.y);
            screen = game.Start();
            Assert.Contains("BestScore \"1234\"", screen);
            // The interstitial requested at the start is the one that the pause screen shows.
            Assert.Contains("ads shown: 1", game.Run("tap pause"));
        }
    }

    [Fact]
    public void FirstRunWritesTheDefaults() {
        using (Game game = new Game()) {
            // The defaults are in place before any frame is run.
            Assert.Equal(0, game.controller.dataGame["gameplay"]["bestScore"].ToInt());
            Assert.Contains("\"settings\"", game.saved);
            Assert.Contains("sound: on", game.Run("wait 1"));
            Assert.True(game.controller.IsMusicOn());
        }
    }

    [Fact]
    public void PlayShowsStageOneThenThePlayScreen() {
        using (Game game = new Game()) {
            // Refused on the home screen, it must not hold the joystick.
            Assert.Equal("no joystick on this screen\n", game.Run("hold right 5"));
            string screen = game.Run("tap play");
            // The stage card shows the stage, the boss's name and two life icons, with no player
            // yet.
            Assert.Contains("StageName \"STAGE 01\"\nLabelStage \"STAGE-01\"\nEnemyName \"WANG\"\nLive1 [life]\nLive2 [life]\n", screen);
            Assert.DoesNotContain("Player", screen);
            Assert.Contains("StageName", game.Run("wait 59"));
            // The card still shows at 59 frames and is gone by 61.
            screen = game.Run("wait 2");
            Assert.DoesNotContain("StageName", screen);
            Assert.Contains("Player [player_idle] at (-2.46, -4.00)", screen);
            Assert.Contains("Enemy1 [wang_idle] at (2.46, -4.00) facing left", screen);
            Assert.Contains("HealthEnemy [enemy_health]", screen);
            Assert.Contains("music: mainBGM playing", screen);
            // The first play is counted and saved at once.
            Assert.Equal(1, game.controller.dataGame["gameplay"]["countPlay"].ToInt());
            Assert.Contains("\"countPlay\":1", game.saved);
        }
    }

    [Fact]
    public void SettingsSwitchSaveAndHoldInTheNextRun() {
        using (Game game = new Game()) {
            string screen = game.Run("tap settings");
            Assert.Contains("sound [sound_on]\nmusic [music_on]\nback [button_back]\n", screen);
            Assert.Contains("no button play on this screen", game.Run("tap play"));
            screen = game.Run("tap sound");
            Assert.Contains("sound [sound_off]", screen);
            Assert.Contains("sound: muted", screen);
            screen = game.Run("tap music");
            Assert.Contains("music [music_off]", screen);
            // With music off, ", muted" follows the music state on the sound line.
            Assert.Contains(", muted", screen);
            screen = game.Run("tap sound");
            Assert.Contains("sound [sound_on]", screen);
            Assert.Contains("sound: on", screen);
            Assert.Contains("play [button_play]", game.Run("tap back"));

            game.Restart();
            // After the restart, sound is back on and music is still muted.
            Assert.Contains("sound: on", game.Run("wait 1"));
            Assert.Contains("music: mainBGM playing, muted", game.Start());
        }
    }

    [Fact]
    public void ExitEndsTheProgramAfterAFifthOfASecond() {
        using (Game game = new Game()) {
            Assert.Contains("play [button_play]", game.Run("wait 5"));
            game.Run("tap exit");
            Assert.True(game.play.quit);
            // Tapping exit runs 12 frames before quit is set, so the counter ends at 5 + 12 = 17.
            Assert.Equal(5 + 12, Engine.frame);
        }
    }

    [Fact]
    public void PauseStopsTimeUntilResumeAndHomeResetsTheGame() {
        using (Game game = new Game()) {
            game.Start();
            game.Run("hold right 30", "kick", "wait 40");
            string screen = game.Run("tap pause");
            Assert.Contains("resume [button_resume]\nhome [button_home]\nsound [sound_on]\nmusic [music_on]\n", screen);
            Assert.Contains("ads shown: 1", screen);
            Assert.Equal(0, Time.timeScale);
            // While paused, 120 frames change nothing on screen except the frame counter.
            Assert.Equal(screen.Replace("frame " + Engine.frame, ""), game.Run("wait 120").Replace("frame " + Engine.frame, ""));
            Assert.Contains("music [music_off]", game.Run("tap music"));
            screen = game.Run("tap resume");
            Assert.DoesNotContain("resume", screen);
            Assert.Equal(1, Time.timeScale);
            // Every pause shows an ad, so the second pause makes two.
            Assert.Contains("ads shown: 2", game.Run("tap pause"));

            screen = game.Run("tap home");
            Assert.Contains("play [button_play]", screen);
            Assert.DoesNotContain("Player", screen);
            // Home resets level, lives and score to 1, 3 and 0, and play starts stage 1 again.
            Assert.Equal(1, game.controller.GetLevel());
            Assert.Equal(3, game.controller.GetLives());
            Assert.Equal(0, game.controller.GetScore());
            Assert.Contains("StageName \"STAGE 01\"", game.Run("tap play"));
            Assert.Contains("Player [player_idle] at (-2.46, -4.00)", game.Run("wait 61"));
        }
    }
}
