using UnityEngine;

/// <summary>
/// Hit zone on the flying charge. Being struck here damages the level-5 enemy through
/// Enemy5.DamagedWhenFly.
/// </summary>
public class Fly : MonoBehaviour
{
    private Enemy5 enemy5;

    void Start ()
    {
        // The enemy reference is set on the levels of the fifth boss (5, 10, ...) when the player
        // holds an enemy script with Enemy5. Otherwise enemy5 stays null.
        if (GameControllerScripts.Instance.GetLevel() % 5 == 0) {
            if (GameControllerScripts.Instance.playerScript.GetEnemyScript ()!= null) {
                enemy5 = GameControllerScripts.Instance.playerScript.GetEnemyScript ().GetComponent<Enemy5> ();
            }
        }
    }

    private void OnTriggerEnter2D (Collider2D collider)
    {
        if (collider.tag == "PlayerAttack" || collider.tag == "FlyKick" || collider.tag == "HighKick") {
            enemy5.DamagedWhenFly ();
            GameControllerScripts.Instance.playerScript.AttackSuccess ();
        }
    }
}
