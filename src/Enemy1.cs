/*
 * Runs a frame-counted fighting AI for one opponent type, built on Enemy, and Init shortens its
 * frame thresholds as the level rises. On each unpaused Update, unless the enemy is dead, damaged
 * or just hit, it picks a mode when idle. It walks toward a distant player, flees a very close
 * grounded player, or attacks. It then advances that mode's frame counter and turns toward the
 * player when not attacking. Poses are static sprites, and only one matching body collider and
 * head box is enabled at a time.
 */
using UnityEngine;

public class Enemy1 : Enemy {

	[SerializeField]
	protected GameObject lowPunch;
	[SerializeField]
	protected GameObject kick;
	[SerializeField]
	protected GameObject highPunch;
	[SerializeField]
	protected GameObject punch;

	private int countFramePrepare = 10;
	private int countFrameAttack = 20;
	private int countFrameStopAttack = 30;
	private int countFrameRun = 10;
	private int countFrameIdle = 20;

	public override void Init() {
		base.Init ();

		countFramePrepare = 10;
		countFrameAttack = 20;
		countFrameStopAttack = 30;
		countFrameRun = 10;
		countFrameIdle = 20;

		sr.sprite = listSprite [0];
		anim.enabled = false;
		// Integer division steps the difficulty every five levels: levels 1–5 give 0, 6–10 give 2,
		// 16–20 give 6, and from level 21 the value is held at 8.
		int count = 2 * ((GameControllerScripts.Instance.GetLevel() - 1) / 5);
		count = count > 7 ? 8 : count;
		// At 8 the thresholds become prepare 2, attack 4, stop 6, run 2 and idle 4. The
		// multipliers keep prepare < attack < stop and run < idle at every level.
		countFramePrepare -= count;
		countFrameAttack -= count * 2;
		countFrameStopAttack -= count * 3;
		countFrameRun -= count;
		countFrameIdle -= count * 2;
	}

