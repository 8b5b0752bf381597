/*
 * Runs an enemy with melee and ranged attacks as a state machine counted in frames. On each
 * Update, while the game runs and the enemy is not dead, damaged or recovering from a landed hit,
 * it picks walking, escaping or attacking from its distance to the player, then advances whichever
 * flag is set. Init shortens every frame threshold as the level rises. Attacks switch hitbox
 * objects and sprites through updateAnimation, and ranged attacks draw projectiles from FirePool.
 * damaged, AttackSuccess and WeaponSuccess set flags that suspend the state machine while their
 * coroutines run.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class Enemy2 : Enemy
{
    /// <summary>
    /// Hitbox objects for the two melee attacks. Kick and HighPunch turn one on and the other off.
    /// The stop frame, damaged and AttackSuccess turn both off.
    /// </summary>
    [SerializeField]protected GameObject kick;
    [SerializeField] protected GameObject highPunch;
    
    /// <summary>
    /// Thresholds are counted in Update calls, not seconds. An attack passes prepare, then attack,
    /// then stop, so these three must stay increasing.
    /// </summary>
    private int countFramePrepare = 10;
    private int countFrameAttack = 20;
    private int countFrameStopAttack = 30;

    /// <summary>
    /// A walking cycle steps at countFrameRun and ends at countFrameIdle, so run must stay below
    /// idle for both to happen.
    /// </summary>
    private int countFrameRun = 10;
    private int countFrameIdle = 20;

    /// <summary>
    /// Threshold for Random.Range(0, 10). Only 7, 8 and 9 exceed it, so a far-range decision
    /// becomes a ranged attack three times in ten.
    /// </summary>
    private int random = 6;
 
    /// <summary>
    /// Resets the thresholds to their defaults before subtracting, so calling Init again on a
    /// reused enemy does not compound the reduction.
    /// </summary>
    public override void Init()
    {
        base.Init();

        countFramePrepare = 10;
        countFrameAttack = 20;
        countFrameStopAttack = 30;

        countFrameRun = 10;
        countFrameIdle = 20;

        sr.sprite = listSprite[1];
        this.anim.enabled = false;

        // count grows by 2 for each band of five levels: levels 1-5 give 0 and 6-10 give 2. For
        // example, level 12 gives (11 / 5) * 2 = 4, so prepare is 6, attack 12, stop 18, run 6 and
        // idle 12.
        int count = 2 * ((GameControllerScripts.Instance.GetLevel() - 1) / 5);
        // Caps count at 8 from level 21 on. The fastest thresholds are then 2, 4 and 6 for attacks
        // and 2 and 4 for walking, all still positive and increasing.
        count = count > 7 ? 8 : count;

        countFramePrepare -= count;
        countFrameAttack -= count * 2;
        countFrameStopAttack -= count * 3;

        countFrameRun -= count;
        countFrameIdle -= count * 2;
    }

    // Update is called once per frame
    void Update()
    {
        // During end game nothing advances. During pause only the animator is stopped (else branch
        // below), so the counters resume where they left off.
        if (!GameControllerScripts.Instance.IsEndGame() && !GameControllerScripts.Instance.IsPause())
        {
            // While any of these flags is set, decisions, movement and flipping all stop. damaged,
            // AttackSuccess and WeaponSuccess set them.
            if (!isDead && !isDamaged && !isAttacked)
            {
                // A new decision is taken only when no action is running. The two facing branches
                // below differ only in the escape direction they choose.
                if (!isWalking && !isEscape && !isAttack)
                {
                    if (tf.localScale.x < 0)
                    {
                        // Far from the player, the enemy starts a walking cycle toward them, but a
                        // roll above random replaces the walk with a ranged attack via GetAction.
                        if (distanceEnemyVsPlayer() > 2.9f)
                        {
                            isWalking = true;
                            frameCountWalking = 0;

                            int rand = UnityEngine.Random.Range(0, 10);

                            if(rand > random)
                            {
                                GetAction(rand);
                            }
                        }
                        else if (distanceEnemyVsPlayer() <= 0.5f && playerScript.GetOnGroundState())
                        {
                            // When the player is very close and grounded, the enemy runs away,
                            // using direction 1 in this facing branch and 2 in the other.
                            isEscape = true;
                            directionEscape = 1;
                            anim.enabled = true;
                        }
                        else
                        {
                            // At medium range the enemy answers a player attack type of 2 with the
                            // high punch and any other type with a kick.
                            switch (playerScript.GetTypeAttack())
                            {
                                case 0:
                                    action = 0;
                                    break;
                                default:
                                    action = 0;
                                    break;
                                case 2:
                                    action = 1;
                                    break;
                            }
                            anim.enabled = false;

                            // After four melee decisions in a row the enemy walks instead: counts
                            // 0 to 3 attack and 4 walks. The idle frame of that walk resets
                            // countAttack to 0.
                            if (countAttack >= 4)
                            {
                                isWalking = true;
                                frameCountWalking = 0;
                            }
                            else
                            {
                                isAttack = true;
                            }

                            countAttack++;
                        }
                    }
                    else
                    {
                        if (distanceEnemyVsPlayer() > 2.9f)
                        {
                            isWalking = true;
                            frameCountWalking = 0;

                            int rand = UnityEngine.Random.Range(0, 10);

                            if (rand > random)
                            {
                                GetAction(rand);
                            }
                        }
                        else if (distanceEnemyVsPlayer() <= 0.5f && playerScript.GetOnGroundState())
                        {
                            isEscape = true;
                            directionEscape = 2;
                            anim.enabled = true;
                        }
                        else
                        {
                            switch (playerScript.GetTypeAttack())
                            {
                                case 0:
                                    action = 0;
                                    break;
                                default:
                                    action = 0;
                                    break;
                                case 2:
                                    action = 1;
                                    break;
                            }

                            anim.enabled = false;

                            if (countAttack >= 4)
                            {
                                isWalking = true;
                                frameCountWalking = 0;
                            }
                            else
                            {
                                isAttack = true;
                            }

                            countAttack++;
                        }
                    }
                }

                if (isWalking)
                {
                    // One walking cycle moves 0.4 units toward the player on frame countFrameRun
                    // and ends on frame countFrameIdle, for example frames 10 and 20 at level 1.
                    frameCountWalking++;
                    if (frameCountWalking == countFrameRun)
                    {
                        updateAnimation("run");
                        if (tf.localPosition.x > playerScript.transform.localPosition.x)
                        {
                            tf.localPosition = new Vector2(tf.localPosition.x - 0.4f, tf.localPosition.y);
                        }
                        else
                        {
                            tf.localPosition = new Vector2(tf.localPosition.x + 0.4f, tf.localPosition.y);
                        }
                    }
                    else if (frameCountWalking == countFrameIdle)
                    {
                        updateAnimation("idle");
                        isWalking = false;
                        countAttack = 0;
                    }
                }
                else if (isEscape)
                {
                    // The escape runs at speedRun per second, turning back at x = 6 and x = -6.
                    // Once the player is more than 2.9 away, the escape ends, the animator stops
                    // and the direction returns to 0.
                    anim.enabled = true;
                    if (directionEscape == 1)
                    {
                        tf.localPosition = new Vector2(tf.localPosition.x + speedRun * Time.deltaTime, tf.localPosition.y);
                        if (tf.localPosition.x >= 6.0)
                        {
                            directionEscape = 2;
                        }
                    }
                    else if (directionEscape == 2)
                    {
                        tf.localPosition = new Vector2(tf.localPosition.x - speedRun * Time.deltaTime, tf.localPosition.y);
                        if (tf.localPosition.x <= -6.0)
                        {
                            directionEscape = 1;
                        }
                    }

                    if (distanceEnemyVsPlayer() > 2.9f)
                    {
                        isEscape = false;
                        directionEscape = 0;
                        anim.enabled = false;
                    }
                }
                else if (isAttack)
                {
                    // The prepare pose shows at countFramePrepare, the action happens at
                    // countFrameAttack, and the hitboxes are cleared at countFrameStopAttack:
                    // frames 10, 20 and 30 at level 1.
                    anim.enabled = false;
                    frameCountAttack++;
                    if (frameCountAttack == countFramePrepare)
                    {
                        updateAnimation("prepare");
                    }
                    else if (frameCountAttack == countFrameAttack)
                    {
                        // Actions 0 and 1 enable melee hitboxes. Actions 2, 3 and 4 spawn a
                        // projectile, passing whether localScale.x is negative as its direction
                        // flag.
                        switch (action)
                        {
                            case 0:
                                Kick();
                                updateAnimation("kick");
                                break;
                            case 1:
                                HighPunch();
                                updateAnimation("highpunch");
                                break;
                            case 2:
                                Fire(2,tf.localScale.x < 0);
                                updateAnimation("highfire");
                                break;
                            case 3:
                                Fire(3, tf.localScale.x < 0);
                                updateAnimation("midfire");
                                break;
                            case 4:
                                Fire(4, tf.localScale.x < 0);
                                updateAnimation("lowfire");
                                break;
                        }
                    }
                    else if (frameCountAttack == countFrameStopAttack)
                    {
                        // Resetting frameCountAttack here makes the next attack start again from
                        // the prepare frame.
                        kick.SetActive(false);
                        highPunch.SetActive(false);
                        updateAnimation("idle");
                        isAttack = false;
                        frameCountAttack = 0;
                    }
                }

                // Flips toward the player with a margin. When the scale signs of the enemy and
                // player differ, it flips up to 0.5 before reaching the player's x; when they
                // match, only 0.3 past it. For example, with own scale.x > 0, player scale.x < 0
                // and player x 1.3, an enemy at x 1.0 flips because 1.5 > 1.3.
                if (CanFlip())
                {
                    if (tf.localScale.x > 0)
                    {
                        if (playerScript.transform.localScale.x < 0)
                        {
                            if (tf.localPosition.x + 0.5 > playerScript.transform.localPosition.x)
                            {
                                this.FlipX(true);
                            }
                        }
                        else
                        {
                            if (tf.localPosition.x - 0.3f > playerScript.transform.localPosition.x)
                            {
                                this.FlipX(true);
                            }
                        }
                    }
                    else
                    {
                        if (playerScript.transform.localScale.x > 0)
                        {
                            if (tf.localPosition.x - 0.5f < playerScript.transform.localPosition.x)
                            {
                                if (tf.localScale.x < 0)
                                {
                                    this.FlipX(false);
                                }
                            }
                        }
                        else
                        {
                            if (tf.localPosition.x + 0.3f < playerScript.transform.localPosition.x)
                            {
                                this.FlipX(false);
                            }
                        }
                    }
                }
            }
        } else if(GameControllerScripts.Instance.IsPause())
        {
            anim.enabled = false;
        }
    }

    /// <summary>
    /// Maps the roll to a fire type. Only 7 to 9 reach here: 9 gives action 3 (mid), 7 gives 2
    /// (high) and 8 gives 4 (low). It also cancels the walking cycle that Update just started.
    /// </summary>
    private void GetAction(int rand)
    {
        if(rand % 3 == 0)
        {
            action = 3; 
        } else if(rand % 3 == 1)
        {
            action = 2;
        } else
        {
            action = 4;
        }
        isWalking = false;
        isAttack = true;

    }

    private void Fire(int action, bool isRight)
    {
        // Places the pooled projectile at this enemy's local position and maps actions 2, 3 and 4
        // to Init types 0, 1 and 2.
        Fire bullet = FirePool.Instance.GetObject();
        bullet.transform.localPosition = this.transform.localPosition;
        switch(action)
        {
            case 2:
                
                bullet.Init(0,isRight);
                break;
            case 3:
                
                bullet.Init(1, isRight);
                break;
            case 4:
                
                bullet.Init(2, isRight);
                break;
        }
    }
    
    protected override void updateAnimation(string anim)
    {
        // Every pose first disables all eight body polygons and head boxes, then enables only the
        // pair matching its sprite index, so one collider pair is active per pose.
        for (int i = 0; i < 8; i++)
        {
            this.listPolygon[i].enabled = false;
            this.headScript.listBoxHead[i].enabled = false;
        }
        // Indices: kick 0, idle 1, run 2, prepare 3, lowfire 4, highfire 5, highpunch 6, midfire
        // 7. die shows sprite 8 and leaves every collider disabled.
        switch (anim)
        {
            case "idle":
                sr.sprite = listSprite[1];
                this.listPolygon[1].enabled = true;
                this.headScript.listBoxHead[1].enabled = true;
                this.anim.enabled = false;
                break;
            case "run":
                sr.sprite = listSprite[2];
                this.listPolygon[2].enabled = true;
                this.headScript.listBoxHead[2].enabled = true;
                this.anim.enabled = false;
                break;
            case "prepare":
                sr.sprite = listSprite[3];
                this.listPolygon[3].enabled = true;
                this.headScript.listBoxHead[3].enabled = true;
                this.anim.enabled = false;
                break;
            case "lowfire":
                sr.sprite = listSprite[4];
                this.listPolygon[4].enabled = true;
                this.headScript.listBoxHead[4].enabled = true;
                this.anim.enabled = false;
                break;
            case "kick":
                sr.sprite = listSprite[0];
                this.listPolygon[0].enabled = true;
                this.headScript.listBoxHead[0].enabled = true;
                this.anim.enabled = false;
                break;
            case "highpunch":
                sr.sprite = listSprite[6];
                this.listPolygon[6].enabled = true;
                this.headScript.listBoxHead[6].enabled = true;
                this.anim.enabled = false;
                break;
            case "midfire":
                sr.sprite = listSprite[7];
                this.anim.enabled = false;
                this.listPolygon[7].enabled = true;
                this.headScript.listBoxHead[7].enabled = true;
                break;
            case "highfire":
                sr.sprite = listSprite[5];
                this.anim.enabled = false;
                this.listPolygon[5].enabled = true;
                this.headScript.listBoxHead[5].enabled = true;
                break;
            case "die":
                this.anim.enabled = false;
                sr.sprite = listSprite[8];
                break;
        }
    }

    public override void damaged()
    {
        // A hit cancels any swing in progress and clears the attack counter, so an interrupted
        // attack restarts from prepare.
        this.anim.enabled = false;
        this.highPunch.SetActive(false);
        this.kick.SetActive(false);
        if (isAttack)
        {
            isAttack = false;
            frameCountAttack = 0;
        }
        health--;
        // Fill reaches 1 at health 9; for example, going from 9 to 8 gives 8 / 9, about 0.89. At 4
        // or below, the bar sprite switches to listHealth[1].
        this.enemyHealth.fillAmount = this.health / 9f;
        if(health <= 4)
        {
            this.enemyHealth.sprite = this.listHealth[1];
        }
        // oldPosX is recorded before actionDamaged starts. isDamaged keeps Update's logic idle in
        // the meantime.
        this.oldPosX = this.tf.localPosition.x;
        this.isDamaged = true;

        this.StartCoroutine(this.actionDamaged());
    }

    private void Kick()
    {
        // typeAttack tells AttackSuccess which hitbox the effect appears on.
        typeAttack = 0;
        this.kick.SetActive(true);
        this.highPunch.SetActive(false);
        canKick = false;
    }

    private void HighPunch()
    {
        this.typeAttack = 1;
        kick.SetActive(false);
        this.highPunch.SetActive(true);
        canKick = false;
        
    }

    public override void AttackSuccess()
    {
        // Places the hit effect on the hitbox that landed. For any other typeAttack the effect
        // keeps its previous position.
        switch (this.typeAttack)
        {
            case 0:
                this.effectAttack.transform.localPosition = this.kick.transform.localPosition;
                break;
            case 1:
                this.effectAttack.transform.localPosition = this.highPunch.transform.localPosition;
                break;
        }

        this.effectAttack.SetActive(true);
        this.kick.SetActive(false);
        this.highPunch.SetActive(false);
        // isAttacked suspends the state machine and isInvurable is set while ActionAttack runs.
        isAttacked = true;
        this.isInvurable = true;
        this.StartCoroutine(this.ActionAttack());
    }

    public override void WeaponSuccess()
    {
        // Sets the same recovery flags as AttackSuccess but neither shows the effect nor touches
        // the hitboxes.
        isAttacked = true;
        this.isInvurable = true;
        this.StartCoroutine(this.ActionAttack());
    }

    public override void AttackWeapon()
    {
        // The player's EffectScore coroutine runs on this enemy, so disabling or destroying this
        // object stops it.
        this.StartCoroutine(this.playerScript.EffectScore(0));
    }
}
