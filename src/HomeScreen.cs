/*
 * Runs the home-menu buttons: Play, Settings and Exit each act after a 0.2 second coroutine delay.
 * Play hides this screen, shows the play canvas, starts the main music and passes the controller's
 * current level to GoToStageScreen. The sound and music buttons toggle through
 * GameControllerScripts, which saves the change, then set their sprite from the new state in the
 * same four-sprite order the controller uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomeScreen : MonoBehaviour {

    [SerializeField]
    private GameObject canvasPlayScreen, playScreen, buttonsHome, settingsScreen;
    [SerializeField]
    private List<Sprite> listSpriteSoundMusic;
    [SerializeField]
    private Image buttonSound, buttonMusic;

    public void PressButtonPlay() {
        StartCoroutine(pressPlay());
    }
    IEnumerator pressPlay() {
        yield return new WaitForSeconds(0.2f);
        gameObject.SetActive(false);
        canvasPlayScreen.SetActive(true);
        playScreen.SetActive(true);
        AudioManager.Instance.PlayMainBGM();
        GameControllerScripts.Instance.GoToStageScreen(GameControllerScripts.Instance.GetLevel());
    }

    /// <summary>
    /// The sprites are set before the delay so that the settings panel shows the current state as
    /// soon as it opens.
    /// </summary>
    public void PressButtonSetting() {
        if (GameControllerScripts.Instance.IsSoundOn()) {
            buttonSound.sprite = listSpriteSoundMusic[0];
        } else {
            buttonSound.sprite = listSpriteSoundMusic[1];
        }
        if (GameControllerScripts.Instance.IsMusicOn()) {
            buttonMusic.sprite = listSpriteSoundMusic[2];
        } else {
            buttonMusic.sprite = listSpriteSoundMusic[3];
        }
        StartCoroutine(pressSetting());
    }
    IEnumerator pressSetting() {
        yield return new WaitForSeconds(0.2f);
        buttonsHome.SetActive(false);
        settingsScreen.SetActive(true);
    }

    /// <summary>
    /// The exit is delayed in the same way as the other buttons, and then Application.Quit is
    /// called through the controller.
    /// </summary>
    public void PressButtonExit() {
        StartCoroutine(pressExit());
    }
    IEnumerator pressExit() {
        yield return new WaitForSeconds(0.2f);
        GameControllerScripts.Instance.ExitGame();
    }

    /// <summary>
    /// Reverses pressSetting, at once and with no delay.
    /// </summary>
    public void ExitSetting() {
        buttonsHome.SetActive(true);
        settingsScreen.SetActive(false);
    }

    public void PressButtonSound() {
        GameControllerScripts.Instance.ToogleSound();
        if (GameControllerScripts.Instance.IsSoundOn()) {
            buttonSound.sprite = listSpriteSoundMusic[0];
        } else {
            buttonSound.sprite = listSpriteSoundMusic[1];
        }
    }

    public void PressButtonMusic() {
        GameControllerScripts.Instance.ToogleMusic();
        if (GameControllerScripts.Instance.IsMusicOn()) {
            buttonMusic.sprite = listSpriteSoundMusic[2];
        } else {
            buttonMusic.sprite = listSpriteSoundMusic[3];
        }
    }
}
