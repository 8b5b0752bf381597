/*
 * Drives a frame-counted enemy with four close strikes and three horizontal flying charges. Init
 * shortens the frame thresholds with level. Update runs an idle-decision, walk, escape and attack
 * state machine over inherited flags, and it picks the close strike from the player's running
 * state and attack type. Flying charges leave the frame counter behind; the FlyAttack coroutine
 * moves the enemy, lands it, turns it toward the player and returns it to idle. updateAnimation
 * keeps sprite, body polygon and head box on one index, while the fly hitbox is toggled
 * separately. DamagedWhenFly lets a hit on the fly hitbox cost health without interrupting the
 * charge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy5 : Enemy
{
    [SerializeField]
    private GameObject punch;

    [SerializeField]
    private GameObject midKick;

    [SerializeField]
    private GameObject lowKick;

    [SerializeField]
    private GameObject highKick;

    [SerializeField]
    private GameObject fly;

    /// <summary>
    /// Frame thresholds are counted in Update calls, not seconds. Init resets them and reduces them
    /// by level.
    /// </summary>
    private int countFramePrepare = 10;
    private int countFrameAttack = 20;
    private int countFrameStopAttack = 30;
    private int countFrameRun = 10;
    private int countFrameIdle = 20;
    /// <summary>
    /// Only rolls above 5 (6 to 9) of the 0..9 roll start a flying charge, so 40% of decisions made
    /// between 2.5 and 4.5 units become charges.
    /// </summary>
    private int random = 5;
    /// <summary>
    /// These are the Y positions the three charges are flown at. Every charge lands at y = -4
    /// afterwards, the same as flyLow.
    /// </summary>
    private float flyHight = -3;
    private float flyMid = -3.63f;
    private float flyLow = -4f;
    /// <summary>
    /// Horizontal charge speed in units per second; Fly overwrites its sign before each charge.
    /// </summary>
    private float speedFly = 5;

    public override void Init ()
    {
        base.Init ();

        // The reset is needed because the level reduction below subtracts from these fields; a
        // repeated Init would otherwise subtract twice.
        countFramePrepare = 10;
        countFrameAttack = 20;
        countFrameStopAttack = 30;
        countFrameRun = 10;
        countFrameIdle = 20;

        sr.sprite = listSprite [1];
        anim.enabled = false;

        // Every five levels add 2. At level 7, count is 2, so prepare is 8, attack 16, stop 24,
        // run 8 and idle 16. A count of 8 or more is pinned to 8, which gives the floor of prepare
        // 2, attack 4, stop 6, run 2 and idle 4.
        int count = 2 * ((GameControllerScripts.Instance.GetLevel () - 1) / 5);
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
		
            // While the damage or landed-hit flags are set, no decision, movement or turn happens.
            if (!isDead && !isDamaged && !isAttacked) {

                // The two facing branches differ only in the starting escape direction: 1 moves
                // toward positive x and 2 toward negative x.
                if (!isWalking && !isEscape && !isAttack) {
                    if (tf.localScale.x < 0) {
                        if (distanceEnemyVsPlayer () > 2.5f) {
                            isWalking = true;					
                            frameCountWalking = 0;

                            if (distanceEnemyVsPlayer () <= 4.5f) {
                                int rand = Random.Range (0, 10);
                                // A roll of 6 to 9 replaces the walk cycle just started with a
                                // flying charge, because GetAction clears isWalking.
                                if (rand > random) {
                                    GetAction (rand);				
                                }
                            }
                        } else {
                            // When the player is within 0.5 units and grounded, the enemy runs
                            // away, animated by the animator.
                            if (distanceEnemyVsPlayer () <= 0.5f && playerScript.GetOnGroundState ()) {
                                isEscape = true;
                                directionEscape = 1;
                                anim.enabled = true;
                            } else {
                                // A running player gives 0 (punch), player attack type 4 gives 3
                                // (high kick), type 2 gives 2 (low kick), and anything else gives
                                // 1 (mid kick). Running is checked first, so it wins over any
                                // attack type.
                                if (playerScript.IsRunning ()) {
                                    action = 0;
                                } else if (playerScript.GetTypeAttack () == 4) {
                                    action = 3;
                                } else if (playerScript.GetTypeAttack () == 2) {
                                    action = 2;
                                } else {
                                    action = 1;
                                }
                                anim.enabled = false;
                                // After four close attacks a walk cycle is forced. The counter
                                // still rises on this path and returns to 0 only at the end of a
                                // walk cycle.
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
                                if (playerScript.IsRunning ()) {
                                    action = 0;
                                } else if (playerScript.GetTypeAttack () == 4) {
                                    action = 3;
                                } else if (playerScript.GetTypeAttack () == 2) {
                                    action = 2;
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
			
                // A walk cycle is a single 0.4-unit jump toward the player at countFrameRun, then
                // a stop at countFrameIdle; at level 1 these are frames 10 and 20.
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
                    // The escape moves each frame by speedRun times frame time and bounces between
                    // x = 6 and x = -6.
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

                    // The escape ends at 2.9 units, outside the 2.5 strike range, so the next
                    // decision starts a walk cycle.
                    if (distanceEnemyVsPlayer () > 2.9f) {
                        isEscape = false;
                        directionEscape = 0;
                        anim.enabled = false;
                    }
                } else if (isAttack) {
                    anim.enabled = false;
                    // The frame counter must reach prepare, attack and stop in that order, which
                    // Init's scaling preserves.
                    frameCountAttack++;
                    if (frameCountAttack == countFramePrepare) {
                        updateAnimation ("prepare");
                    } else if (frameCountAttack == countFrameAttack) {
                        // Cases 0 to 3 switch on a close-strike hitbox, and cases 4 to 6 start a
                        // charge whose direction comes from the facing flag.
                        // updateAnimation("fly") runs after Fly and turns the fly hitbox back on
                        // after first switching it off.
                        switch (action) {
                        case 0:
                            Punch ();
                            updateAnimation ("punch");
                            break;
                        case 1:
                            MidKick ();
                            updateAnimation ("midkick");
                            break;
                        case 2:
                            LowKick ();
                            updateAnimation ("lowkick");
                            break;
                        case 3:
                            HighKick ();
                            updateAnimation ("highkick");
                            break;
                        case 4:
                            Fly (4, tf.localScale.x < 0);
                            updateAnimation ("fly");
                            break;
                        case 5:
                            Fly (5, tf.localScale.x < 0);
                            updateAnimation ("fly");
                            break;
                        case 6:
                            Fly (6, tf.localScale.x < 0);
                            updateAnimation ("fly");
                            break;
                        }
                    } else if (frameCountAttack == countFrameStopAttack && action <= 3) {
                        // Reached only for close strikes, action 3 or below. During a charge the
                        // counter keeps rising past every threshold without matching, and
                        // FlyAttack resets isAttack and frameCountAttack itself.
                        punch.SetActive (false);
                        midKick.SetActive (false);
                        highKick.SetActive (false);
                        lowKick.SetActive (false);
                        fly.SetActive (false);
                        updateAnimation ("idle");
                        isAttack = false;
                        frameCountAttack = 0;
                    }
                }
			
                // The enemy turns toward the player with a 0.5 or 0.3 unit margin, chosen by the
                // sign of the player's x scale.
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
            // While paused the animator stops. When the game has ended but is not paused, the
            // animator is left as it is.
            anim.enabled = false;
        }
    }

    /// <summary>
    /// Maps each roll by remainder: 6 and 9 give 5 (mid charge), 7 gives 4 (high) and 8 gives 6
    /// (low). The mid charge is therefore twice as likely as either of the others.
    /// </summary>
    void GetAction (int rand)
    {
        if (rand % 3 == 0) {
            action = 5;
        } else if (rand % 3 == 1) {
            action = 4;
        } else {
            action = 6;
        }
        isWalking = false;
        isAttack = true;
    }

    /// <summary>
    /// A true facing flag (negative x scale) sends the charge toward negative x at 5 units per
    /// second; otherwise it goes toward positive x. The height helper runs before the coroutine
    /// starts moving the enemy.
    /// </summary>
    private void Fly (int action, bool isRight)
    {
        if (isRight) {
            speedFly = -5f;
        } else {
            speedFly = 5f;
        }

        switch (action) {
        case 4:
            HighFly ();
            break;
        case 5:
            MidFly ();
            break;
        case 6:
            LowFly ();
            break;
        default:
            break;
        }
        StartCoroutine (FlyAttack ());

    }

    /// <summary>
    /// Runs once per frame for at most 40 frames. At 60 frames per second that is about two thirds
    /// of a second, roughly 3.3 units at speed 5. Reaching x = -5 or 5 clamps the position and sets
    /// count to 40, which ends the loop early.
    /// </summary>
    IEnumerator FlyAttack ()
    {
        int count = 0;
        while (count < 40) {
            count ++;
            tf.localPosition = new Vector2 (tf.localPosition.x + speedFly * Time.deltaTime, tf.localPosition.y);
            if (tf.localPosition.x <= -5f) {
                tf.localPosition = new Vector2 (-5f, tf.localPosition.y);
                count = 40;
            }
            if (tf.localPosition.x >= 5f) {
                tf.localPosition = new Vector2 (5f, tf.localPosition.y);
                count = 40;
            }
            yield return new WaitForEndOfFrame ();
        }

        // The enemy lands at y = -4 whatever height the charge used.
        tf.localPosition = new Vector2 (tf.localPosition.x, -4f);

        // Uses the same facing margins as Update's turn check, but without the CanFlip test, so
        // the enemy faces the player on landing.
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
        // Turning the hitboxes off and resetting state here is what ends a charge, since Update's
        // stop branch skips actions above 3.
        punch.SetActive (false);
        midKick.SetActive (false);
        highKick.SetActive (false);
        lowKick.SetActive (false);
        fly.SetActive (false);

        updateAnimation ("idle");
        isAttack = false;
        frameCountAttack = 0;
    }

    /// <summary>
    /// Sprite, body polygon and head box share one index: idle 1, run 0, prepare 2, punch 3,
    /// midkick 4, lowkick 5, highkick 6. All seven polygons and head boxes go off first. "fly"
    /// (sprite 7) and "die" (sprite 8) enable none of them, so during a charge only the fly hitbox
    /// is live.
    /// </summary>
    protected override void updateAnimation (string anim)
    {
        for (int i = 0; i < 7; i++) {
            listPolygon [i].enabled = false;
            headScript.listBoxHead [i].enabled = false;
        }
        // Every pose except "fly" leaves the fly hitbox off; the "fly" case turns it on again.
        fly.SetActive (false);

        switch (anim) {
        case "idle":
            sr.sprite = listSprite [1];
            listPolygon [1].enabled = true;
            headScript.listBoxHead [1].enabled = true;
            this.anim.enabled = false;
            break;
        case "run":
            sr.sprite = listSprite [0];
            listPolygon [0].enabled = true;
            headScript.listBoxHead [0].enabled = true;
            this.anim.enabled = false;
            break;
        case "prepare":
            sr.sprite = listSprite [2];
            listPolygon [2].enabled = true;
            headScript.listBoxHead [2].enabled = true;
            this.anim.enabled = false;
            break;
        case "punch":
            sr.sprite = listSprite [3];
            listPolygon [3].enabled = true;
            headScript.listBoxHead [3].enabled = true;
            this.anim.enabled = false;
            break;
        case "midkick":
            sr.sprite = listSprite [4];
            listPolygon [4].enabled = true;
            headScript.listBoxHead [4].enabled = true;
            this.anim.enabled = false;
            break;
        case "lowkick":
            sr.sprite = listSprite [5];
            listPolygon [5].enabled = true;
            headScript.listBoxHead [5].enabled = true;
            this.anim.enabled = false;
            break;
        case "highkick":
            sr.sprite = listSprite [6];
            this.anim.enabled = false;
            listPolygon [6].enabled = true;
            headScript.listBoxHead [6].enabled = true;
            break;
        case "fly":
            sr.sprite = listSprite [7];
            this.anim.enabled = false;
            fly.SetActive (true);
            break;
        case "die":
            this.anim.enabled = false;
            sr.sprite = listSprite [8];
            break;
        }
    }

    /// <summary>
    /// Called by the Fly trigger component when the fly hitbox is struck. Unlike damaged, it sets
    /// no isDamaged, keeps isAttack and starts no coroutine, so the charge continues and FlyAttack
    /// still finishes it.
    /// </summary>
    public void DamagedWhenFly ()
    {
        punch.SetActive (false);
        highKick.SetActive (false);
        lowKick.SetActive (false);
        midKick.SetActive (false);
        fly.SetActive (false);
        health--;
        // The bar is scaled against 9 health: 3 health fills a third of it. From 4 down the bar
        // sprite changes to listHealth[1].
        enemyHealth.fillAmount = (float)health / 9;
        if (health <= 4) {
            enemyHealth.sprite = listHealth [1];
        }
    }

    /// <summary>
    /// Switches off every hitbox, including fly, and cancels a frame-counted attack before health
    /// is reduced.
    /// </summary>
    public override void damaged ()
    {
        anim.enabled = false;
        punch.SetActive (false);
        highKick.SetActive (false);
        lowKick.SetActive (false);
        midKick.SetActive (false);
        fly.SetActive (false);
        if (isAttack) {
            isAttack = false;
            frameCountAttack = 0;
        }
        health--;
        enemyHealth.fillAmount = (float)health / 9;
        if (health <= 4) {
            enemyHealth.sprite = listHealth [1];
        }
        // The pre-hit position and isDamaged are set before the inherited coroutine starts, and
        // isDamaged halts Update's state machine until it is cleared.
        oldPosX = tf.localPosition.x;
        isDamaged = true;
        StartCoroutine (actionDamaged ());
    }

    /// <summary>
    /// Each strike helper records typeAttack for AttackSuccess and leaves exactly one of the five
    /// hitboxes active: punch 0, mid kick 1, low kick 2, high kick 3.
    /// </summary>
    private void HighKick ()
    {
        typeAttack = 3;
        punch.SetActive (false);
        midKick.SetActive (false);
        lowKick.SetActive (false);
        highKick.SetActive (true);
        fly.SetActive (false);
        canKick = false;
    }

    private void MidKick ()
    {
        typeAttack = 1;
        punch.SetActive (false);
        midKick.SetActive (true);
        lowKick.SetActive (false);
        highKick.SetActive (false);
        fly.SetActive (false);
        canKick = false;
    }

    private void LowKick ()
    {
        typeAttack = 2;
        punch.SetActive (false);
        midKick.SetActive (false);
        lowKick.SetActive (true);
        highKick.SetActive (false);
        fly.SetActive (false);
        canKick = false;
    }

    private void Punch ()
    {
        typeAttack = 0;
        punch.SetActive (true);
        midKick.SetActive (false);
        lowKick.SetActive (false);
        highKick.SetActive (false);
        fly.SetActive (false);
        canKick = false;
    }

    /// <summary>
    /// Each charge helper moves the enemy to its height first, then sets typeAttack to 4, 5 or 6
    /// and activates only the fly hitbox.
    /// </summary>
    private void HighFly ()
    {
        tf.localPosition = new Vector2 (tf.localPosition.x, flyHight);
        typeAttack = 4;
        punch.SetActive (false);
        midKick.SetActive (false);
        lowKick.SetActive (false);
        highKick.SetActive (false);
        fly.SetActive (true);
        canKick = false;
    }

    private void MidFly ()
    {
        tf.localPosition = new Vector2 (tf.localPosition.x, flyMid);
        typeAttack = 5;
        punch.SetActive (false);
        midKick.SetActive (false);
        lowKick.SetActive (false);
        highKick.SetActive (false);
        fly.SetActive (true);
        canKick = false;
    }

    private void LowFly ()
    {
        tf.localPosition = new Vector2 (tf.localPosition.x, flyLow);
        typeAttack = 6;
        punch.SetActive (false);
        midKick.SetActive (false);
        lowKick.SetActive (false);
        highKick.SetActive (false);
        fly.SetActive (true);
        canKick = false;
    }

    /// <summary>
    /// Places the hit effect at the hitbox recorded in typeAttack; all three charges share the fly
    /// hitbox. It then turns every hitbox off and sets isAttacked and isInvurable before the
    /// inherited coroutine runs.
    /// </summary>
    public override void AttackSuccess ()
    {
        switch (typeAttack) {
        case 0:
            effectAttack.transform.localPosition = punch.transform.localPosition;
            break;
        case 1:
            effectAttack.transform.localPosition = midKick.transform.localPosition;
            break;
        case 2:
            effectAttack.transform.localPosition = lowKick.transform.localPosition;
            break;
        case 3:
            effectAttack.transform.localPosition = highKick.transform.localPosition;
            break;
        case 4:
        case 5:
        case 6:
            effectAttack.transform.localPosition = fly.transform.localPosition;
            break;
        }
        effectAttack.SetActive (true);
        highKick.SetActive (false);
        lowKick.SetActive (false);
        punch.SetActive (false);
        midKick.SetActive (false);
        fly.SetActive (false);
        isAttacked = true;
        isInvurable = true;
        StartCoroutine (ActionAttack ());
    }

    /// <summary>
    /// Pauses the enemy the same way as a landed strike, but shows no hit effect.
    /// </summary>
    public override void WeaponSuccess ()
    {
        isAttacked = true;
        isInvurable = true;
        StartCoroutine (ActionAttack ());
    }

    /// <summary>
    /// The score effect coroutine belongs to this enemy, so it stops if this object is deactivated.
    /// </summary>
    public override void AttackWeapon ()
    {
        StartCoroutine (playerScript.EffectScore (0));
    }
}
