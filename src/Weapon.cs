/*
 * Slides sideways at speed units per second except during pause or game end. A "PlayerAttack",
 * "FlyKick" or "HighKick" hit calls the player's AttackSuccess and hides the weapon.
 */
using UnityEngine;

public class Weapon : MonoBehaviour {
	public float speed;
	public Vector2 startPosition;
	private Animator anim;

	public void Init () {
		anim = GetComponent<Animator> ();
		transform.localPosition = startPosition;
		// The sign of speed does not change the playback rate, e.g. -4 gives 2.
		anim.speed = speed > 0 ? speed / 2 : -speed / 2;
	}

	void Update () {
		if (!GameControllerScripts.Instance.IsEndGame () && !GameControllerScripts.Instance.IsPause ()) {
			transform.localPosition = new Vector2 (transform.localPosition.x + speed * Time.deltaTime, transform.localPosition.y);
		}
	}

	void OnTriggerEnter2D (Collider2D collider) {
		if (collider.tag == "PlayerAttack" || collider.tag == "FlyKick" || collider.tag == "HighKick") {
			GameControllerScripts.Instance.playerScript.AttackSuccess ();
			gameObject.SetActive (false);
		}
	}
		
	void OnBecameInvisible () {
		GameControllerScripts.Instance.playerScript.CountWeaponDisabled ();
	}
}
