/*
 * Controls the player fighter in a side-view fighting game. Update reads ETCInput buttons and axes
 * each frame and picks one attack, jump, run or crouch, with the floor held at local y = -4 and
 * sideways movement bounded near -6 and 6. Each pose swaps the sprite and enables one matching
 * polygon collider, and attacks also switch on one hitbox object and run short coroutines that
 * time the attack, cool down canKick and freeze the player on a hit. Positive levels are boss
 * fights against one of five enemies chosen by (level - 1) % 5, while other levels are a bonus
 * stage scored by hits and counted weapons. Damage, death, win scoring and the bell kick are
 * frame-counted coroutines that end by asking the GameControllerScripts singleton to change stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerScript : MonoBehaviour {

	/// <summary>
	/// speedRun is in local units per second of running; speedJump is the sideways speed per second
	/// during a diagonal jump, capped per frame in JumpCross.
	/// </summary>
	private float speedRun = 2f, speedJump = 5f;
	/// <summary>
	/// Upward impulse given to the rigidbody when a jump starts, at the same time gravityScale is
	/// set back to 1.
	/// </summary>
	private float forceJump = 300f;
	private Rigidbody2D rb;
	/// <summary>
	/// isIdle is false while an attack is running and gates every new action; canKick is the attack
	/// cooldown, cleared by each attack method and set again by WaitSeconds or by landing after a
	/// fly kick.
	/// </summary>
	private bool isOnGround, isIdle = true, canKick = true;

	IEnumerator coroutineJump, coroutineAttack;

	Enemy enemyScript;
	[SerializeField] GameObject enemy1, enemy2, enemy3, enemy4, enemy5;
	[SerializeField] GameObject highKick, structKick, lowKick, lowPunch, highPunch, flyKick;
	/// <summary>
	/// Indexed in step with listSprite by updateAnimation: nine entries, one collider shape per
	/// pose, with only one enabled at a time.
	/// </summary>
	[SerializeField] List<PolygonCollider2D> listPolygon;

	Animator anim;

	/// <summary>
	/// Health runs down from 9 in boss levels; the bar fill is health / 9, so 4 points shows about
	/// 0.44.
	/// </summary>
	private int health = 9;
	private bool isDead;
	[SerializeField] Image playerHealth;
	[SerializeField] List<Sprite> listHealth;

	[SerializeField] GameObject effectAttack;
	[SerializeField] Text textEffectScore;
	[SerializeField] GameObject bell;

	/// <summary>
	/// typeAttack is -1 when no attack is active, else 0 high kick, 1 struct kick, 2 low kick, 3
	/// low punch, 4 high punch, 5 fly kick; AttackSuccess and EffectScore switch on these codes.
	/// Both counters are used only on the bonus stage and are compared against 10.
	/// </summary>
	private int typeAttack = -1, countAttackSuccess = 0, countWeapon = 0;
	private bool isAttackSuccess = false, isFlyKick = false;

	Transform tf;
	SpriteRenderer sr;
	[SerializeField] List<Sprite> listSprite;
	bool isSitting = false, isRunning = false, isFlying = false, isDamaged = false;
	bool flagEndgame = false;
	IEnumerator wait;
	/// <summary>
	/// X position saved when hit or when landing a blow, so the shake and freeze coroutines can
	/// jitter around it or pin the player to it.
	/// </summary>
	private float oldPosX;
	void Awake(){
		rb = GetComponent<Rigidbody2D> ();
		anim = GetComponent<Animator> ();
		tf = transform;
		sr = GetComponent<SpriteRenderer> ();

		sr.sprite = null;

		playerHealth.fillAmount = 1;
		playerHealth.sprite = listHealth [0];

		// The opponent is chosen by (level - 1) % 5, so levels 1 and 6 both use enemy1 and level 5
		// uses enemy5. For levels of zero or less no enemy is picked and enemyScript stays null.
		if (GameControllerScripts.Instance.GetLevel () > 0) {
			switch ((GameControllerScripts.Instance.GetLevel () - 1) % 5) {
			case 0:
				enemyScript = enemy1.GetComponent<Enemy> ();
				break;

			case 1:
				enemyScript = enemy2.GetComponent<Enemy> ();
				break;

			case 2:
				enemyScript = enemy3.GetComponent<Enemy> ();
				break;

			case 3:
				enemyScript = enemy4.GetComponent<Enemy> ();
				break;

			case 4:
				enemyScript = enemy5.GetComponent<Enemy> ();
				break;
			}

			enemyScript.gameObject.SetActive (true);
		}
		KickBell ();
	}

	public Enemy GetEnemyScript(){
		return enemyScript;
	}

	/// <summary>
	/// Resets the player for a new round. Deactivating and reactivating the object stops this
	/// component's running coroutines. Boss levels hide the previous enemy, activate and Init the
	/// new one, refill health to 9 and place the player at x = -2.46. The bonus stage hides enemy3,
	/// zeroes both counters and sets health to 1, so a single hit ends it.
	/// </summary>
	public void Init(){
		effectAttack.SetActive (false);
		isInvurable = false;
		gameObject.SetActive(false);
		sr.flipX=true;
		gameObject.SetActive(true);

		anim.ResetTrigger ("Win");
		anim.ResetTrigger ("Die");
		anim.ResetTrigger("Run");
		updateAnimation("idle");
		anim.enabled = false;
		isDead = false;
		isSitting = isRunning = isDamaged = isAttacked = false;
		if (GameControllerScripts.Instance.GetLevel() > 0){
			health = 9;
			if (enemyScript != null)enemyScript.gameObject.SetActive (false);
			switch ((GameControllerScripts.Instance.GetLevel () - 1) % 5) {
			case 0:
				enemyScript = enemy1.GetComponent<Enemy> ();
				break;

			case 1:
				enemyScript = enemy2.GetComponent<Enemy> ();
				break;

			case 2:
				enemyScript = enemy3.GetComponent<Enemy> ();
				break;

			case 3:
				enemyScript = enemy4.GetComponent<Enemy> ();
				break;

			case 4:
				enemyScript = enemy5.GetComponent<Enemy> ();
				break;
			}

			enemyScript.gameObject.SetActive (true);
			enemyScript.Init ();

			playerHealth.fillAmount = 1;
			playerHealth.sprite = listHealth [0];
			tf.localPosition = new Vector2 (-2.46f, -4f);
		} 
		else{
			enemy3.SetActive (false);
			countWeapon = 0;
			countAttackSuccess = 0;
			health = 1;
			tf.localPosition = new Vector2 (0, -4f);
		}

		tf.localScale = new Vector2 (1.5f, 1.5f);
		flagEndgame = false;
	}

	/// <summary>
	/// Disables all nine polygon colliders, then enables the one for the named pose and shows its
	/// sprite. Only "idle" leaves the Animator running, and every other pose is a static sprite. An
	/// unknown name leaves no collider enabled. Crouching reuses the "fly" pose.
	/// </summary>
	void updateAnimation(string anim){
		for (int i = 0; i < 9; i++) {
			listPolygon [i].enabled = false;
		}
		switch (anim) {
		case "idle":
			sr.sprite = listSprite [0];
			listPolygon [0].enabled = true;
			this.anim.enabled = true;
			break;

		case "highkick":
			sr.sprite = listSprite [1];
			listPolygon [1].enabled = true;
			this.anim.enabled = false;
			break;

		case "highpunch":
			sr.sprite = listSprite [2];
			listPolygon [2].enabled = true;
			this.anim.enabled = false;
			break;

		case "lowkick":
			sr.sprite = listSprite [3];
			listPolygon [3].enabled = true;
			this.anim.enabled = false;
			break;

		case "lowpunch":
			sr.sprite = listSprite [4];
			listPolygon [4].enabled = true;
			this.anim.enabled = false;
			break;

		case "flykick":
			sr.sprite = listSprite [5];
			listPolygon [5].enabled = true;
			this.anim.enabled = false;
			break;

		case "structkick":
			sr.sprite = listSprite [6];
			listPolygon [6].enabled = true;
			this.anim.enabled = false;
			break;

		case "smile":
			sr.sprite = listSprite [7];
			listPolygon [7].enabled = true;
			this.anim.enabled = false;
			break;

		case "fly":
			sr.sprite = listSprite [8];
			listPolygon [8].enabled = true;
			this.anim.enabled = false;
			break;
		}
	}

	public bool IsSitting(){
		return isSitting;
	}

	public bool IsRunning(){
		return isRunning;
	}

	// Update is called once per frame
	void Update () {
			// The floor is local y = -4. Anything below is snapped to exactly -4 with physics
			// stopped, which is what lets the equality test below detect a landing.
			if (tf.localPosition.y < -4f) {
				tf.localPosition = new Vector2 (tf.localPosition.x, -4f);
				rb.velocity = Vector2.zero;
				rb.gravityScale = 0;
			}

			
			// Runs once per touchdown, since it sets isOnGround. It cancels the sideways jump and
			// any running attack, ending that attack at once so its hitbox does not stay on. After
			// a fly kick, canKick is restored here instead of by WaitSeconds.
			if (tf.localPosition.y == -4f && !isOnGround) {
				rb.velocity = Vector2.zero;
				rb.gravityScale = 0;
				isOnGround = true;
				isFlying = false;

				if (coroutineJump != null) {
					StopCoroutine (coroutineJump);
				}

				if (coroutineAttack != null) {
					StopCoroutine (coroutineAttack);
					EndAttack ();
				}

				if (!isDead && !GameControllerScripts.Instance.IsEndGame ()) {
					updateAnimation ("idle");
					anim.enabled = false;
				}

				if (isFlyKick) {
					canKick = true;
				}

			} else if (tf.localPosition.y > -4f) {
				// Jumps start at y = -3.99, so this marks the player airborne on the next frame.
				isOnGround = false;
			}

			// Input is read only while the game runs and the player is not dead, shaking from a
			// hit or frozen after landing a blow. The branches form a priority order: attacks,
			// then diagonal jumps, runs, straight jump and crouch, so one frame performs at most
			// one action.
			if (!GameControllerScripts.Instance.IsEndGame () && !GameControllerScripts.Instance.IsPause ()) {
				if (!isDead && !isDamaged && !isAttacked) {
					isRunning = false;
					// Every attack branch follows the same start: set the hitbox and typeAttack,
					// show the pose, clear isIdle and restart the 0.2 second Attack timer. A kick
					// with left or right held on the ground is a high kick.
					if (isIdle && isOnGround && ((ETCInput.GetButtonDown ("Kick") && ETCInput.GetAxisPressedLeft ("Horizontal"))) && canKick)				{
							HighKick ();
							updateAnimation ("highkick");
							isIdle = false;
							if (coroutineAttack != null) {
								StopCoroutine (coroutineAttack);
							}
							isFlyKick = false;
							coroutineAttack = Attack ();
							StartCoroutine (coroutineAttack);	
					} else if (isIdle && isOnGround&& (ETCInput.GetButtonDown ("Kick") && ETCInput.GetAxisPressedRight ("Horizontal")) && canKick) {
							HighKick ();
							updateAnimation ("highkick");
							isIdle = false;
							if (coroutineAttack != null) {
								StopCoroutine (coroutineAttack);
							}
							isFlyKick = false;
							coroutineAttack = Attack ();
							StartCoroutine (coroutineAttack);
					} else if (isIdle && isOnGround && ETCInput.GetAxisPressedDown ("Vertical") && ETCInput.GetButtonDown ("Kick") && canKick) {
							StructKick();
							updateAnimation ("structkick");
							isIdle = false;
							if (coroutineAttack != null) {
								StopCoroutine (coroutineAttack);
							}
							isFlyKick = false;
							coroutineAttack = Attack ();
							StartCoroutine (coroutineAttack);
					} else if (isIdle && !isOnGround && ETCInput.GetButtonDown ("Kick") && canKick) {
							FlyKick ();
							updateAnimation ("flykick");
							isIdle = false;
							if (coroutineAttack != null) {
								StopCoroutine (coroutineAttack);
							}
							isFlyKick = true;
							coroutineAttack = Attack ();
							StartCoroutine (coroutineAttack);
					} else if (isIdle && ETCInput.GetButtonDown ("Kick") && canKick) {
							LowKick ();
							updateAnimation ("lowkick");
							isIdle = false;
							if (coroutineAttack != null) {
								StopCoroutine (coroutineAttack);
							}
							isFlyKick = false;
							coroutineAttack = Attack ();
							StartCoroutine (coroutineAttack);
					} else if (isIdle && isOnGround && ETCInput.GetAxisPressedDown ("Vertical") && ETCInput.GetButtonDown ("Punch") && canKick) {
							LowPunch();
							updateAnimation ("lowpunch");
							isIdle = false;
							if (coroutineAttack != null) {
								StopCoroutine (coroutineAttack);
							}
							isFlyKick = false;
							coroutineAttack = Attack ();
							StartCoroutine (coroutineAttack);
					} else if (isIdle && isOnGround && ETCInput.GetButtonDown ("Punch") && canKick) {
							HighPunch();
							updateAnimation ("highpunch");
							isIdle = false;
							if (coroutineAttack != null) {
								StopCoroutine (coroutineAttack);
							}
							isFlyKick = false;
							coroutineAttack = Attack ();
							StartCoroutine (coroutineAttack);
					} else if (ETCInput.GetAxisPressedLeft ("Horizontal") && ETCInput.GetAxisPressedUp ("Vertical") && isOnGround && isIdle) {
						tf.localPosition = new Vector2 (tf.localPosition.x, -3.99f);
						rb.gravityScale = 1;
						rb.velocity = Vector2.zero;
						isOnGround = false;
						if (tf.localScale.x > 0) {
							FlipX (true);
						}

						updateAnimation ("fly");
						isFlying = true;
						rb.AddForce (new Vector2 (0, forceJump));

						if (coroutineJump != null) {
							StopCoroutine (coroutineJump);
						}
						coroutineJump = JumpCross (false);
						StartCoroutine (coroutineJump);
				
					} else if (ETCInput.GetAxisPressedRight ("Horizontal") && ETCInput.GetAxisPressedUp ("Vertical") && isOnGround && isIdle) {
						tf.localPosition = new Vector2 (tf.localPosition.x, -3.99f);
						rb.gravityScale = 1;
						rb.velocity = Vector2.zero;
						isOnGround = false;
						if (tf.localScale.x < 0) {
							FlipX (false);
						}
						updateAnimation ("fly");

						isFlying = true;
						rb.AddForce (new Vector2 (0, forceJump));
	
						if (coroutineJump != null) {
							StopCoroutine (coroutineJump);
						}
						coroutineJump = JumpCross (true);
						StartCoroutine (coroutineJump);
	
					} else if (ETCInput.GetAxisPressedLeft ("Horizontal") && isOnGround && isIdle) {
						
						// The run limits depend on facing. FlipX moves the sprite by 0.55 when it
						// turns, so the left edge is -6 when facing right and -5.1 when facing
						// left. The right edge below mirrors this.
						if (tf.localScale.x > 0) {
							if (tf.localPosition.x  >= -6) {
								// At 60 frames per second speedRun * deltaTime is about 0.033
								// units per frame. The run cycle plays through the Animator on top
								// of the idle sprite.
								tf.localPosition = new Vector2 (tf.localPosition.x - speedRun * Time.deltaTime, tf.localPosition.y);
								updateAnimation ("idle");
								anim.SetTrigger("Run");
								anim.enabled = true;
								isRunning = true;
							}
						} else {
							if (tf.localPosition.x >= -5.1f) {
								tf.localPosition = new Vector2 (tf.localPosition.x - speedRun * Time.deltaTime, tf.localPosition.y);
								updateAnimation ("idle");
								anim.SetTrigger("Run");
								anim.enabled = true;
								isRunning = true;
							}
						}
						
					} else if (ETCInput.GetAxisPressedRight ("Horizontal") && isOnGround && isIdle) {

						if (tf.localScale.x > 0) {
							if (tf.localPosition.x <= 5.1f) {
								tf.localPosition = new Vector2 (tf.localPosition.x + speedRun * Time.deltaTime, tf.localPosition.y);
								updateAnimation ("idle");
								anim.SetTrigger("Run");
								anim.enabled = true;
								isRunning = true;
							}
						} else {
							if (tf.localPosition.x <= 6) {
								tf.localPosition = new Vector2 (tf.localPosition.x + speedRun * Time.deltaTime, tf.localPosition.y);
								updateAnimation ("idle");
								anim.SetTrigger("Run");
								anim.enabled = true;
								isRunning = true;
							}
						}

						
					} else if (ETCInput.GetAxisPressedUp ("Vertical") && isOnGround && isIdle) {
						// Straight jump: the same start as the diagonal jump but without
						// JumpCross, so x does not change in the air.
						tf.localPosition = new Vector2 (tf.localPosition.x, -3.99f);
						rb.gravityScale = 1;
						isOnGround = false;
						updateAnimation ("fly");
						isFlying = true;
						rb.AddForce (new Vector2 (0, forceJump));
						
					} else if (ETCInput.GetAxisPressedDown ("Vertical") && isOnGround && isIdle) {
						// Crouch only sets isSitting and the "fly" sprite; the flag stays set
						// until ReleaseJoystick or a hit clears it.
						isSitting = true;
						updateAnimation ("fly");
						
					} else {
						isRunning =false;
						if (!isOnGround && isIdle) {
							isFlying = true;
							updateAnimation ("fly");
						}
					}

					// Standing still on the ground returns to the static idle sprite with the
					// Animator off.
					if (isOnGround && isIdle && !isSitting && !isRunning) {
						anim.enabled = false;
						updateAnimation ("idle");
					}

					// In boss levels the player turns to face the enemy. The margin is 0.5 or 0.3
					// depending on the enemy's facing. Example: facing right with the enemy facing
					// left, the player turns once its own x + 0.5 passes the enemy's x.
					if (GameControllerScripts.Instance.GetLevel() > 0){
						if (CanFlip ()) {
							if (tf.localScale.x > 0) {
								if (enemyScript.transform.localScale.x < 0) {
									if (tf.localPosition.x + 0.5f > enemyScript.transform.localPosition.x) {
										FlipX (true);
									}
								} else {
									if (tf.localPosition.x - 0.3f > enemyScript.transform.localPosition.x) {
										FlipX (true);
									}
								}

							} else {
								if (enemyScript.transform.localScale.x > 0) {
									if (tf.localPosition.x - 0.5f < enemyScript.transform.localPosition.x) {
										if (tf.localScale.x < 0) {
											FlipX (false);
										}

									}

								} else {
									if (tf.localPosition.x + 0.3f < enemyScript.transform.localPosition.x) {
										FlipX (false);
									}
								}

							}

						}	
					}	
					else{
						// On the bonus stage there is no enemy to face, so facing follows the held
						// horizontal direction.
						if (CanFlip ()) {
							if (tf.localScale.x > 0) {
								if (ETCInput.GetAxisPressedLeft ("Horizontal")) {
									FlipX (true);
								}
							} else {
								if (ETCInput.GetAxisPressedRight ("Horizontal")) {
									FlipX (false);
								}
							}

						}	
					}	
				}
			} else if (GameControllerScripts.Instance.IsEndGame () && GameControllerScripts.Instance.GetLevel() > 0) {
				// At the end of a boss level, flagEndgame makes the win sequence start once, and
				// only if the player is alive. Scale and sprite flip return to the values Init
				// sets.
				if (!flagEndgame) {
					flagEndgame = true;
					if (!isDead) {
						anim.enabled = false;
						tf.localScale = new Vector2 (1.5f, 1.5f);
						sr.flipX = true;
						anim.enabled = true;
						anim.ResetTrigger ("Die");
						anim.ResetTrigger ("Run");
						anim.SetTrigger ("Win");
						StartCoroutine (AnimationWin ());
					}
				}

			} else if (GameControllerScripts.Instance.IsPause()){
				// While paused the Animator stops, which holds the current frame.
				anim.enabled = false;
			}
	}

	/// <summary>
	/// Plays the win music and an attack sound every 30 frames over 151 frames: at counts 0, 30,
	/// 60, 90, 120 and 150, six sounds in all.
	/// </summary>
	IEnumerator AnimationWin(){
		int count = 0;
		AudioManager.Instance.PlayWinBGM ();
		while (count != 151) {
			if (count % 30 == 0) {
				AudioManager.Instance.PlayAttackSE ();
			}
			count++;
			yield return new WaitForEndOfFrame ();
		}
	}

	/// <summary>
	/// Public: returns to the idle pose and clears crouch and run when the stick is released,
	/// except in the air, after death or at game end.
	/// </summary>
	public void ReleaseJoystick(){
		if (!GameControllerScripts.Instance.IsEndGame()){
			if (!isDead) {
				if (!isFlying){
					updateAnimation ("idle");
					anim.enabled = false;
					isSitting = false;
					isRunning = false;
				}
			}
		}
		
	}

	/// <summary>
	/// Public: adds the 5000 perfect bonus if the round ended at full health 9, then turns the
	/// remaining health into score.
	/// </summary>
	public void EndAnimationWin(){
		if (health == 9) {
			GameControllerScripts.Instance.GetPerfectScore ();
			GameControllerScripts.Instance.IncreaseScore (5000);
		}

		StartCoroutine (CalculateScore());
	}

	/// <summary>
	/// Removes one health point every 15 frames, adding 800 each and updating the bar. count resets
	/// after each point, so the loop ends 40 frames after the last one. From health 9 that is 9 ×
	/// 800 = 7200 points over 9 × 15 + 40 = 175 frames.
	/// </summary>
	IEnumerator CalculateScore(){
		
		int count = 0;
		while (count < 40) {
			count ++;
			if (count == 15) {
				if (health > 0) {
					health--;	
					playerHealth.fillAmount = (float)health / 9;
					if (health > 4) {
						playerHealth.sprite = listHealth [0];
					} else {
						playerHealth.sprite = listHealth [1];
					}
					AudioManager.Instance.PlayScoreSE ();
					GameControllerScripts.Instance.IncreaseScore (800);
					count = 0;
				}
			}
			yield return new WaitForEndOfFrame ();
		}
		AudioManager.Instance.StopSE ();
		// Picks the next stage: (level - 1) % 5 == 2 goes to bonus stage -((level - 1) / 5 + 1),
		// so level 3 leads to -1 and level 8 to -2. Levels 5, 10 and so on play the bell kick
		// first, and all others go to level + 1.
		if (((GameControllerScripts.Instance.GetLevel () -1) % 5) == 2){
			GameControllerScripts.Instance.GoToStageScreen (- ((GameControllerScripts.Instance.GetLevel() - 1)/5 + 1));	
			AudioManager.Instance.PlayMainBGM ();	
		}
		else if (((GameControllerScripts.Instance.GetLevel () -1) % 5) == 4) {
			StartCoroutine (KickBell ());
		}

		else {
			GameControllerScripts.Instance.GoToStageScreen (GameControllerScripts.Instance.GetLevel () + 1);	
			AudioManager.Instance.PlayMainBGM ();	
		}

		
	}

	// Check FlipX character
	private bool CanFlip(){
		return !isFlying && isIdle;
	}

	 void Wait(){
		wait = WaitSeconds ();
		StartCoroutine(wait);
	}

	/// <summary>
	/// Ends the game and plays the death animation and sound. AfterDie decides what comes next two
	/// seconds later.
	/// </summary>
	void Die(){
		AudioManager.Instance.StopBGM ();
		AudioManager.Instance.PlayDeadSE ();
		GameControllerScripts.Instance.EndGame ();
		isDead = true;
		anim.enabled = true;
		anim.ResetTrigger ("Win");
		anim.ResetTrigger ("Run");
		anim.SetTrigger ("Die");
		StartCoroutine (AfterDie ());
	}

	IEnumerator AfterDie(){
		yield return new WaitForSeconds (2f);

		// Lives are lost only in boss levels, so dying on the bonus stage costs nothing.
		if (GameControllerScripts.Instance.GetLevel () > 0) {
			GameControllerScripts.Instance.SetLives (GameControllerScripts.Instance.GetLives () - 1);
		} 

		if (GameControllerScripts.Instance.GetLives () > 0) {
			AudioManager.Instance.PlayMainBGM ();	
			if (GameControllerScripts.Instance.GetLevel () > 0) {
				GameControllerScripts.Instance.GoToStageScreen (GameControllerScripts.Instance.GetLevel ());
			} 
			else {
				// After a bonus stage the game continues at the boss level after it: (-level - 1)
				// * 5 + 4 maps -1 to 4 and -2 to 9.
				int lv = (GameControllerScripts.Instance.GetLevel() * -1 - 1)*5 + 4;
				GameControllerScripts.Instance.GoToStageScreen (lv);
			}
		} else {
			anim.enabled = false;
			GameControllerScripts.Instance.GameOver();
		}	
	}

	/// <summary>
	/// After 10 frames attacks are allowed again and the hit flag is cleared, except after a fly
	/// kick, where landing in Update restores canKick.
	/// </summary>
	IEnumerator WaitSeconds(){
		int countFrame = 0;
		while (countFrame < 10) {
			countFrame ++;	
			yield return new WaitForEndOfFrame ();
		}
		if (!isFlyKick) {
			canKick = true;
			isAttackSuccess = false;
		} 
	}

	// Boss character attack
	void damaged(){
		// Taking a hit: hides every hitbox, loses one health point, stops physics, saves x for the
		// shake and turns invulnerability on, which this method does not turn off. The bar
		// switches to the low sprite when health reaches exactly 4.
		flyKick.SetActive (false);
		highKick.SetActive (false);
		lowKick.SetActive (false);
		structKick.SetActive (false);
		highPunch.SetActive (false);
		lowPunch.SetActive (false);
		anim.enabled=false;
		health--;
		playerHealth.fillAmount = (float)health / 9;
		if (health == 4) {
			playerHealth.sprite = listHealth [1];
		}
		rb.gravityScale = 0;
		rb.velocity = Vector2.zero;

		oldPosX = tf.localPosition.x;
		isDamaged = true;
		isInvurable = true;
		AudioManager.Instance.PlayPlayerHittedSE ();
		StartCoroutine (actionDamaged ());
	}

	/// <summary>
	/// Shakes by ±0.02 around oldPosX on each of the first 20 frames. On frame 20 gravity returns,
	/// crouch and run clear, the attack and jump coroutines stop, and Die runs if health is 0 or
	/// less. On frame 30 isDamaged clears, which lets Update read input again.
	/// </summary>
	IEnumerator actionDamaged(){
		int count=0;
		while (isDamaged) {
			count++;
			if (count <= 20) {
				if (count % 2 == 0) {
					tf.localPosition = new Vector2 (oldPosX - 0.02f, tf.localPosition.y);

				} else {
					tf.localPosition = new Vector2 (oldPosX + 0.02f, tf.localPosition.y);
				}
			}

			if (count == 20) {
				rb.gravityScale = 1;
				rb.velocity = Vector2.zero;
				isSitting = false;
				isRunning = false;
				if (coroutineAttack != null) {
					StopCoroutine (coroutineAttack);
				}
				if (coroutineJump != null) {
					StopCoroutine (coroutineJump);
				}

				if (health <= 0) {
					Die ();
				}

			}
			if (count == 30) {
				isDamaged = false; // break damaged loop
			}

			yield return new WaitForEndOfFrame ();
		}
		yield return false;

	}

	/// <summary>
	/// Each attack method sets its typeAttack code, shows only its own hitbox and clears canKick.
	/// </summary>
	void HighKick(){
		typeAttack = 0;
		lowKick.SetActive (false);
		structKick.SetActive (false);
		flyKick.SetActive (false);
		highPunch.SetActive (false);
		lowPunch.SetActive (false);
		highKick.SetActive (true);
		canKick = false;
	}

	void LowKick(){
		typeAttack = 2;
		lowKick.SetActive (true);
		structKick.SetActive (false);
		flyKick.SetActive (false);
		highPunch.SetActive (false);
		lowPunch.SetActive (false);
		highKick.SetActive (false);
		canKick = false;
	}

	void StructKick(){
		typeAttack = 1;
		lowKick.SetActive (false);
		structKick.SetActive (true);
		flyKick.SetActive (false);
		highPunch.SetActive (false);
		lowPunch.SetActive (false);
		highKick.SetActive (false);
		canKick = false;
	}

	void HighPunch(){
		typeAttack = 4;
		lowKick.SetActive (false);
		structKick.SetActive (false);
		flyKick.SetActive (false);
		highPunch.SetActive (true);
		lowPunch.SetActive (false);
		highKick.SetActive (false);
		canKick = false;
	}

	void LowPunch(){
		typeAttack = 3;
		lowKick.SetActive (false);
		structKick.SetActive (false);
		flyKick.SetActive (false);
		highPunch.SetActive (false);
		lowPunch.SetActive (true);
		highKick.SetActive (false);
		canKick = false;
	}

		
	void FlyKick(){
		typeAttack = 5;
		lowKick.SetActive (false);
		structKick.SetActive (false);
		flyKick.SetActive (true);
		highPunch.SetActive (false);
		lowPunch.SetActive (false);
		highKick.SetActive (false);
		canKick = false;
	}

	/// <summary>
	/// Hides every hitbox, makes the player idle and starts the cooldown. It is called by the
	/// Attack timer and also on landing.
	/// </summary>
	void EndAttack(){
		isIdle = true;
		lowKick.SetActive (false);
		structKick.SetActive (false);
		flyKick.SetActive (false);
		highPunch.SetActive (false);
		lowPunch.SetActive (false);
		highKick.SetActive (false);
		typeAttack = -1;
		Wait ();	
	}

	public int GetTypeAttack(){
		return typeAttack;
	}

	// FlipX character (Mirror)
	void FlipX(bool RightToLeft){
		// A flip happens only when facing the other way, so a repeated call does nothing. Turning
		// left negates the scale and moves +0.55, and turning right moves -0.55, so turning and
		// turning back returns to the same x.
		if (RightToLeft) {
			if (tf.localScale.x > 0) {
				tf.localScale = new Vector2 (tf.localScale.x * -1, tf.localScale.y);
				tf.localPosition = new Vector2 (tf.localPosition.x + 0.55f, tf.localPosition.y);
			}
		} else {
			if (tf.localScale.x < 0) {
				tf.localScale = new Vector2 (tf.localScale.x * -1, tf.localScale.y);
				tf.localPosition = new Vector2 (tf.localPosition.x - 0.55f, tf.localPosition.y);
			}
		}
	}

	// Time out attack
	IEnumerator Attack(){
		// The hitbox stays active 0.2 seconds. If AttackSuccess has not flagged a hit by then, the
		// miss sound plays.
		yield return new WaitForSeconds (0.2f);
		if (!isAttackSuccess) {
			AudioManager.Instance.PlayAttackSE ();
		}
		EndAttack ();
	}

	// ----------------Jump---------------------

	IEnumerator JumpCross(bool isRight){
		// Moves sideways each frame while airborne. The step is speedJump * deltaTime capped at
		// 0.2: about 0.083 at 60 fps, and the cap applies only to frames longer than 0.04 seconds.
		// Past the facing-dependent edge the player flips, and a reversed JumpCross replaces this
		// one, bouncing off the wall.
		while (!isOnGround) {
			float jump = speedJump * Time.deltaTime;
			if (jump > 0.2f) {
				jump = 0.2f;
			}
			if (isRight) {
				if (tf.localScale.x > 0) {
					if (tf.localPosition.x <= 5.1f) {
						tf.localPosition = new Vector2 (tf.localPosition.x + jump, tf.localPosition.y);
					} else {
						FlipX (true);
						StopCoroutine (coroutineJump);
						coroutineJump = JumpCross (false);
						StartCoroutine (coroutineJump);
					}
				} else {
					if (tf.localPosition.x <= 6) {
						tf.localPosition = new Vector2 (tf.localPosition.x + jump, tf.localPosition.y);
					} else {
						FlipX (true);
						StopCoroutine (coroutineJump);
						coroutineJump = JumpCross (false);
						StartCoroutine (coroutineJump);
					}
				}
			}

			if (!isRight){
				if (tf.localScale.x < 0) {
					if (tf.localPosition.x >= -5.1f) {
						tf.localPosition = new Vector2 (tf.localPosition.x - jump, tf.localPosition.y);
					} else {
						FlipX (false);
						StopCoroutine (coroutineJump);
						coroutineJump = JumpCross (true);
						StartCoroutine (coroutineJump);
					}
				} else {
					if (tf.localPosition.x >= -6) {
						tf.localPosition = new Vector2 (tf.localPosition.x - jump, tf.localPosition.y);
					} else {
						FlipX (false);
						StopCoroutine (coroutineJump);
						coroutineJump = JumpCross (true);
						StartCoroutine (coroutineJump);
					}
				}
			}
			yield return new WaitForEndOfFrame ();
		}
	}

	// Attack enemy
	public void AttackSuccess(){
		// Public, called when a hitbox lands. It moves the hit effect to the active hitbox. In
		// boss levels it freezes the player by saving velocity, stopping gravity and pinning x,
		// and it blocks input and damage. On the bonus stage it only counts the hit. With
		// typeAttack -1 the effect keeps its last position.
		isAttackSuccess = true;
		AudioManager.Instance.PlayBossHittedSE ();
		switch(typeAttack){
		case 0:
			effectAttack.transform.localPosition = highKick.transform.localPosition;
			break;

		case 1:
			effectAttack.transform.localPosition = structKick.transform.localPosition;
			break;

		case 2:
			effectAttack.transform.localPosition = lowKick.transform.localPosition;
			break;

		case 3:
			effectAttack.transform.localPosition = lowPunch.transform.localPosition;
			break;

		case 4:
			effectAttack.transform.localPosition = highPunch.transform.localPosition;
			break;

		case 5:
			effectAttack.transform.localPosition = flyKick.transform.localPosition;
			break;
		}

		effectAttack.SetActive (true);

		if (GameControllerScripts.Instance.GetLevel () > 0) {
			isIdle = false;
			rb.gravityScale = 0;
			oldVelocity = rb.velocity;
			rb.velocity = Vector2.zero;
			oldPosX = tf.localPosition.x;
			isInvurable = true;
			isAttacked = true;
			AudioManager.Instance.PlayBossHittedSE ();
		} else {
			countAttackSuccess++;
		}
		StartCoroutine (ActionAttack(typeAttack));
	}

	public bool GetStatusDamaged(){
		return isDamaged;
	}

	private bool isInvurable = false;
	private bool isAttacked = false;
	Vector2 oldVelocity;
	/// <summary>
	/// In boss levels the player is held at oldPosX for 20 frames. Then the effect hides, gravity
	/// and the saved velocity return, invulnerability clears unless the enemy is throwing its
	/// chain, and the score appears. The bonus stage waits 5 frames before scoring.
	/// </summary>
	IEnumerator ActionAttack(int type){
		int count=0;
		if (GameControllerScripts.Instance.GetLevel () > 0) {
			while (count < 20) {
				count++;
				tf.localPosition = new Vector2 (oldPosX, tf.localPosition.y);

				if (count == 20) {
					
					effectAttack.SetActive (false);
					isAttacked = false;
					rb.gravityScale = 1;
					rb.velocity = oldVelocity;
					if (!enemyScript.IsThrowChain ()) {
						isInvurable = false;
					}

					StartCoroutine (EffectScore (type));
				}

				yield return new WaitForEndOfFrame ();
			}
		} else {

			while (count < 5) {
				count++;
				if (count == 5) {	
					effectAttack.SetActive (false);
					StartCoroutine (EffectScore (type));
				}
				yield return new WaitForEndOfFrame ();
			}
		}
	}

	/// <summary>
	/// Points by attack code: 200, 300, 200, 100, 100, 300, and 100 for any other code. Levels
	/// below 0 give a flat 200. The score is added at once and the popup shows for 30 frames.
	/// </summary>
	public IEnumerator EffectScore(int type){
		int count = 0;
		int _score = 0;
		switch (type) {
		case 0:
			_score = 200;
			break;

		case 1:
			_score = 300;
			break;

		case 2:
			_score = 200;
			break;

		case 3:
			_score = 100;
			break;

		case 4:
			_score = 100;
			break;

		case 5:
			_score = 300;
			break;

		default:
			_score = 100;
			break;
		}
		if (GameControllerScripts.Instance.GetLevel() < 0) {
			_score = 200;
		}

		textEffectScore.text = _score.ToString ();

		GameControllerScripts.Instance.IncreaseScore (_score);

		// Maps the effect's world x to the UI text x: an effect at x = 3.06 gives posx 0.5 and a
		// text x of 480 × 0.5 - 20 = 220.
		float posx = effectAttack.transform.position.x / 6.12f;

		textEffectScore.rectTransform.localPosition = new Vector2 (480 * posx - 20, textEffectScore.rectTransform.localPosition.y);

		textEffectScore.gameObject.SetActive (true);
		while (count < 30) {
			count ++;	
			yield return new WaitForEndOfFrame ();
		}
		textEffectScore.gameObject.SetActive (false);

		yield return false;
	}

	void OnTriggerEnter2D(Collider2D collider){
		// Every tag is ignored while invulnerable. Each hit calls damaged, and all tags except
		// BonusWeapon report a weapon or attack hit to the enemy. Weapon and Darts objects go back
		// to their pools.
		if (collider.tag == "EnemyAttack" && !isInvurable) {
			damaged ();
			enemyScript.AttackSuccess ();
		}
		else if (collider.tag == "Weapon" && !isInvurable) {
			damaged ();
			enemyScript.WeaponSuccess ();

			effectAttack.SetActive (true);
			effectAttack.transform.position = collider.transform.position;

			FirePool.Instance.DeactiveGameobject (collider.gameObject);
		}
		else if (collider.tag == "Chain" && !isInvurable) {
			damaged ();
			enemyScript.WeaponSuccess ();

			effectAttack.SetActive (true);
			effectAttack.transform.position = collider.transform.position;
		}
		else if (collider.tag == "Darts" && !isInvurable) {
			damaged ();
			enemyScript.WeaponSuccess ();

			effectAttack.SetActive (true);
			effectAttack.transform.position = collider.transform.position;

			DartsPool.Instance.DeactiveGameobject (collider.gameObject);
		}
		else if (collider.tag == "Fly" && !isInvurable) {
			damaged ();
			enemyScript.WeaponSuccess ();

			effectAttack.SetActive (true);
			// The effect height depends on the enemy's y. At exactly -3 it lands at 0.81, and any
			// other y adds 4.16, so -4 gives 0.16.
			if (enemyScript.gameObject.transform.localPosition.y == -3) {
				effectAttack.transform.localPosition = new Vector2 (collider.transform.localPosition.x, enemyScript.gameObject.transform.localPosition.y + 3.81f);
			} else {
				effectAttack.transform.localPosition = new Vector2 (collider.transform.localPosition.x, enemyScript.gameObject.transform.localPosition.y + 4.16f);
			}
		}
		else if (collider.tag == "BonusWeapon" && !isInvurable) {
			// Hidden at once, hurts the player, and its effect hides after 10 frames without
			// notifying any enemy.
			collider.gameObject.SetActive (false);
			damaged ();
			effectAttack.gameObject.SetActive (true);
			effectAttack.transform.position = collider.transform.position;
			StartCoroutine (DisableEffectAttackWeapon ());
		}
	}

	IEnumerator DisableEffectAttackWeapon(){
		int count = 0;
		while (count < 10) {
			count ++;
			yield return new WaitForEndOfFrame ();
		}
		effectAttack.SetActive (false);	
	}

	public void DisableEffectAttack(){
		isInvurable = false;
		effectAttack.SetActive (false);
	}

	public void SetInvurable(bool isInvurable){
		this.isInvurable = isInvurable;
	}

	public bool GetOnGroundState(){
		return isOnGround;
	}

	/// <summary>
	/// Public: counts bonus-stage weapons. The check is == 10, so only the tenth call ends the
	/// stage.
	/// </summary>
	public void CountWeaponDisabled(){
		countWeapon++;
		if (countWeapon == 10) {
			GameControllerScripts.Instance.EndGame ();
			StartCoroutine (GoToNextLevel ());
		}
	}

	/// <summary>
	/// Waits 120 frames. At frame 20 it shows the smile sprite and gives the 5000 perfect bonus if
	/// exactly 10 hits landed. It then goes to the boss level given by the same mapping as
	/// AfterDie.
	/// </summary>
	IEnumerator GoToNextLevel(){
		int count = 0;

		while (count < 120) {
			count++;
			if (count == 20) {
				sr.sprite = listSprite [7];
				if (countAttackSuccess == 10) {
					GameControllerScripts.Instance.GetPerfectScore ();
					GameControllerScripts.Instance.IncreaseScore (5000);
				}
			}
			yield return new WaitForEndOfFrame ();
		}

		int lv = (GameControllerScripts.Instance.GetLevel() * -1 - 1)*5 + 4;
		GameControllerScripts.Instance.GoToStageScreen (lv);
	}

	/// <summary>
	/// Runs to x = -3.88 from either side, facing the way it moves. It then faces right and starts
	/// a right diagonal jump the same way Update does, while FlyKickBell plays the kick.
	/// </summary>
	IEnumerator KickBell(){

		if (tf.localPosition.x < -3.88f) {
			while (tf.localPosition.x < -3.88f) {
				tf.localScale = new Vector2 (1.5f, 1.5f);
				tf.localPosition = new Vector2 (tf.localPosition.x + speedRun * Time.deltaTime, tf.localPosition.y);
				updateAnimation ("idle");
				anim.SetTrigger("Run");
				anim.enabled = true;
				isRunning = true;
				yield return new WaitForEndOfFrame ();	
			}		
		} else {
			while (tf.localPosition.x > -3.88f) {
				tf.localScale = new Vector2 (-1.5f, 1.5f);
				tf.localPosition = new Vector2 (tf.localPosition.x - speedRun * Time.deltaTime, tf.localPosition.y);
				updateAnimation ("idle");
				anim.SetTrigger("Run");
				anim.enabled = true;
				isRunning = true;
				yield return new WaitForEndOfFrame ();	
			}	
		}

		tf.localScale = new Vector2 (1.5f, 1.5f);

		tf.localPosition = new Vector2(tf.localPosition.x, -3.99f);
		rb.gravityScale = 1;
		rb.velocity = Vector2.zero;
		isOnGround = false;
		if (tf.localScale.x < 0) {
			FlipX (false);
		}

		updateAnimation("fly");
		isFlying = true;
		rb.AddForce (new Vector2 (0, forceJump));

		if (coroutineJump != null) {
			StopCoroutine (coroutineJump);
		}
		coroutineJump = JumpCross (true);
		StartCoroutine (coroutineJump);

		StartCoroutine (FlyKickBell());


	}

	/// <summary>
	/// After 20 frames the fly kick pose shows, the bell rings, and the bell shakes ±0.02 around
	/// its start for frames 21 to 150. From frame 31 the player shows "fly" in the air or the smile
	/// sprite once landed. Finally the bell is put back and the next level starts.
	/// </summary>
	IEnumerator FlyKickBell(){
		int count = 0;
		while (count < 20) {
			count++;
			yield return new WaitForEndOfFrame ();
		}
		updateAnimation ("flykick");

		AudioManager.Instance.PlayRingBellSE ();
		float oldX = bell.transform.localPosition.x;
		while (count < 150) {
			count++;
			if (count % 2 == 0) {
				bell.transform.localPosition = new Vector2 (oldX + 0.02f, bell.transform.localPosition.y);
			} else {
				bell.transform.localPosition = new Vector2 (oldX - 0.02f, bell.transform.localPosition.y);
			}

			if (count > 30) {
				if (!isOnGround) {
					updateAnimation ("fly");
				} else {
					sr.sprite = listSprite [7];
				}
			}
			yield return new WaitForEndOfFrame ();
		}

		bell.transform.localPosition = new Vector2 (oldX, bell.transform.localPosition.y);
		AudioManager.Instance.PlayMainBGM ();
		GameControllerScripts.Instance.GoToStageScreen (GameControllerScripts.Instance.GetLevel () + 1);
	}

}
