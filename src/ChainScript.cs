/*
 * Forwards this child object's events to the parent Enemy3: an animation end calls EndAttack, and
 * triggers from player attack tags call TurnBackChain.
 */
using UnityEngine;

public class ChainScript : MonoBehaviour
{
    private Enemy3 enemy3;
    void Awake()
    {
        enemy3 = GetComponentInParent<Enemy3>();
    }

    public void EndAnimation()
    {
        enemy3.EndAttack();
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.tag == "PlayerAttack" || collider.tag == "FlyKick" || collider.tag == "HighKick")
        {
            enemy3.TurnBackChain();
        }
    }
}
