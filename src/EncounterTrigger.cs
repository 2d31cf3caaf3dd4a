/*
 * Starts a fight when something enters this trigger. It waits for the player's current move to
 * end, then turns the player toward the enemy and calls EnterCombat. If the enemy object is
 * already destroyed, the trigger destroys itself instead.
 */
using System;
using Unity.VisualScripting;
using UnityEngine;

public class EncounterTrigger : MonoBehaviour
{
    [SerializeField] Enemy enemy;
    PlayerController player;

    private void OnTriggerEnter(Collider other)
    {
        if (enemy.IsDestroyed())
        {
            Destroy(gameObject);
            return;
        }
        player = FindObjectOfType<PlayerController>();
        player.OnMoveEnd += FaceEnemy;
    }

    private void FaceEnemy(object sender, EventArgs e)
    {
        // Unsubscribes at once so one move end starts combat only once.
        player.OnMoveEnd -= FaceEnemy;
        
        player.FaceEnemy(enemy.transform);
        FindObjectOfType<CombatManager>().EnterCombat(enemy, true);
        enabled = false;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        Gizmos.DrawWireCube(transform.position + Vector3.up * 2, Vector3.one * 4);
        if (enemy != null)
        {
            Gizmos.DrawWireSphere(enemy.transform.position + Vector3.up * 2, 0.2f);
        }
    }
}
