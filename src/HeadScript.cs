/*
 * Routes kicks that strike an enemy's head to that enemy. Awake gathers the head's box colliders,
 * in the order enemies index by pose, and the trigger damages the parent enemy and notifies the
 * player.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeadScript : MonoBehaviour
{
    protected Enemy enemyScript;

    protected PlayerScript playerScript;

    [HideInInspector]
    public bool isInvurable;

    [HideInInspector]
    public List<BoxCollider2D> listBoxHead;

    protected virtual void Awake ()
    {
        playerScript = GameObject.Find ("Player").GetComponent<PlayerScript> ();

        listBoxHead = new List<BoxCollider2D> ();
        foreach (BoxCollider2D box in GetComponents<BoxCollider2D>()) {
            listBoxHead.Add (box);
        }
        enemyScript = GetComponentInParent<Enemy> ();
    }

    protected virtual void OnTriggerEnter2D (Collider2D collider)
    {
        if (collider.tag == "FlyKick" || collider.tag == "HighKick") {
            // The flag is set before damaging, so only the first qualifying contact counts until
            // it becomes false again.
            if (isInvurable == false) {
                isInvurable = true;
                enemyScript.damaged ();
                playerScript.AttackSuccess ();
            }
        }
    }
}
