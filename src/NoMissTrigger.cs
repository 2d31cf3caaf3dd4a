/*
 * While a collider is inside the trigger, the player's hit chance is forced to 1. The value saved
 * on entry is put back when a collider leaves.
 */
using UnityEngine;

public class NoMissTrigger : MonoBehaviour
{
    CombatManager combatManager;
    private float hitChance;

    void OnTriggerEnter(Collider other)
    {
        combatManager = FindAnyObjectByType<CombatManager>();
        hitChance = combatManager.player.sm.hitChance;
        combatManager.player.sm.hitChance = 1f;
    }
    void OnTriggerExit(Collider other)
    {
        combatManager.player.sm.hitChance = hitChance;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        // Editor gizmo: a 3-unit magenta box, 2 units above the object.
        Gizmos.DrawWireCube(transform.position + Vector3.up * 2, Vector3.one * 3);
    }
}