	void Update () {
		if (!GameControllerScripts.Instance.IsEndGame () && !GameControllerScripts.Instance.IsPause ()) {
			if (!isDead && !isDamaged && !isAttacked) {
				// A new decision is made only when no mode is active. The two facing branches
				// match, except that a negative scale flees toward +x and a positive scale toward
				// -x.
				if (!isWalking && !isEscape && !isAttack) {
					if (tf.localScale.x < 0) {
						// Beyond 2.9 units the enemy walks, within 0.5 of a grounded player it
						// flees, and in between it attacks.
						if (distanceEnemyVsPlayer () > 2.9f) {
							isWalking = true;
							frameCountWalking = 0;
						} else if (distanceEnemyVsPlayer () <= 0.5f && playerScript.GetOnGroundState ()) {
							isEscape = true;
							directionEscape = 1;
							anim.enabled = true;
						} else {
							// The move is chosen from the player's current attack type: 2 gets a
							// low punch, 4 gets a punch, and anything else gets a kick.
							switch (playerScript.GetTypeAttack ()) {
							case 2:
								action = 0;
								break;
							case 4:
								action = 3;
								break;
							default:
								action = 1;
								break;
							}
							anim.enabled = false;
							// The fifth decision in a row turns into a walk, and the walk's idle
							// frame resets countAttack to 0.
							if (countAttack >= 4) {
								isWalking = true;
								frameCountWalking = 0;
							} else {
								isAttack = true;
							}
							countAttack++;
						}
					} else {
						if (distanceEnemyVsPlayer () > 2.9f) {
							isWalking = true;
							frameCountWalking = 0;
						} else if (distanceEnemyVsPlayer () <= 0.5f && playerScript.GetOnGroundState ()) {
							isEscape = true;
							directionEscape = 2;
							anim.enabled = true;
						} else {
							switch (playerScript.GetTypeAttack ()) {
							case 2:
								action = 0;
								break;
							case 4:
								action = 3;
								break;
							default:
								action = 1;
								break;
							}
							anim.enabled = false;
							if (countAttack >= 4) {
								isWalking = true;
								frameCountWalking = 0;
							} else {
								isAttack = true;
							}
							countAttack++;
						}
					}
				}

				// A walk is one 0.4-unit step toward the player at countFrameRun, then a return to
				// idle at countFrameIdle. At level 1 that means the step on frame 10 and idle on
				// frame 20.
				if (isWalking) {
					frameCountWalking++;
					if (frameCountWalking == countFrameRun) {
						updateAnimation ("run");
						if (tf.localPosition.x > playerScript.transform.localPosition.x) {
							tf.localPosition = new Vector2 (tf.localPosition.x - 0.4f, tf.localPosition.y);
						} else {
							tf.localPosition = new Vector2 (tf.localPosition.x + 0.4f, tf.localPosition.y);
						}
					} else if (frameCountWalking == countFrameIdle) {
						updateAnimation ("idle");
						isWalking = false;
						countAttack = 0;
					}
				} else if (isEscape) {
					anim.enabled = true;
					if (directionEscape == 1) {
						tf.localPosition = new Vector2 (tf.localPosition.x + speedRun * Time.deltaTime, tf.localPosition.y);
						if (tf.localPosition.x >= 6) {
							directionEscape = 2;
						}
					} else if (directionEscape == 2) {
						tf.localPosition = new Vector2 (tf.localPosition.x - speedRun * Time.deltaTime, tf.localPosition.y);
						if (tf.localPosition.x <= -6) {
							directionEscape = 1;
						}
					}
					if (distanceEnemyVsPlayer () > 2.9f) {
						isEscape = false;
						directionEscape = 0;
						anim.enabled = false;
					}
				} else if (isAttack) {
					anim.enabled = false;
					frameCountAttack++;
					if (frameCountAttack == countFramePrepare) {
						updateAnimation ("prepare");
					} else if (frameCountAttack == countFrameAttack) {
						switch (action) {
						case 0:
							LowPunch ();
							updateAnimation ("lowpunch");
							break;
						case 1:
							Kick ();
							updateAnimation ("kick");
							break;
						case 2:
							HighPunch ();
							updateAnimation ("highpunch");
							break;
						case 3:
							Punch ();
							updateAnimation ("punch");
							break;
						}
					} else if (frameCountAttack == countFrameStopAttack) {
						lowPunch.SetActive (false);
						kick.SetActive (false);
						highPunch.SetActive (false);
						punch.SetActive (false);
						updateAnimation ("idle");
						isAttack = false;
						frameCountAttack = 0;
					}
				}
				// Turning is blocked during an attack. The enemy turns once it is past the player
				// by a margin of 0.5 or 0.3, chosen by the player's facing.
				if (CanFlip ()) {
					if (tf.localScale.x > 0) {
						if (playerScript.transform.localScale.x < 0) {
							if (tf.localPosition.x + 0.5 > playerScript.transform.localPosition.x) {
								FlipX (true);
							}
						} else {
							if (tf.localPosition.x - 0.3f > playerScript.transform.localPosition.x) {
								FlipX (true);
							}
						}
					} else {
						if (playerScript.transform.localScale.x > 0) {
							if (tf.localPosition.x - 0.5f < playerScript.transform.localPosition.x) {
								if (tf.localScale.x < 0) {
									FlipX (false);
								}
							}
						} else {
							if (tf.localPosition.x + 0.3f < playerScript.transform.localPosition.x) {
								FlipX (false);
							}
						}
					}
				}
			}
		} else if (GameControllerScripts.Instance.IsPause ()) {
			anim.enabled = false;
		}
	}

