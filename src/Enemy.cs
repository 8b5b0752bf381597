/*
 * Holds the shared state and behaviour for an opponent of the player. Awake caches components,
 * finds the health bar image named "HealthEnemy", and calls Init, which restores the start pose
 * and full health. A "PlayerAttack" trigger calls damaged, which subclasses override. The
 * actionDamaged coroutine then shakes the enemy and either kills it or sends it fleeing, and
 * ResetInvurable ends its invulnerability 40 frames later. Subclasses drive the per-frame AI and
 * pose changes through updateAnimation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Enemy : MonoBehaviour {
	protected float speedRun = 7f;
	protected float speedJump = 5f;
	protected float forceJump = 300f;
	protected bool canKick = true;
	protected int health = 9;

	protected int action = -1;

	protected Rigidbody2D rb;
	protected bool isOnGround;

	protected IEnumerator coroutineJump;
	protected IEnumerator coroutineAttack;
	protected PlayerScript playerScript;

	[SerializeField]
	protected List<Sprite> listHealth;
	[SerializeField]
	protected List<Sprite> listSprite;

	protected List<PolygonCollider2D> listPolygon;
	protected Animator anim;

	protected bool isDead;
	protected Image enemyHealth;
	protected Transform tf;
	protected SpriteRenderer sr;

	protected GameObject effectAttack;
	protected int typeAttack;

	protected HeadScript headScript;
	protected bool isAttacked;
	protected bool isInvurable;
	protected float oldPosX;
	protected bool isWalking;
	protected int frameCountWalking;
	protected int countAttack;
	protected bool isDamaged;
	protected bool isEscape;
	protected int directionEscape;
	protected bool isAttack;
	protected int frameCountAttack;

	protected IEnumerator wait;

	// Use this for initialization
	public virtual void Init() {
		// Many checks elsewhere branch on the sign of localScale.x, so this negative start scale
		// fixes the initial facing.
		transform.localPosition = new Vector2 (2.46f, -4f);
		sr.flipX = true;
		transform.localScale = new Vector2 (-1.5f, 1.5f);
		health = 9;
		isDead = false;
		isDamaged = false;
		isAttacked = false;
		isWalking = false;
		isEscape = false;
		isAttack = false;
		isInvurable = false;
		oldPosX = 0;
		frameCountWalking = 0;
		countAttack = 0;
		directionEscape = 0;
		frameCountAttack = 0;

		// The bar starts full with its first sprite, and health 9 matches the divisor 9 used when
		// damage shrinks the bar.
		enemyHealth.fillAmount = 1f;
		enemyHealth.sprite = listHealth [0];

		action = -1;
	}
		
	protected virtual void Awake () {
		enemyHealth = GameObject.Find ("HealthEnemy").GetComponent<Image> ();
		playerScript = GameControllerScripts.Instance.playerScript;
		listPolygon = new List<PolygonCollider2D> ();
		foreach (PolygonCollider2D col in GetComponents<PolygonCollider2D>()) {
			listPolygon.Add (col);
		}

		headScript = GetComponentInChildren<HeadScript> ();
		effectAttack = transform.FindChild ("EffectAttack").gameObject;

		anim = GetComponent<Animator> ();
		tf = transform;
		sr = GetComponent<SpriteRenderer> ();
		// Init runs last because it writes through sr and enemyHealth, and overrides use anim, so
		// these must already be cached.
		Init ();
	}

	/// <summary>
	/// Returns the horizontal distance minus 0.5 when the two are at least 0.5 apart, e.g. enemy at
	/// 0 and player at 3 gives 2.5. When they are closer, the result is negative and depends on the
	/// facing branch, e.g. enemy at 0, player at 0.3 and a positive scale gives -0.8.
	/// </summary>
	protected float distanceEnemyVsPlayer () {
		if (tf.localScale.x > 0) {
			return playerScript.transform.localPosition.x - tf.localPosition.x - 0.5f > 0 ? playerScript.transform.localPosition.x - tf.localPosition.x - 0.5f : tf.localPosition.x - playerScript.transform.localPosition.x - 0.5f;
		} else {
			return tf.localPosition.x - playerScript.transform.localPosition.x - 0.5f > 0 ? tf.localPosition.x - playerScript.transform.localPosition.x - 0.5f : playerScript.transform.localPosition.x - tf.localPosition.x - 0.5f;
		}
	}

	protected virtual void updateAnimation (string anim) {}

	protected bool CanFlip () {
		return !isAttack;
	}

	protected void Wait (float seconds) {
		wait = WaitSeconds (seconds);

		StartCoroutine (wait);
	}

	protected void Die () {
		GameControllerScripts.Instance.EndGame ();
		isDead = true;
		anim.enabled = false;
		updateAnimation ("die");
	}

	protected IEnumerator WaitSeconds (float seconds) {
		yield return new WaitForSeconds (seconds);
		canKick = true;
	}

	public virtual void damaged () {}

	/// <summary>
	/// Clears invulnerability after 40 end-of-frame yields.
	/// </summary>
	protected IEnumerator ResetInvurable () {
		int count = 0;
		while (count < 40) {
			count++;
			yield return new WaitForEndOfFrame ();
		}

		isInvurable = false;
	}

	public virtual bool IsThrowChain () {
		return false;
	}

	/// <summary>
	/// Each frame while isDamaged, the enemy jitters 0.02 to either side of oldPosX. On frame 20
	/// the loop clears the walk and attack flags and stops any jump or attack coroutine. It then
	/// dies at zero health, or flees if the player is grounded.
	/// </summary>
	protected virtual IEnumerator actionDamaged () {
		int count = 0;
		while (isDamaged) {
			count++;
			if (count % 2 == 0) {
				tf.localPosition = new Vector2 (oldPosX - 0.02f, tf.localPosition.y);
			} else {
				tf.localPosition = new Vector2 (oldPosX + 0.02f, tf.localPosition.y);
			}

			if (count == 20) {
				isDamaged = false;
				isWalking = false;
				isAttack = false;

				if (coroutineAttack != null) {
					StopCoroutine (coroutineAttack);
				}
				if (coroutineJump != null) {
					StopCoroutine (coroutineJump);
				}

				if (health <= 0) {
					Die ();
				} else {
					if (playerScript.GetOnGroundState ()) {
						isEscape = true;
						anim.enabled = true;
						// A direction is picked only when none is set: 1 moves toward +x when the
						// enemy is right of the player, and 2 moves toward -x otherwise.
						if (tf.localPosition.x > playerScript.transform.localPosition.x && directionEscape == 0) {
							directionEscape = 1;
						} else if (tf.localPosition.x <= playerScript.transform.localPosition.x && directionEscape == 0) {
							directionEscape = 2;
						}
					}
					StartCoroutine (ResetInvurable ());
				}
			}

			yield return new WaitForEndOfFrame ();
		}
	}

	/// <summary>
	/// Acts only when the facing actually changes, so repeating a call changes nothing. Each flip
	/// shifts the position by 1.1 units: right when turning to a negative scale, left when turning
	/// back.
	/// </summary>
	protected virtual void FlipX (bool RightToLeft) {
		if (RightToLeft) {
			if (tf.localScale.x > 0) {
				tf.localScale = new Vector2 (tf.localScale.x * -1f, tf.localScale.y);
				tf.localPosition = new Vector2 (tf.localPosition.x + 1.1f, tf.localPosition.y);
			}
		} else {
			if (tf.localScale.x < 0) {
				tf.localScale = new Vector2 (tf.localScale.x * -1f, tf.localScale.y);
				tf.localPosition = new Vector2 (tf.localPosition.x - 1.1f, tf.localPosition.y);
			}
		}
	}

	/// <summary>
	/// isInvurable is set before damaged runs, so later hits are ignored until ResetInvurable or
	/// ActionAttack clears it.
	/// </summary>
	protected void OnTriggerEnter2D (Collider2D collider) {
		if (collider.tag == "PlayerAttack" && !isInvurable) {
			isInvurable = true;
			damaged ();
			playerScript.AttackSuccess ();
		}
	}

	public virtual void AttackSuccess () {}

	public virtual void WeaponSuccess () {}

	/// <summary>
	/// On frame 30 this clears the attacked state and both invulnerability flags and hides the hit
	/// effects, which ends the loop at the next check.
	/// </summary>
	protected virtual IEnumerator ActionAttack () {
		int count = 0;
		while (isAttacked) {
			count++;

			if (count == 30) {
				isAttacked = false;
				isInvurable = false;
				headScript.isInvurable = false;
				effectAttack.SetActive (false);
				playerScript.DisableEffectAttack ();
			}
			yield return new WaitForEndOfFrame ();
		}
	}

	public virtual void AttackWeapon () {}
}
