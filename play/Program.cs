// The start: does the engine's part. It loads the scene, then reads commands, one a line, until the
// input ends or the game quits, and prints the screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

Play play = new Play();
Console.Write(play.Screen());
string line;
while (!play.quit && (line = Console.ReadLine()) != null) {
    Console.Write(play.Run(line));
}

public class Play {
    public readonly Scene scene = new Scene();
    /// <summary>A tap lasts as long as the home screen's buttons wait before they act: 0.2 s.</summary>
    public const int TapFrames = 12;
    public bool quit;
    private bool released;

    public Play() {
        Application.quitting += () => quit = true;
    }

    /// <summary>Carries out one command and returns the screen, or why it could not.</summary>
    public string Run(string command) {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) {
            return "";
        }
        if (released) {
            Release();
        }
        int frames;
        switch (words[0]) {
        case "tap":
            var found = scene.buttons.FirstOrDefault(b => words.Length == 2 && b.button.name == words[1] && b.button.activeInHierarchy);
            if (found.button == null) {
                return "no button " + string.Join(" ", words.Skip(1)) + " on this screen\n";
            }
            found.tap();
            Frames(TapFrames);
            break;
        case "hold":
            if (words.Length != 3 || !Direction(words[1]) || !int.TryParse(words[2], out frames)) {
                return "hold DIR N: DIR is left, right, up, down, upleft or upright\n";
            }
            if (!scene.gameScreen.activeInHierarchy) {
                return "no joystick on this screen\n";
            }
            Hold(words[1]);
            Frames(frames);
            released = true;
            break;
        case "kick":
        case "punch":
            if (words.Length > 2 || (words.Length == 2 && !Direction(words[1]))) {
                return words[0] + " [DIR]: DIR is left, right, up, down, upleft or upright\n";
            }
            if (!scene.gameScreen.activeInHierarchy) {
                return "no " + words[0] + " button on this screen\n";
            }
            if (words.Length == 2) {
                Hold(words[1]);
            }
            ETCInput.SetButtonsDown(words[0] == "kick" ? "Kick" : "Punch");
            Frames(1);
            ETCInput.SetButtonsDown();
            released = words.Length == 2;
            break;
        case "wait":
            if (words.Length != 2 || !int.TryParse(words[1], out frames)) {
                return "wait N: N frames, 60 a second\n";
            }
            Frames(frames);
            break;
        default:
            return "commands: tap BUTTON, hold DIR N, kick [DIR], punch [DIR], wait N\n";
        }
        return Screen();
    }

    /// <summary>Runs frames, stopping when the game quits.</summary>
    public void Frames(int count) {
        for (int i = 0; i < count && !quit; i++) {
            Engine.Frame();
        }
    }

    private static bool Direction(string name) {
        string[] names = { "left", "right", "up", "down", "upleft", "upright" };
        return names.Contains(name);
    }

    /// <summary>Holds the joystick in a direction that Direction took.</summary>
    private static void Hold(string name) {
        ETCInput.SetAxis("Horizontal", name.EndsWith("left") ? -1 : name.EndsWith("right") ? 1 : 0);
        ETCInput.SetAxis("Vertical", name.StartsWith("up") ? 1 : name == "down" ? -1 : 0);
    }

    /// <summary>
    /// Lets the joystick go, which calls the player's ReleaseJoystick; a hold's release reaches the
    /// game with the next command, so the screen after it shows the pose at the end of the hold.
    /// </summary>
    private void Release() {
        released = false;
        ETCInput.SetAxis("Horizontal", 0);
        ETCInput.SetAxis("Vertical", 0);
        scene.player.ReleaseJoystick();
    }

    /// <summary>A line for each active object that shows something, then the sound.</summary>
    public string Screen() {
        StringBuilder screen = new StringBuilder("-- frame " + Engine.frame + "\n");
        foreach (GameObject each in Engine.shown) {
            Text text = each.GetComponent<Text>();
            Image image = each.GetComponent<Image>();
            SpriteRenderer sprite = each.GetComponent<SpriteRenderer>();
            Transform parent = each.transform.parent;
            string name = parent != null && parent.GetComponent<SpriteRenderer>() != null ? parent.name + "/" + each.name : each.name;
            if (text != null) {
                screen.AppendLine(name + " \"" + text.text + "\"");
            } else if (image != null) {
                screen.AppendLine(name + " [" + Name(image.sprite) + "]" + (image.fillAmount < 1 ? string.Format(CultureInfo.InvariantCulture, " fill {0:0.00}", image.fillAmount) : ""));
            } else if (sprite != null && sprite.enabled) {
                Animator anim = each.GetComponent<Animator>();
                Vector3 at = each.transform.position;
                screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} [{1}] at ({2:0.00}, {3:0.00}){4}{5}", name, Name(sprite.sprite), at.x, at.y,
                    each.transform.localScale.x < 0 ? " facing left" : "",
                    anim != null && anim.enabled && anim.currentState != null ? string.Format(CultureInfo.InvariantCulture, " {0} {1:0.00}", anim.currentState, anim.GetCurrentAnimatorStateInfo(0).normalizedTime) : ""));
            }
        }
        screen.AppendLine("music: " + Name(scene.music.clip) + (scene.music.isPlaying ? " playing" : " stopped") + (scene.music.mute ? ", muted" : ""));
        screen.AppendLine("sound: " + (scene.sound.mute ? "muted" : "on") + "; ads shown: " + InterstitialAd.shownCount);
        return screen.ToString();
    }

    private static string Name(UnityEngine.Object thing) {
        return thing == null ? "none" : thing.name;
    }
}