	/// <summary>
	/// Disables all seven body colliders and head boxes, then enables only the pair at the pose's
	/// index and sets that sprite. The lists therefore need at least seven colliders and head boxes
	/// and eight sprites. "die" and unknown names leave every collider off.
	/// </summary>
	protected override void updateAnimation (string anim) {
		for (int i = 0; i < 7; i++) {
			listPolygon [i].enabled = false;
			headScript.listBoxHead [i].enabled = false;
		}

		switch (anim) {
		case "idle":
			sr.sprite = listSprite [0];
			listPolygon [0].enabled = true;
			headScript.listBoxHead [0].enabled = true;
			this.anim.enabled = false;
			break;
		case "run":
			sr.sprite = listSprite [1];
			listPolygon [1].enabled = true;
			headScript.listBoxHead [1].enabled = true;
			this.anim.enabled = false;
			break;
		case "prepare":
			sr.sprite = listSprite [2];
			listPolygon [2].enabled = true;
			headScript.listBoxHead [2].enabled = true;
			this.anim.enabled = false;
			break;
		case "lowpunch":
			sr.sprite = listSprite [3];
			listPolygon [3].enabled = true;
			headScript.listBoxHead [3].enabled = true;
			this.anim.enabled = false;
			break;
		case "kick":
			sr.sprite = listSprite [4];
			listPolygon [4].enabled = true;
			headScript.listBoxHead [4].enabled = true;
			this.anim.enabled = false;
			break;
		case "highpunch":
			sr.sprite = listSprite [5];
			listPolygon [5].enabled = true;
			headScript.listBoxHead [5].enabled = true;
			this.anim.enabled = false;
			break;
		case "punch":
			sr.sprite = listSprite [6];
			this.anim.enabled = false;
			listPolygon [6].enabled = true;
			headScript.listBoxHead [6].enabled = true;
			break;
		case "die":
			this.anim.enabled = false;
			sr.sprite = listSprite [7];
			break;
		}
	}

	/// <summary>
	/// Cancels any strike so no hitbox stays live, then lowers health by one and sets the bar to
	/// health/9, e.g. 8 gives about 0.89. From 4 down the bar uses its second sprite. oldPosX is
	/// recorded so actionDamaged can shake around it.
	/// </summary>
	public override void damaged () {
		anim.enabled = false;
		lowPunch.SetActive (false);
		highPunch.SetActive (false);
		kick.SetActive (false);
		punch.SetActive (false);
		if (isAttack) {
			isAttack = false;
			frameCountAttack = 0;
		}
		health--;
		enemyHealth.fillAmount = health / 9f;
		if (health <= 4) {
			enemyHealth.sprite = listHealth [1];
		}
		oldPosX = tf.localPosition.x;
		isDamaged = true;
		StartCoroutine (actionDamaged ());
	}

	/// <summary>
	/// Each strike sets typeAttack for AttackSuccess, shows only its own hitbox and clears canKick.
	/// </summary>
	private void LowPunch () {
		typeAttack = 0;
		kick.SetActive (false);
		punch.SetActive (false);
		highPunch.SetActive (false);
		lowPunch.SetActive (true);
		canKick = false;
	}

	private void Kick () {
		typeAttack = 1;
		kick.SetActive (true);
		punch.SetActive (false);
		highPunch.SetActive (false);
		lowPunch.SetActive (false);
		canKick = false;
	}

	private void HighPunch () {
		typeAttack = 2;
		kick.SetActive (false);
		punch.SetActive (false);
		highPunch.SetActive (true);
		lowPunch.SetActive (false);
		canKick = false;
	}

	private void Punch () {
		typeAttack = 3;
		kick.SetActive (false);
		punch.SetActive (true);
		highPunch.SetActive (false);
		lowPunch.SetActive (false);
		canKick = false;
	}

	/// <summary>
	/// Moves the hit effect to the hitbox that typeAttack names and hides all hitboxes. isAttacked
	/// then freezes the AI until ActionAttack clears it 30 frames later.
	/// </summary>
	public override void AttackSuccess () {
		switch (typeAttack) {
		case 0:
			effectAttack.transform.localPosition = lowPunch.transform.localPosition;
			break;
		case 1:
			effectAttack.transform.localPosition = kick.transform.localPosition;
			break;
		case 2:
			effectAttack.transform.localPosition = highPunch.transform.localPosition;
			break;
		case 3:
			effectAttack.transform.localPosition = punch.transform.localPosition;
			break;
		}

		effectAttack.SetActive (true);
		lowPunch.SetActive (false);
		kick.SetActive (false);
		highPunch.SetActive (false);
		punch.SetActive (false);
		isAttacked = true;
		isInvurable = true;

		StartCoroutine (ActionAttack ());
	}
}
