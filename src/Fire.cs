using UnityEngine;

/// <summary>
/// Boss 2's fireball, handed out by FirePool. It flies at a high, middle or low height toward the
/// side it is sent, and goes back to its pool when struck or off the screen.
/// </summary>
public class Fire : MonoBehaviour {
	public float speed = 4f;

	/// <summary>
	/// Height above the boss's position for type 0 (high), 1 (middle) and 2 (low).
	/// </summary>
	[SerializeField]
	private float[] heights = { 1.9f, 1.2f, 0.5f };

	private float direction;

	/// <summary>
	/// isRight means the boss stands on the right facing left, so the shot flies left.
	/// </summary>
	public void Init (int type, bool isRight) {
		transform.localPosition = new Vector2 (transform.localPosition.x, transform.localPosition.y + heights [type]);
		direction = isRight ? -1 : 1;
	}

	void Update () {
		if (!GameControllerScripts.Instance.IsEndGame () && !GameControllerScripts.Instance.IsPause ()) {
			transform.localPosition = new Vector2 (transform.localPosition.x + direction * speed * Time.deltaTime, transform.localPosition.y);
		}
	}

	void OnTriggerEnter2D (Collider2D collider) {
		if (collider.tag == "PlayerAttack" || collider.tag == "FlyKick" || collider.tag == "HighKick") {
			GameControllerScripts.Instance.playerScript.GetEnemyScript ().AttackWeapon ();
			BackToPool ();
		}
	}

	void OnBecameInvisible () {
		BackToPool ();
	}

	protected virtual void BackToPool () {
		FirePool.Instance.DeactiveGameobject (gameObject);
	}
}
