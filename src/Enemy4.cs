/*
 * Drives a frame-counted enemy that takes short walk steps, close kicks, dart throws and runs away
 * when the player is within 0.5 units and on the ground. Init shortens every frame threshold as
 * the level rises. Update then runs a state machine over the inherited flags isWalking, isEscape
 * and isAttack, and it decides on a new action only when none of those flags is set. The chosen
 * action number is resolved at the attack frame into a kick hitbox or a pooled dart.
 * updateAnimation swaps the sprite, body polygon and head box together by one shared index. The
 * public hit callbacks cut any attack short and hand control to inherited coroutines.
 */
using UnityEngine;

public class Enemy4 : Enemy
{
    [SerializeField]
    protected GameObject highKick;
    [SerializeField]
    protected GameObject lowKick;

    /// <summary>
    /// Frame thresholds are counted in Update calls, not seconds. Init resets them and then reduces
    /// them by level, so these initial values matter only before Init runs.
    /// </summary>
    private int countFramePrepare = 10;
    private int countFrameAttack = 20;
    private int countFrameStopAttack = 30;
    private int countFrameRun = 10;
    private int countFrameIdle = 20;
    /// <summary>
    /// This is the threshold for the 0..9 roll in Update. Only rolls above it (7, 8 or 9) trigger a
    /// dart throw, so 30% of decisions made between 2.5 and 4.5 units become ranged attacks.
    /// </summary>
    private int random = 6;

    public override void Init ()
    {
        base.Init ();

        // The values are reassigned because the level reduction below subtracts from these fields.
        // Without the reset, a second Init call would subtract again.
        countFramePrepare = 10;
        countFrameAttack = 20;
        countFrameStopAttack = 30;
        countFrameRun = 10;
        countFrameIdle = 20;

        sr.sprite = listSprite [1];
        anim.enabled = false;

        // Integer division adds 2 for every five levels: levels 1 to 5 give 0, 6 to 10 give 2, and
        // 11 to 15 give 4. At level 12 count is 4, so prepare becomes 6, attack 12, stop 18, run 6
        // and idle 12.
        int count = 2 * ((GameControllerScripts.Instance.GetLevel () - 1) / 5);
        // The even counts 0 to 6 pass through unchanged, and 8 or more is pinned to 8. At the cap
        // the thresholds are prepare 2, attack 4, stop 6, run 2 and idle 4, which keeps every
        // threshold positive and in increasing order.
        count = count > 7 ? 8 : count;
        countFramePrepare -= count;
        countFrameAttack -= (count * 2);
        countFrameStopAttack -= (count * 3);
        countFrameRun -= count;
        countFrameIdle -= (count * 2);
    }

