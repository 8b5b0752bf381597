/*
 * Holds the state of the current game (score, best score, lives, level, pause and end flags, sound
 * and music switches) and switches the screen objects on and off. Awake publishes the component
 * through Instance and loads a JSON save from PlayerPrefs, writing defaults when none is stored.
 * Later changes go back to storage through SaveDataLocal. A round runs from GoToStageScreen, which
 * shows the stage card and lives, to the Wait1s coroutine, which one second later shows the play
 * screen and calls RestartGame. GameOver and GoHomeScreen put level, lives and score back to their
 * starting values, and interstitial ads are requested at start, resume and restart.
 */
using GoogleMobileAds.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameControllerScripts : MonoBehaviour {

    /// <summary>
    /// Backing field for Instance, assigned in Awake, so Instance is null until this component has
    /// woken and a second copy would replace the first.
    /// </summary>
    private static GameControllerScripts _instance;

    [SerializeField]
    private Camera cam;

    [SerializeField]
    private Canvas canvas;

    /// <summary>
    /// Lives start at 3, and GoToStageScreen reads this value to decide how many life icons to
    /// show.
    /// </summary>
    private int _score = 0, _lives = 3;

    [SerializeField]
    private Text _textScoreInPlayScreen, _textHighScoreInPlayScreen;

    /// <summary>
    /// Holds the best score, raised by IncreaseScore and stored as gameplay.bestScore.
    /// </summary>
    private int _oldBestPoint;

    /// <summary>
    /// Suffix of the PlayerPrefs key, which is "DataGame" followed by this value.
    /// </summary>
    private string _nameOfGame = "Kungfu";

    public JSONObject dataGame;

    [SerializeField]
    private Text textEnemyName;

    [SerializeField]
    private GameObject live1, live2;

    private string stringDataGame = string.Empty;

    /// <summary>
    /// Positive values are normal stages, and zero or negative values take the bonus-stage path in
    /// GoToStageScreen.
    /// </summary>
    private int _level = 1;

    [SerializeField]
    private Text stageName, labelStage;

    [SerializeField]
    private GameObject homeScreen, stageScreen, playScreen, canvasGameScreen, gameoverScreen, stageNormal, canvasStageBonus;

    private bool _pause = true;

    private string enemyName = string.Empty;

    [SerializeField]
    private BonusController bonusController;

    [SerializeField]
    private GameObject textPerfect;
    [SerializeField]
    private GameObject pauseScreen;

    private InterstitialAd interstitial;

    /// <summary>
    /// Stays true until the first RestartGame, so the first round skips the ad detour in
    /// GoToStageScreen and the player Init in RestartGame.
    /// </summary>
    private bool isFirstTime = true;

    /// <summary>
    /// A value of 1 means on and any other value means off; both are loaded from the settings
    /// section of the save.
    /// </summary>
    private int _soundOn = 1, _musicOn = 1;
    [SerializeField]
    private Image buttonSound, buttonMusic;
    /// <summary>
    /// Indexes 0 and 1 are the sound on and off sprites, and 2 and 3 are the music on and off
    /// sprites.
    /// </summary>
    [SerializeField]
    private List<Sprite> listSpriteSoundMusic;

    public PlayerScript playerScript;

    /// <summary>
    /// At -1, GoToStageScreen shows an ad once, sets 1 while it calls itself and then goes back to
    /// -1. GameOver sets 0 so the next stage change skips that ad.
    /// </summary>
    public int currentStage = -1;

    public static GameControllerScripts Instance {
        get {
            return _instance;
        }
    }



    /// <summary>
    /// Instance is set before GetDataLocal, and GetDataLocal writes to the score labels, so those
    /// fields must already be assigned.
    /// </summary>
    void Awake() {
        Application.targetFrameRate = 300;
        _instance = this;
        GetDataLocal();
        SetLevel(1);
        _pause = false;

    }


    /// <summary>
    /// Five names repeat through the levels, so level 7 gives (7-1)%5 = 1, which is "TAO". The
    /// default branch keeps the name from the previous call.
    /// </summary>
    public string GetNameEnemy() {
        switch ((_level - 1) % 5) {
            case 0:
                enemyName = "WANG";
                break;
            case 1:
                enemyName = "TAO";
                break;
            case 2:
                enemyName = "CHEN";
                break;
            case 3:
                enemyName = "LANG";
                break;
            case 4:
                enemyName = "MU";
                break;
            default:
                break;
        }
        return enemyName;
    }

    public int GetLives() {
        return _lives;
    }

    /// <summary>
    /// Stores the value as given, with no range check.
    /// </summary>
    public int SetLives(int live) {
        _lives = live;
        return _lives;
    }

    void Start() {
        // Scales the camera to the canvas height. For a height of 1440, _size is 0.5 and
        // orthographicSize becomes 10; the camera y of 10-5 = 5 keeps its bottom edge at -5, as it
        // is at size 5.
        float _size = 720f / canvas.GetComponent<RectTransform>().rect.height;

        cam.orthographicSize = 5f / _size;
        cam.transform.localPosition = new Vector3(cam.transform.localPosition.x, cam.orthographicSize - 5, -10);

        RequestAds();

        currentStage = -1;
    }

    public void RequestAds() {
        interstitial = SocialManager.Instance.RequestInterstitial();
        interstitial.OnAdClosed += Interstitial_OnAdClosed;
    }

    private void Interstitial_OnAdClosed(object sender, EventArgs e) {
    }

    /// <summary>
    /// Every call raises the best score when it is passed, refreshes both labels and saves. With
    /// best 120 and score 100, adding 30 makes both 130.
    /// </summary>
    public void IncreaseScore(int score) {
        _score += score;
        if (_oldBestPoint < _score)
            _oldBestPoint = _score;
        _textHighScoreInPlayScreen.text = string.Empty + _oldBestPoint;
        SaveDataLocal();
        _textScoreInPlayScreen.text = string.Empty + _score;
    }

    public int GetScore() {
        return _score;
    }

    public int GetLevel() {
        return _level;
    }

    public void SetLevel(int level) {
        _level = level;
    }

    private void GetDataLocal() {
        // A missing key reads as an empty string, so a new install gets the default JSON, which is
        // then written back so that the key exists.
        if (PlayerPrefs.GetString("DataGame" + _nameOfGame) == string.Empty) {
            stringDataGame = @"
		{
			""gameplay"": {
				""bestScore"": 0,
				""totalScore"": 0,
				""countPlay"": 0,
				""level"": 1
			},
			""settings"": {
				""sound"": 1,
				""music"": 1
			}
		}
		";
        } else {
            stringDataGame = PlayerPrefs.GetString("DataGame" + _nameOfGame);
        }

        PlayerPrefs.SetString("DataGame" + _nameOfGame, stringDataGame);

        dataGame = stringDataGame.ToJsonObject();

        // Only bestScore and the two settings are read here; totalScore and level in the save are
        // not read.
        _oldBestPoint = dataGame["gameplay"]["bestScore"].ToInt();
        _textHighScoreInPlayScreen.text = string.Empty + _oldBestPoint;
        _textScoreInPlayScreen.text = "0";

        _soundOn = dataGame["settings"]["sound"].ToInt();
        _musicOn = dataGame["settings"]["music"].ToInt();

    }

    public bool IsSoundOn() {
        if (_soundOn == 1) {
            return true;
        }
        return false;
    }

    public bool IsMusicOn() {
        if (_musicOn == 1) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Copies only the best score into dataGame, so any other value must already be in dataGame
    /// before this call, as in RestartGame and the toggles.
    /// </summary>
    private void SaveDataLocal() {
        dataGame["gameplay"]["bestScore"] = new JSONObject(_oldBestPoint);

        PlayerPrefs.SetString("DataGame" + _nameOfGame, dataGame.ToJson());
    }

    /// <summary>
    /// Does nothing once EndGame has been called until RestartGame runs. A time scale of 0 also
    /// holds back WaitForSeconds coroutines such as Wait1s.
    /// </summary>
    public void PauseGame() {
        if (!IsEndGame()) {
            _pause = true;
            Time.timeScale = 0;
            pauseScreen.SetActive(true);

            if (Instance.IsSoundOn()) {
                buttonSound.sprite = listSpriteSoundMusic[0];
            } else {
                buttonSound.sprite = listSpriteSoundMusic[1];
            }
            if (Instance.IsMusicOn()) {
                buttonMusic.sprite = listSpriteSoundMusic[2];
            } else {
                buttonMusic.sprite = listSpriteSoundMusic[3];
            }
            SocialManager.Instance.ShowInterstitialAds();
        }
    }

    public bool IsPause() {
        return _pause;
    }

    public void ResumeGame() {
        _pause = false;
        pauseScreen.SetActive(false);
        RequestAds();
        Time.timeScale = 1;
    }

    public void EndGame() {
        _endGame = true;
    }

    /// <summary>
    /// Only refreshes the label from the current _score and does not zero it; GoHomeScreen and
    /// GoToHomeScreen do that.
    /// </summary>
    public void ResetScore() {
        _textScoreInPlayScreen.text = string.Empty + _score;
    }

    public void RestartGame() {
        _endGame = false;
        _pause = false;

        // Adds one to the saved play count each time a round starts.
        dataGame["gameplay"]["countPlay"] = new JSONObject(dataGame["gameplay"]["countPlay"].ToInt() + 1);

        SaveDataLocal();
        ResetScore();
        if (!isFirstTime) {
            playerScript.Init();
            RequestAds();
        }
        isFirstTime = false;
    }

    private bool _endGame = false;

    public bool IsEndGame() {
        return _endGame;
    }

    /// <summary>
    /// Shows the stage card for the given level, sets up the normal or bonus stage and the life
    /// icons, and starts Wait1s, which moves on to play one second later.
    /// </summary>
    public void GoToStageScreen(int level) {
        if (currentStage == -1 && !isFirstTime) {
            currentStage = 1;
            _level = level;
            SocialManager.Instance.ShowInterstitialAds();
            GoToStageScreen(GetLevel());
            return;
        }
        currentStage = -1;
        textPerfect.SetActive(false);
        playScreen.SetActive(false);
        canvasGameScreen.SetActive(false);
        stageScreen.SetActive(true);

        _level = level;
        // Positive levels show the enemy name and a zero-padded number, for example level 4 gives
        // "STAGE 04" and "STAGE-04".
        if (level > 0) {
            textEnemyName.text = GetNameEnemy();
            canvasStageBonus.SetActive(false);
            stageNormal.SetActive(true);
            if (level < 10) {
                stageName.text = "STAGE 0" + level.ToString();
                labelStage.text = "STAGE-0" + level.ToString();
            } else {
                stageName.text = "STAGE " + level.ToString();
                labelStage.text = "STAGE-" + level.ToString();
            }
            bonusController.gameObject.SetActive(false);
        } else {
            playerScript.GetEnemyScript().gameObject.SetActive(false);
            canvasStageBonus.SetActive(true);
            stageNormal.SetActive(false);
            stageName.text = "BONUS   STAGE";
            // Maps bonus levels onto stage numbers, so -1 gives 3, -2 gives 8 and -3 gives 13,
            // which is shown as "STAGE-13".
            int stage = (level * -1 - 1) * 5 + 3;
            if (stage < 10) {
                labelStage.text = "STAGE-0" + stage.ToString();
            } else {
                labelStage.text = "STAGE-" + stage.ToString();
            }
            bonusController.gameObject.SetActive(true);
            bonusController.Init();
        }
        // Both icons are hidden and then shown again: 3 lives show both, 2 show only live1, and 1
        // or fewer show none.
        live2.SetActive(false);
        live1.SetActive(false);
        if (Instance.GetLives() > 2)
            live2.SetActive(true);
        if (Instance.GetLives() > 1)
            live1.SetActive(true);
        StartCoroutine(Wait1s(level));
    }

    public void PressButtonSound() {
        Instance.ToogleSound();
        if (Instance.IsSoundOn()) {
            buttonSound.sprite = listSpriteSoundMusic[0];
        } else {
            buttonSound.sprite = listSpriteSoundMusic[1];
        }
    }

    public void PressButtonMusic() {
        Instance.ToogleMusic();
        if (Instance.IsMusicOn()) {
            buttonMusic.sprite = listSpriteSoundMusic[2];
        } else {
            buttonMusic.sprite = listSpriteSoundMusic[3];
        }
    }

    /// <summary>
    /// Uses scaled time, so a pause with a time scale of 0 holds back the switch to the play
    /// screen.
    /// </summary>
    IEnumerator Wait1s(int level) {
        yield return new WaitForSeconds(1f);

        stageScreen.SetActive(false);
        playScreen.SetActive(true);
        canvasGameScreen.SetActive(true);

        if (level > 0) {
            stageNormal.SetActive(true);
            canvasStageBonus.SetActive(false);
        } else {
            stageNormal.SetActive(false);
            canvasStageBonus.SetActive(true);
        }

        RestartGame();
    }

    /// <summary>
    /// Shows an ad here and sets currentStage to 0 so the next GoToStageScreen does not show a
    /// second one.
    /// </summary>
    public void GameOver() {
        currentStage = 0;
        gameoverScreen.SetActive(true);
        SocialManager.Instance.ShowInterstitialAds();
        StartCoroutine(GoToHomeScreen());
    }

    /// <summary>
    /// Goes home at once, stops all audio, closes the pause screen and sets the time scale back to
    /// 1 after a pause.
    /// </summary>
    public void GoHomeScreen() {
        AudioManager.Instance.StopBGM();
        AudioManager.Instance.StopSE();
        pauseScreen.SetActive(false);
        SetLevel(1);
        SetLives(3);
        _score = 0;
        homeScreen.SetActive(true);
        playScreen.SetActive(false);
        canvasGameScreen.SetActive(false);
        gameoverScreen.SetActive(false);
        _pause = false;
        Time.timeScale = 1;
    }

    /// <summary>
    /// The delayed home switch used by GameOver; unlike GoHomeScreen, it leaves the audio and the
    /// pause screen as they are.
    /// </summary>
    IEnumerator GoToHomeScreen() {
        yield return new WaitForSeconds(1f);
        SetLevel(1);
        SetLives(3);
        _score = 0;
        homeScreen.SetActive(true);
        playScreen.SetActive(false);
        canvasGameScreen.SetActive(false);
        gameoverScreen.SetActive(false);
    }

    /// <summary>
    /// Flips the flag, mutes or unmutes through AudioManager, and saves the new value in
    /// settings.sound.
    /// </summary>
    public void ToogleSound() {
        if (_soundOn == 1) {
            _soundOn = 0;
            AudioManager.Instance.MuteSound();
        } else {
            _soundOn = 1;
            AudioManager.Instance.UnmuteSound();
        }

        dataGame["settings"]["sound"] = new JSONObject(_soundOn);
        SaveDataLocal();
    }

    public void ToogleMusic() {
        if (_musicOn == 1) {
            _musicOn = 0;
            AudioManager.Instance.MuteBgm();
        } else {
            _musicOn = 1;
            AudioManager.Instance.UnmuteBgm();
        }

        dataGame["settings"]["music"] = new JSONObject(_musicOn);
        SaveDataLocal();
    }

    public void ExitGame() {
        Application.Quit();
    }

    public void GetPerfectScore() {
        textPerfect.SetActive(true);
    }

}
