using UnityEngine;

/// <summary>
/// Plays the music on a looping BGM source and the sound effects on an SE source; the settings
/// mute one or the other.
/// </summary>
public class AudioManager : MonoBehaviour {

	private static AudioManager _instance;

	[SerializeField]
	private AudioSource bgmSource, seSource;

	[SerializeField]
	private AudioClip mainBGM, winBGM, attackSE, bossHittedSE, playerHittedSE, deadSE, ringBellSE, scoreSE;

	public static AudioManager Instance {
		get {
			return _instance;
		}
	}

	void Awake () {
		_instance = this;
		bgmSource.loop = true;
	}

	/// <summary>
	/// Applies the saved settings, so that a setting switched off stays off in the next run.
	/// </summary>
	void Start () {
		if (!GameControllerScripts.Instance.IsSoundOn ()) {
			MuteSound ();
		}
		if (!GameControllerScripts.Instance.IsMusicOn ()) {
			MuteBgm ();
		}
	}

	public void PlayMainBGM () {
		Play (bgmSource, mainBGM);
	}

	public void PlayWinBGM () {
		Play (bgmSource, winBGM);
	}

	public void StopBGM () {
		bgmSource.Stop ();
	}

	public void PlayAttackSE () {
		Play (seSource, attackSE);
	}

	public void PlayBossHittedSE () {
		Play (seSource, bossHittedSE);
	}

	public void PlayPlayerHittedSE () {
		Play (seSource, playerHittedSE);
	}

	public void PlayDeadSE () {
		Play (seSource, deadSE);
	}

	public void PlayRingBellSE () {
		Play (seSource, ringBellSE);
	}

	public void PlayScoreSE () {
		Play (seSource, scoreSE);
	}

	public void StopSE () {
		seSource.Stop ();
	}

	public void MuteSound () {
		seSource.mute = true;
	}

	public void UnmuteSound () {
		seSource.mute = false;
	}

	public void MuteBgm () {
		bgmSource.mute = true;
	}

	public void UnmuteBgm () {
		bgmSource.mute = false;
	}

	private void Play (AudioSource source, AudioClip clip) {
		source.clip = clip;
		source.Play ();
	}
}