    void Update ()
    {	
        if (!GameControllerScripts.Instance.IsEndGame () && !GameControllerScripts.Instance.IsPause ()) {
		
            // While the damage or landed-hit flags are set, no decision, movement or turn happens
            // until those flags are cleared.
            if (!isDead && !isDamaged && !isAttacked) {

                // Decisions are taken only when idle. The two facing branches are identical except
                // for the starting escape direction: 1 moves toward positive x and 2 toward
                // negative x.
                if (!isWalking && !isEscape && !isAttack) {
                    if (tf.localScale.x < 0) {
                        // Beyond 2.5 units a walk cycle starts. Between 2.5 and 4.5 units, a roll
                        // may replace it with a dart throw, because GetAction clears isWalking.
                        if (distanceEnemyVsPlayer () > 2.5f) { 
                            isWalking = true;
                            frameCountWalking = 0;

                            if (distanceEnemyVsPlayer () <= 4.5f) {
                                int rand = Random.Range (0, 10);
                                if (rand > random) {
                                    GetAction (rand);				
                                }
                            }
                        } else {
                            // When the player is within 0.5 units and grounded, the enemy runs
                            // away, driven by the animator rather than by sprite swaps.
                            if (distanceEnemyVsPlayer () <= 0.5f && playerScript.GetOnGroundState ()) {
                                isEscape = true;
                                directionEscape = 1;
                                anim.enabled = true;
                            } else {
                                // Action 0 is the high kick and 1 is the low kick; the choice
                                // depends on the player's posture.
                                if (playerScript.IsSitting () || playerScript.IsRunning ()) {
                                    action = 0;
                                } else {
                                    action = 1;
                                }
                                anim.enabled = false;
                                // After four close attacks in a row the enemy takes a walk cycle
                                // instead. countAttack still increases on this path and is zeroed
                                // only when a walk cycle reaches its idle frame.
                                if (countAttack >= 4) {
                                    isWalking = true;
                                    frameCountWalking = 0;
                                } else {
                                    isAttack = true;
                                }
                                countAttack++;
                            }
                        }
                    } else {
                        if (distanceEnemyVsPlayer () > 2.5f) { 
                            isWalking = true;
                            frameCountWalking = 0;

                            if (distanceEnemyVsPlayer () <= 4.5f) {
                                int rand = Random.Range (0, 10);
                                if (rand > random) {
                                    GetAction (rand);				
                                }
                            }
                        } else {
                            if (distanceEnemyVsPlayer () <= 0.5f && playerScript.GetOnGroundState ()) {
                                isEscape = true;
                                directionEscape = 2;
                                anim.enabled = true;
                            } else {
                                if (playerScript.IsSitting () || playerScript.IsRunning ()) {
                                    action = 0;
                                } else {
                                    action = 1;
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
                }
			
                // A walk cycle is a single step, not continuous motion. At countFrameRun the enemy
                // jumps 0.4 units toward the player's x, and at countFrameIdle it stops; at level
                // 1 these are frames 10 and 20.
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
                    // The escape moves every frame by speedRun scaled by frame time. It bounces
                    // between x = 6 and x = -6 by switching directionEscape.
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

                    // The escape ends at 2.9 units, beyond the 2.5 kick range, so the next
                    // decision starts a walk cycle rather than an immediate kick.
                    if (distanceEnemyVsPlayer () > 2.9f) {
                        isEscape = false;
                        directionEscape = 0;
                        anim.enabled = false;
                    }
                } else if (isAttack) {
                    anim.enabled = false;
                    // The equality checks fire the prepare pose, then the hit, then the reset, in
                    // that order. This relies on Init keeping prepare < attack < stop.
                    frameCountAttack++;
                    if (frameCountAttack == countFramePrepare) {
                        updateAnimation ("prepare");
                    } else if (frameCountAttack == countFrameAttack) {
                        // Cases 0 and 1 come from the close-range choice, and cases 2 to 4 come
                        // from GetAction. Each sprite update follows the hitbox or dart it belongs
                        // to.
                        switch (action) {
                        case 0:
                            HighKick ();
                            updateAnimation ("highkick");
                            break;
                        case 1:
                            LowKick ();
                            updateAnimation ("lowkick");
                            break;
                        case 2:
                            Fire (2, tf.localScale.x < 0);
                            updateAnimation ("highfire");
                            break;
                        case 3:
                            Fire (3, tf.localScale.x < 0);
                            updateAnimation ("midfire");
                            break;
                        case 4:
                            Fire (4, tf.localScale.x < 0);
                            updateAnimation ("lowfire");
                            break;
                        }
                    } else if (frameCountAttack == countFrameStopAttack) {
                        // Both kick hitboxes are turned off whichever one was used. A kick
                        // therefore stays live from the attack frame to the stop frame, which is
                        // 10 frames at level 1.
                        highKick.SetActive (false);
                        lowKick.SetActive (false);
                        updateAnimation ("idle");
                        isAttack = false;
                        frameCountAttack = 0;
                    }
                }
			
                // The enemy turns toward the player using a margin of 0.5 or 0.3 units, chosen by
                // the sign of the player's x scale.
                if (CanFlip ()) {
                    if (tf.localScale.x > 0) {
                        if (playerScript.transform.localScale.x < 0) {
                            if (tf.localPosition.x + 0.5f > playerScript.transform.localPosition.x) {
                                FlipX (true);
                            }
                        } else if (tf.localPosition.x - 0.3f > playerScript.transform.localPosition.x) {
                            FlipX (true);
                        }
                    } else {
                        if (playerScript.transform.localScale.x > 0) {
                            if (tf.localPosition.x - 0.5f < playerScript.transform.localPosition.x) {
                                if (tf.localScale.x < 0) {
                                    FlipX (false);
                                }
                            }
                        } else if (tf.localPosition.x + 0.3f < playerScript.transform.localPosition.x) {
                            FlipX (false);
                        }
                    }
                }
            }
        } else if (GameControllerScripts.Instance.IsPause ()) {
            // While paused the animator stops, so an escape run freezes. When the game has ended
            // but is not paused, the animator is left as it is.
            anim.enabled = false;
        }
    }

    /// <summary>
    /// Maps the roll 7, 8 or 9 to a dart attack: 7 gives action 2 (high), 8 gives 4 (low) and 9
    /// gives 3 (mid). Clearing isWalking makes the attack branch run instead of the walk started
    /// just before.
    /// </summary>
    void GetAction (int rand)
    {
        if (rand % 3 == 0) {
            action = 3;
        } else if (rand % 3 == 1) {
            action = 2;
        } else {
            action = 4;
        }
        isWalking = false;
        isAttack = true;
    }

    /// <summary>
    /// Takes a dart from the pool and starts it at the enemy's position. It passes index 0, 1 or 2
    /// for actions 2, 3 or 4, together with the facing flag.
    /// </summary>
    private void Fire (int action, bool isRight)
    {
        Darts dart = DartsPool.Instance.GetObject ();
        dart.transform.localPosition = transform.localPosition;

        switch (action) {
        case 2:
            dart.Init (0, isRight);
            break;
        case 3:
            dart.Init (1, isRight);
            break;
        case 4:
            dart.Init (2, isRight);
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Every pose uses one index across the sprite list, body polygons and head boxes. All eight of
    /// each are disabled first, then only the matching one is enabled: idle 0, run 1, highfire 2,
    /// prepare 3, lowkick 4, highkick 5, lowfire 6, midfire 7. "die" uses sprite 8 and enables no
    /// collider, so the sprite list needs nine entries.
    /// </summary>
    protected override void updateAnimation (string anim)
    {
        for (int i = 0; i < 8; i++) {
            listPolygon [i].enabled = false;
            headScript.listBoxHead [i].enabled = false;
        }

        switch (anim) {
        case "idle":
            sr.sprite = listSprite [0];
            listPolygon [0].enabled = true;
            headScript.listBoxHead [0].enabled = true;
            // The parameter hides the animator field, so the field is reached through this.
            this.anim.enabled = false;
            break;
        case "run":
            sr.sprite = listSprite [1];
            listPolygon [1].enabled = true;
            headScript.listBoxHead [1].enabled = true;
            this.anim.enabled = false;
            break;
        case "prepare":
            sr.sprite = listSprite [3];
            listPolygon [3].enabled = true;
            headScript.listBoxHead [3].enabled = true;
            this.anim.enabled = false;
            break;
        case "lowfire":
            sr.sprite = listSprite [6];
            listPolygon [6].enabled = true;
            headScript.listBoxHead [6].enabled = true;
            this.anim.enabled = false;
            break;
        case "highkick":
            sr.sprite = listSprite [5];
            listPolygon [5].enabled = true;
            headScript.listBoxHead [5].enabled = true;
            this.anim.enabled = false;
            break;
        case "lowkick":
            sr.sprite = listSprite [4];
            listPolygon [4].enabled = true;
            headScript.listBoxHead [4].enabled = true;
            this.anim.enabled = false;
            break;
        case "midfire":
            sr.sprite = listSprite [7];
            this.anim.enabled = false;
            listPolygon [7].enabled = true;
            headScript.listBoxHead [7].enabled = true;
            break;
        case "highfire":
            sr.sprite = listSprite [2];
            this.anim.enabled = false;
            listPolygon [2].enabled = true;
            headScript.listBoxHead [2].enabled = true;
            break;
        case "die":
            this.anim.enabled = false;
            sr.sprite = listSprite [8];
            break;
        }
    }

    /// <summary>
    /// Cancels any kick in progress so the hitboxes and attack counter start fresh after the hit.
    /// </summary>
    public override void damaged ()
    {
        anim.enabled = false;
        highKick.SetActive (false);
        lowKick.SetActive (false);
        if (isAttack) {
            isAttack = false;
            frameCountAttack = 0;
        }
        health--;
        // The bar is scaled against 9 health, so at 5 health the fill is 5/9, about 0.56. From 4
        // health down, the bar sprite switches to listHealth[1].
        enemyHealth.fillAmount = (float)health / 9;
        if (health <= 4) {
            enemyHealth.sprite = listHealth [1];
        }
        // The pre-hit position and isDamaged are set before the coroutine starts. isDamaged halts
        // Update's state machine until it is cleared.
        oldPosX = tf.localPosition.x;
        isDamaged = true;
        StartCoroutine (actionDamaged ());
    }

    /// <summary>
    /// typeAttack records which hitbox is live so AttackSuccess can place the hit effect on it.
    /// Each kick helper leaves only its own hitbox active.
    /// </summary>
    private void HighKick ()
    {
        typeAttack = 0;
        lowKick.SetActive (false);
        highKick.SetActive (true);
        canKick = false;
    }

    private void LowKick ()
    {
        typeAttack = 1;
        lowKick.SetActive (true);
        highKick.SetActive (false);
        canKick = false;
    }

    /// <summary>
    /// Called when a kick lands. The hit effect appears at the active hitbox, both hitboxes turn
    /// off so the kick cannot register again, and isAttacked pauses the state machine while the
    /// inherited coroutine runs.
    /// </summary>
    public override void AttackSuccess ()
    {
        switch (typeAttack) {
        case 0:
            effectAttack.transform.localPosition = highKick.transform.localPosition;
            break;
        case 1:
            effectAttack.transform.localPosition = lowKick.transform.localPosition;
            break;
        }
        effectAttack.SetActive (true);
        highKick.SetActive (false);
        lowKick.SetActive (false);
        isAttacked = true;
        isInvurable = true;
        StartCoroutine (ActionAttack ());
    }

    /// <summary>
    /// Pauses the enemy the same way as a landed kick, but shows no hit effect.
    /// </summary>
    public override void WeaponSuccess ()
    {
        isAttacked = true;
        isInvurable = true;
        StartCoroutine (ActionAttack ());
    }

    /// <summary>
    /// The player's score effect runs as a coroutine owned by this enemy, so it stops if this
    /// object is deactivated.
    /// </summary>
    public override void AttackWeapon ()
    {
        StartCoroutine (playerScript.EffectScore (0));
    }
}
