/*
 * Runs one enemy fighter frame by frame from Update whenever the game is neither over nor paused.
 * When idle it chooses to walk toward the player, flee when the player is very close and on the
 * ground, answer the player's current attack type with a melee strike, or cycle through three
 * chain throws at medium range. Melee strikes follow frame thresholds (prepare pose, strike with
 * one hitbox active, idle), while throws stay active until EndAttack is called from outside this
 * class. Being hit shakes the body for 20 frames before dying or fleeing, and a landed hit holds
 * both sides invulnerable through coroutines. Awake must cache the "Chain" child before Init or
 * any other method touches it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy3 : Enemy {
	/// <summary>
	/// Hitbox objects for the four melee strikes; each strike method activates one and hides the
	/// rest, and all four are hidden when a strike ends, when this enemy is damaged, or when a hit
	/// lands.
	/// </summary>
	[SerializeField]
	protected GameObject kick;
	[SerializeField]
	protected GameObject lowPunch;
	[SerializeField]
	protected GameObject highPunch;
	[SerializeField]
	protected GameObject punch;
	
	/// <summary>
	/// Set by the three throw methods and cleared only by EndAttack; IsThrowChain reports it.
	/// </summary>
	private bool isThrowChain = false;
	
	/// <summary>
	/// The chain has its own SpriteRenderer and Animator, positioned and enabled separately from
	/// the body for idle, prepare and throw poses.
	/// </summary>
	private GameObject chain;
	private SpriteRenderer chainSprite;
	private Animator chainAnim;
	
	[SerializeField]
	private Sprite spriteChainForPrepare;
	
	/// <summary>
	/// Thresholds compared with frameCountAttack: prepare pose at the first, strike at the second,
	/// back to idle at the third; Init shrinks them with the level.
	/// </summary>
	private int countFramePrepare = 10;
	private int countFrameAttack = 20;
	private int countFrameStopAttack = 30;
	
	/// <summary>
	/// A walk moves one step when frameCountWalking reaches countFrameRun and ends at
	/// countFrameIdle.
	/// </summary>
	private int countFrameRun = 10;
	private int countFrameIdle = 20;
	
	/// <summary>
	/// Cycles 0, 1, 2 so successive throws go high, middle, low.
	/// </summary>
	private int countThrow = 0;
	
	/// <summary>
	/// Threshold for the 0-9 roll that decides whether a walk turns into a throw.
	/// </summary>
	private int random = 3;
	
	/// <summary>
	/// Children of the chain, collected in Awake and hidden again on every Init.
	/// </summary>
	private List<GameObject> childChain = new List<GameObject>();

	/// <summary>
	/// Restores the base frame counts before subtracting the level reduction, so repeated Init
	/// calls do not stack the reduction.
	/// </summary>
	public override void Init() {
		base.Init ();
		
		countFramePrepare = 10;
		countFrameAttack = 20;
		countFrameStopAttack = 30;
		
		countFrameRun = 10;
		countFrameIdle = 20;
		
		countThrow = 0;
		
		// Leaves the idle sprite, listSprite[2], shown with the body Animator disabled; Update
		// turns the Animator on only for escaping.
		anim.enabled = true;
		sr.sprite = listSprite[2];
		anim.enabled = false;
		
		// Level scaling: levels 1-5 give 0, 6-10 give 2, 11-15 give 4, 16-20 give 6, and from
		// level 21 the count is capped at 8. At cap, prepare is 2, attack 4, stop 6, run 2 and
		// idle 4 frames.
		int count = 2*((GameControllerScripts.Instance.GetLevel()-1)/5);
		count = count > 7 ? 8 : count;
		
		countFramePrepare -= count;
		countFrameAttack -= count*2;
		countFrameStopAttack -= count*3;
		countFrameRun -= count;
		countFrameIdle -= count*2;
		
		// The chain object itself is re-shown because the "die" pose deactivates it.
		for (int i=0; i<childChain.Count; i++) {
			childChain[i].SetActive(false);
		}
		
		if (chain != null) {
			chain.SetActive(true);
		}
	}
	
	// Use this for initialization
	protected override void Awake() {
		base.Awake ();
		
		// Needs a child named "Chain"; if it is absent this line throws, and several later methods
		// use chainSprite and chainAnim with no null check.
		chain = transform.FindChild("Chain").gameObject;
		chainSprite = chain.GetComponent<SpriteRenderer>();
		chainAnim = chain.GetComponent<Animator>();
		
		for (int i=0; i<chain.transform.childCount; i++) {
			Transform child = chain.transform.GetChild(i);
			childChain.Add(child.gameObject);
		}
	}
	
   #region BaseClass
	/// <summary>
	/// Mirrors the body by negating its x scale and shifts it by 1.1 units to compensate, also
	/// negating the chain's own x scale. The guards make repeat calls harmless: with scale.x 1 at x
	/// 0, FlipX(true) gives scale -1 at x 1.1, and a second FlipX(true) does nothing.
	/// </summary>
	protected override void FlipX(bool RightToLeft) {
		if (RightToLeft) {
			if (tf.localScale.x > 0) {
				tf.localScale = new Vector2(tf.localScale.x * -1, tf.localScale.y);
				tf.localPosition = new Vector2 (tf.localPosition.x + 1.1f, tf.localPosition.y);
				chain.transform.localScale = new Vector2(chain.transform.localScale.x * -1,chain.transform.localScale.y);
			}
		} else {
			if (tf.localScale.x < 0) {
				tf.localScale = new Vector2(tf.localScale.x * -1, tf.localScale.y);
				tf.localPosition = new Vector2 (tf.localPosition.x - 1.1f, tf.localPosition.y);
				chain.transform.localScale = new Vector2(chain.transform.localScale.x * -1,chain.transform.localScale.y);
			}
		}
	}
	
	/// <summary>
	/// Shakes the body 0.02 either side of oldPosX on alternate frames. After 20 frames it clears
	/// the damage, walk and attack states and stops any attack or jump coroutine, then either dies
	/// or, if the player is on the ground, starts fleeing. ResetInvurable is started whenever
	/// health is still above zero.
	/// </summary>
	protected override IEnumerator actionDamaged() {
		int count = 0;
		while (isDamaged) {
			count++;
			if (count%2 == 0) {
				tf.localPosition = new Vector2(oldPosX - 0.02f,tf.localPosition.y);
			} else {
				tf.localPosition = new Vector2(oldPosX + 0.02f,tf.localPosition.y);
			}
			
			if (count == 20) {
				isDamaged = false;
				isWalking = false;
				isAttack = false;
				
				if (coroutineAttack != null) {
					StopCoroutine(coroutineAttack);
				}
				
				if (coroutineJump != null) {
					StopCoroutine(coroutineJump);
				}
				
				if (health <= 0) {
					Die();
				} else {
					if (playerScript.GetOnGroundState() == true) {
						
						if (chainAnim != null) {
							chainAnim.enabled = true;
						}
						
						if (chain != null) {
							chain.transform.localPosition = new Vector2(0.198f,0.927f);
							chain.transform.localScale = new Vector2(1,1);
							chainSprite.flipX = false;
							chainSprite.enabled = true;
						}
						
						isEscape = true;
						anim.enabled = true;
						// Direction 1 moves toward +x and 2 toward -x, so the enemy runs away from
						// the player; a direction already set is kept.
						if (tf.localPosition.x > playerScript.transform.localPosition.x && directionEscape == 0) {
							directionEscape = 1;
						} else if (tf.localPosition.x <= playerScript.transform.localPosition.x && directionEscape == 0) {
							directionEscape = 2;
						}
					}
					
					StartCoroutine(ResetInvurable());
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}
	
	// Update is called once per frame
	private void Update () {
		// While paused only the body Animator is frozen; everything else waits.
		if (!GameControllerScripts.Instance.IsEndGame() && !GameControllerScripts.Instance.IsPause()) {
			// No decisions or movement while dead, while shaking from a hit, or while a landed hit
			// is being held.
			if (!isDead && !isDamaged && !isAttacked) {
				// A new decision is made only when no walk, escape or attack is running.
				if (!isWalking && !isEscape && !isAttack) {
					// Both branches are the same except for escape direction: 1 when scale.x is
					// negative, 2 otherwise.
					if (tf.localScale.x < 0) {
						// Over 2.5 units it walks toward the player, at 0.5 or less with the
						// player grounded it flees, and anywhere between it strikes.
						if (distanceEnemyVsPlayer() > 2.5f) {
							isWalking = true;
							frameCountWalking = 0;
							if (distanceEnemyVsPlayer() <= 4.5f) {
								int rand = Random.Range(0,10);
								// With random at 3, a roll of 4-9 out of 0-9 starts a throw,
								// about a 60% chance each time the enemy begins walking in range.
								if (rand > random) {
									GetAction();
								}
							}
						} else if (distanceEnemyVsPlayer() <= 0.5f && playerScript.GetOnGroundState() == true) {
							isEscape = true;
							directionEscape = 1;
							anim.enabled = true;
							
							if (chainAnim != null) {
								chainAnim.enabled = true;
							}
							
							if (chain != null) {
								chain.transform.localPosition = new Vector2(0.198f,0.927f);
								chain.transform.localScale = new Vector2(1,1);
								chainSprite.flipX = false;
								chainSprite.enabled = true;
							}
						} else {
							// Answers the player's attack type: 2 gives action 3 (low punch), 0, 1
							// and 4 give action 2 (punch), anything else gives action 0 (kick);
							// action 1 is never chosen here.
							switch (playerScript.GetTypeAttack()) {
							case 2:
								action = 3;
								break;
							case 4:
								action = 2;
								break;
							case 0:
								action = 2;
								break;
							case 1:
								action = 2;
								break;
							default:
								action = 0;
								break;
							}
							anim.enabled = false;
							
							// The first four strike decisions attack, and the fifth walks instead;
							// countAttack goes back to 0 only when a walk reaches its idle frame.
							if (countAttack >= 4) {
								isWalking = true;
								frameCountWalking = 0;
							} else {
								isAttack = true;
							}
							countAttack++;
						}
					} else {
						if (distanceEnemyVsPlayer() > 2.5f) {
							isWalking = true;
							frameCountWalking = 0;
							if (distanceEnemyVsPlayer() <= 4.5f) {
								int rand = Random.Range(0,10);
								if (rand > random) {
									GetAction();
								}
							}
						} else if (distanceEnemyVsPlayer() <= 0.5f && playerScript.GetOnGroundState() == true) {
							isEscape = true;
							directionEscape = 2;
							anim.enabled = true;
							
							if (chainAnim != null) {
								chainAnim.enabled = true;
							}
							
							if (chain != null) {
								chain.transform.localPosition = new Vector2(0.198f,0.927f);
								chain.transform.localScale = new Vector2(1,1);
								chainSprite.flipX = false;
								chainSprite.enabled = true;
							}
						} else {
							switch (playerScript.GetTypeAttack()) {
							case 2:
								action = 3;
								break;
							case 4:
								action = 2;
								break;
							case 0:
								action = 2;
								break;
							case 1:
								action = 2;
								break;
							default:
								action = 0;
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
				
				// The walk makes one 0.4-unit step toward the player and then stands; at base
				// counts the step comes on frame 10 and the stop on frame 20, at the level cap on
				// frames 2 and 4.
				if (isWalking) {
					frameCountWalking++;
					if (frameCountWalking == countFrameRun) {
						updateAnimation("run");
						if (tf.localPosition.x > playerScript.transform.localPosition.x) {
							tf.localPosition = new Vector2(tf.localPosition.x - 0.4f,tf.localPosition.y);
						} else {
							tf.localPosition = new Vector2(tf.localPosition.x + 0.4f,tf.localPosition.y);
						}
					} else if (frameCountWalking == countFrameIdle) {
						updateAnimation("idle");
						isWalking = false;
						countAttack = 0;
					}
				} else if (isEscape) {
					// Runs at speedRun units per second, turning back at x 6 and -6, and stops
					// fleeing once the player is more than 3.7 units away.
					anim.enabled = true;
					if (directionEscape == 1) {
						tf.localPosition = new Vector2 (tf.localPosition.x + speedRun*Time.deltaTime, tf.localPosition.y);
						if (tf.localPosition.x >= 6) {
							directionEscape = 2;
						}
					} else if (directionEscape == 2) {
						tf.localPosition = new Vector2 (tf.localPosition.x - speedRun*Time.deltaTime, tf.localPosition.y);
						if (tf.localPosition.x <= -6) {
							directionEscape = 1;
						}
					}
					
					if (distanceEnemyVsPlayer() > 3.7f) {
						isEscape = false;
						directionEscape = 0;
						anim.enabled = false;
					}
				} else if (isAttack) {
					anim.enabled = false;
					frameCountAttack++;
					// frameCountAttack rises by one per frame; the three thresholds fire on exact
					// equality.
					if (frameCountAttack == countFramePrepare) {
						updateAnimation("prepare");
					} else if (frameCountAttack == countFrameAttack) {
						switch (action) {
						case 0:
							Kick();
							updateAnimation("kick");
							break;
						case 1:
							HighPunch();
							updateAnimation("highpunch");
							break;
						case 2:
							Punch();
							updateAnimation("punch");
							break;
						case 3:
							LowPunch();
							updateAnimation("lowpunch");
							break;
						case 4:
							HighThrow();
							updateAnimation("highpunch");
							break;
						case 5:
							Throw();
							updateAnimation("punch");
							break;
						case 6:
							LowThrow();
							updateAnimation("lowpunch");
							break;
						}
					} else if (frameCountAttack == countFrameStopAttack) {
						// Throws (actions 4-6) skip this reset, so isAttack stays true and the
						// counter keeps rising until EndAttack or damaged clears it.
						if (action >= 0 && action <= 3) {
							kick.SetActive(false);
							highPunch.SetActive(false);
							punch.SetActive(false);
							lowPunch.SetActive(false);
							updateAnimation("idle");
							isAttack = false;
							frameCountAttack = 0;
						}
					}
				}
				
				//flip
				if (CanFlip()) {
					if (tf.localScale.x > 0) {
						if (playerScript.transform.localScale.x < 0) {
							if ((tf.localPosition.x + 0.5) > playerScript.transform.localPosition.x) {
								FlipX(true);
							}
						} else {
							if (tf.localPosition.x - 0.3f > playerScript.transform.localPosition.x) {
								FlipX(true);	
							}
						}
					} else {
						if (playerScript.transform.localScale.x > 0) {
							if (tf.localPosition.x - 0.5f < playerScript.transform.localPosition.x) {
								if (tf.localScale.x < 0) {
									FlipX(false);
								}
							}
						} else {
							if (tf.localPosition.x + 0.3f < playerScript.transform.localPosition.x) {
								FlipX(false);
							}
						}
					}
				}
			}
		} else if (GameControllerScripts.Instance.IsPause()) {
			anim.enabled = false;
		}
	}
	
	/// <summary>
	/// Replaces the walk just started with a chain throw: action 4, 5, 6 in rotation from
	/// countThrow.
	/// </summary>
	private void GetAction() {
		action = countThrow + 4;
		countThrow++;
		countThrow = countThrow%3;
		
		isWalking = false;
		isAttack = true;
	}
	
	/// <summary>
	/// Hides every body polygon and the head box at the same index, then shows only the pair for
	/// the new pose; headScript.listBoxHead must be at least as long as listPolygon. "highpunch"
	/// shows sprite 7 with polygon 6, and "die" shows no polygon and hides the chain.
	/// </summary>
	protected override void updateAnimation(string anim) {
		for (int i=0; i<listPolygon.Count; i++) {
			listPolygon[i].enabled = false;
			headScript.listBoxHead[i].enabled = false;
		}
		
		switch (anim) {
		case "idle":
			sr.sprite = listSprite[2];
			listPolygon[2].enabled = true;
			headScript.listBoxHead[2].enabled = true;
			this.anim.enabled = false;
			if (chainAnim != null) {
				chainAnim.enabled = true;
			}
			
			if (chain != null) {
				chain.transform.localPosition = new Vector2(0.198f,0.927f);
				chain.transform.localScale = new Vector2(1,1);
				chainSprite.flipX = false;
				chainSprite.enabled = true;
			}
			break;
		case "run":
			sr.sprite = listSprite[3];
			listPolygon[3].enabled = true;
			headScript.listBoxHead[3].enabled = true;
			this.anim.enabled = false;
			break;
		case "prepare":
			// Unlike "idle", this pose uses chain, chainSprite and chainAnim without a null check.
			sr.sprite = listSprite[1];
			listPolygon[1].enabled = true;
			headScript.listBoxHead[1].enabled = true;
			this.anim.enabled = false;
			chainAnim.enabled = false;
			
			chainSprite.sprite = spriteChainForPrepare;
			chain.transform.localPosition = new Vector2(-0.017f,0.912f);
			chain.transform.localScale = new Vector2(1,1);
			chainSprite.enabled = true;
			chainSprite.flipX = false;
			break;
		case "kick":
			sr.sprite = listSprite[5];
			listPolygon[5].enabled = true;
			headScript.listBoxHead[5].enabled = true;
			this.anim.enabled = false;
			break;
		case "lowpunch":
			sr.sprite = listSprite[0];
			listPolygon[0].enabled = true;
			headScript.listBoxHead[0].enabled = true;
			this.anim.enabled = false;
			break;
		case "punch":
			sr.sprite = listSprite[4];
			listPolygon[4].enabled = true;
			headScript.listBoxHead[4].enabled = true;
			this.anim.enabled = false;
			break;
		case "highpunch":
			sr.sprite = listSprite[7];
			this.anim.enabled = false;
			listPolygon[6].enabled = true;
			headScript.listBoxHead[6].enabled = true;
			break;
		case "die":
			this.anim.enabled = false;
			sr.sprite = listSprite[6];
			
			chain.SetActive(false);
			break;
		}
	}
	
	public override void damaged() {
		// Cancels any strike in progress so the frame counter restarts from zero on the next
		// attack.
		anim.enabled = false;
		
		kick.SetActive(false);
		highPunch.SetActive(false);
		punch.SetActive(false);
		lowPunch.SetActive(false);
		
		if (isAttack) {
			isAttack = false;
			frameCountAttack = 0;
		}
		
		health--;
		// Each hit removes one point; the bar is filled out of 9, so health 5 gives about 0.56,
		// and from 4 down the second health sprite is shown.
		enemyHealth.fillAmount = health/9.0f;
		if (health <= 4) {
			enemyHealth.sprite = listHealth[1];
		}
		
		// Centre point for the shake in actionDamaged.
		oldPosX = tf.localPosition.x;
		
		isDamaged = true;
		StartCoroutine(actionDamaged());
	}
	#endregion
	
	private void Kick() {
		// typeAttack tells AttackSuccess which hitbox to place the hit effect on; melee strikes
		// hide the chain.
		typeAttack = 0;

		kick.SetActive(true);
		highPunch.SetActive(false);
		punch.SetActive(false);
		lowPunch.SetActive(false);
		
		canKick = false;
		
		chainAnim.enabled = false;
		chainSprite.enabled = false;
	}
	
	private void HighPunch() {
		typeAttack = 1;

		kick.SetActive(false);
		highPunch.SetActive(true);
		punch.SetActive(false);
		lowPunch.SetActive(false);
		
		canKick = false;
		
		chainAnim.enabled = false;
		chainSprite.enabled = false;
	}
	
	private void Punch() {
		typeAttack = 2;

		kick.SetActive(false);
		highPunch.SetActive(false);
		punch.SetActive(true);
		lowPunch.SetActive(false);
		
		canKick = false;
		
		chainAnim.enabled = false;
		chainSprite.enabled = false;
	}
	
	private void LowPunch() {
		typeAttack = 3;

		kick.SetActive(false);
		highPunch.SetActive(false);
		punch.SetActive(false);
		lowPunch.SetActive(true);
		
		canKick = false;
		
		chainAnim.enabled = false;
		chainSprite.enabled = false;
	}
	
	/// <summary>
	/// The three throws differ only in typeAttack and the chain's height: 0.787, 0.507 and 0.144.
	/// </summary>
	private void HighThrow() {
		canKick = false;
		chainSprite.enabled = true;

		typeAttack = 4;
		chainSprite.flipX = true;
		chain.transform.localScale = new Vector2(1,1);
		chainAnim.enabled = true;
		
		chainAnim.ResetTrigger("Idle");
		chainAnim.SetTrigger("Attack");
		chain.transform.localPosition = new Vector2(0.838f,0.787f);
		
		isThrowChain = true;
	}
	
	private void Throw() {
		canKick = false;
		chainSprite.enabled = true;

		typeAttack = 5;
		chainSprite.flipX = true;
		chain.transform.localScale = new Vector2(1,1);
		chainAnim.enabled = true;
		
		chainAnim.ResetTrigger("Idle");
		chainAnim.SetTrigger("Attack");
		chain.transform.localPosition = new Vector2(0.838f,0.507f);
		
		isThrowChain = true;
	}
	
	private void LowThrow() {
		canKick = false;
		chainSprite.enabled = true;

		typeAttack = 6;
		chainSprite.flipX = true;
		chain.transform.localScale = new Vector2(1,1);
		chainAnim.enabled = true;
	
		chainAnim.ResetTrigger("Idle");
		chainAnim.SetTrigger("Attack");
		chain.transform.localPosition = new Vector2(0.838f,0.144f);
		
		isThrowChain = true;
	}
	
	/// <summary>
	/// For throw types 4-6 no case matches, so the effect appears wherever it last was. The enemy
	/// stays invulnerable until ActionAttack clears it.
	/// </summary>
	public override void AttackSuccess() {
		switch (typeAttack) {
		case 0:
			effectAttack.transform.localPosition = kick.transform.localPosition;
			break;
		case 1:
			effectAttack.transform.localPosition = highPunch.transform.localPosition;
			break;
		case 2:
			effectAttack.transform.localPosition = punch.transform.localPosition;
			break;
		case 3:
			effectAttack.transform.localPosition = lowPunch.transform.localPosition;
			break;
		}
		effectAttack.SetActive(true);
		
		kick.SetActive(false);
		highPunch.SetActive(false);
		punch.SetActive(false);
		lowPunch.SetActive(false);
		
		isAttacked = true;
		
		isInvurable = true;
		headScript.isInvurable = true;
		StartCoroutine(ActionAttack());
	}
	
	public override void WeaponSuccess() {
		// Freezes the chain at the moment of contact.
		chainAnim.enabled = false;

		isAttacked = true;

		isInvurable = true;
		headScript.isInvurable = true;
		StartCoroutine(WeaponAttack());
	}
	
	/// <summary>
	/// Loops on isAttack, so it runs until EndAttack or damaged ends the throw. From frame 20 it
	/// keeps the player invulnerable, and on frame 30 it reverses the chain: a normalized time
	/// below 0.1 jumps to 0.9, below 0.5 maps t to 1-t (0.3 becomes 0.7), then the chain Animator
	/// resumes.
	/// </summary>
	private IEnumerator WeaponAttack() {
		int count = 0;
		while (isAttack) {
			count++;
			if (count >= 20) {
				playerScript.DisableEffectAttack();
				playerScript.SetInvurable(true);
			}
			
			if (count == 30) {
				playerScript.DisableEffectAttack();
		
				float normalizedTime = chainAnim.GetCurrentAnimatorStateInfo(0).normalizedTime;
				if (normalizedTime < 0.1) {
					chainAnim.Play("ChainAttack",0,0.9f);
				} else if(normalizedTime < 0.5) {
					chainAnim.Play("ChainAttack",0,1-normalizedTime);
				}
				
				chainAnim.enabled = true;
			}
			yield return new WaitForEndOfFrame();
		}
		
		playerScript.DisableEffectAttack();
		playerScript.SetInvurable(false);

		isAttacked = false;

		isInvurable = false;
		headScript.isInvurable = false;
		effectAttack.SetActive(false);
	}
	
	/// <summary>
	/// Holds the landed-hit state for 30 frames, then clears it and the effect.
	/// </summary>
	protected override IEnumerator ActionAttack() {
		int count = 0;
		while (isAttacked) {
			count++;
			if (count == 30) {
				isAttacked = false;
				
				isInvurable = false;
				headScript.isInvurable = false;
				effectAttack.SetActive(false);
				playerScript.DisableEffectAttack();
			}
			yield return new WaitForEndOfFrame();
		}
		playerScript.DisableEffectAttack();
		yield return false;
	}
	
	public override bool IsThrowChain() {
		return isThrowChain;
	}
	
	/// <summary>
	/// Ends a chain throw: clears the throw flag, returns the chain Animator to Idle, hides all
	/// hitboxes, resets the attack counter and faces the player again.
	/// </summary>
	public void EndAttack() {
		isThrowChain = false;
		playerScript.SetInvurable(false);

		if (transform.localScale.x > 0) {
			chain.transform.localScale = new Vector2(chain.transform.localScale.x * -1,chain.transform.localScale.y);
		}
	
		chainAnim.ResetTrigger("Attack");
		chainAnim.SetTrigger("Idle");
		
		kick.SetActive(false);
		highPunch.SetActive(false);
		punch.SetActive(false);
		lowPunch.SetActive(false);
		updateAnimation("idle");
		isAttack = false;
		frameCountAttack = 0;
		
		// Same facing test as in Update, so the enemy faces the player as soon as the throw ends.
		if (CanFlip()) {	
			if (tf.localScale.x > 0) {
				if (playerScript.transform.localScale.x < 0) {
					if ((tf.localPosition.x + 0.5) > playerScript.transform.localPosition.x) {
						FlipX(true);
					}
				} else {
					if (tf.localPosition.x - 0.3f > playerScript.transform.localPosition.x) {
						FlipX(true);	
					}
				}
			} else {
				if (playerScript.transform.localScale.x > 0) {
					if (tf.localPosition.x - 0.5f < playerScript.transform.localPosition.x) {
						if (tf.localScale.x < 0) {
							FlipX(false);
						}
					}
				} else {
					if (tf.localPosition.x + 0.3f < playerScript.transform.localPosition.x) {
						FlipX(false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Reverses the chain with the same time mapping as WeaponAttack, without the 30-frame wait,
	/// and starts the player's score effect.
	/// </summary>
	public void TurnBackChain() {
		
		float normalizedTime = chainAnim.GetCurrentAnimatorStateInfo(0).normalizedTime;
		if (normalizedTime < 0.1) {
			chainAnim.Play("ChainAttack",0,0.9f);
		} else if (normalizedTime < 0.5) {
			chainAnim.Play("ChainAttack",0,1-normalizedTime);
		}
		
		StartCoroutine (playerScript.EffectScore(0));
		chainAnim.enabled = true;
	}
}
