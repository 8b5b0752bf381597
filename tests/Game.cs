using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine holds one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A run of the start on its own PlayerPrefs file, driven by typed commands.</summary>
public sealed class Game : IDisposable {
    public readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    public Play play;

    public Game(string saved = null, int seed = 1) {
        if (saved != null) {
            File.WriteAllText(prefs, saved);
        }
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        UnityEngine.Random.InitState(seed);
        play = new Play();
    }

    public Scene scene { get { return play.scene; } }
    public PlayerScript player { get { return play.scene.player; } }
    public GameControllerScripts controller { get { return play.scene.game; } }
    public string saved { get { return PlayerPrefs.GetString("DataGameKungfu"); } }

    /// <summary>Runs the commands and returns the last screen.</summary>
    public string Run(params string[] commands) {
        string screen = play.Screen();
        foreach (string command in commands) {
            screen = play.Run(command);
        }
        return screen;
    }

    /// <summary>From the home screen to the play screen of the current stage.</summary>
    public string Start() {
        return Run("tap play", "wait 61");
    }

    /// <summary>A new run of the program on the same PlayerPrefs file.</summary>
    public void Restart() {
        play = new Play();
    }

    /// <summary>Opens stage n as the game does after a win, and waits for its play screen.</summary>
    public string Stage(int n) {
        Start();
        controller.GoToStageScreen(n);
        return Run("wait 61");
    }

    public Enemy boss { get { return player.GetEnemyScript(); } }

    /// <summary>The gap from the player to the boss, along x.</summary>
    public float gap { get { return boss.transform.localPosition.x - player.transform.localPosition.x; } }

    /// <summary>
    /// Walks up to the boss and strikes (commands split by commas) until the condition holds or the
    /// frames run out.
    /// </summary>
    public bool Fight(Func<bool> done, string strike = "kick", int frames = 6000, bool shielded = false) {
        int end = Engine.frame + frames;
        while (!done() && Engine.frame < end) {
            if (shielded) {
                player.SetInvurable(true);
            }
            if (Math.Abs(gap) > 2.1f) {
                Run("hold " + (gap > 0 ? "right" : "left") + " 4");
            } else {
                Run(strike.Split(','));
                Run("wait 3");
            }
        }
        return done();
    }

    /// <summary>
    /// Waits a frame at a time until the condition holds, keeping the player shielded or out of
    /// the boss's reach if asked.
    /// </summary>
    public bool WaitFor(Func<bool> done, int frames, bool shielded = false, bool away = false) {
        for (int i = 0; i < frames && !done(); i++) {
            if (shielded) {
                player.SetInvurable(true);
            }
            Run(away && Math.Abs(gap) < 3.6f ? "hold " + (gap > 0 ? "left" : "right") + " 1" : "wait 1");
        }
        return done();
    }

    public void Dispose() {
        File.Delete(prefs);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", null);
    }
}

/// <summary>Reads what the screen shows.</summary>
public static class Shown {
    public static float Fill(string bar) {
        return GameObject.Find(bar).GetComponent<UnityEngine.UI.Image>().fillAmount;
    }

    public static string Sprite(string name) {
        return GameObject.Find(name).GetComponent<SpriteRenderer>().sprite.name;
    }
}
