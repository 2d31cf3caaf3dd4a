/*
 * Captures a restore point the first time the player enters this trigger. It stores the player's
 * grid position, rotation, HP and the items currently in the bag, plus an inactive copy of the
 * beacon prefab. It then hands itself to CheckPointManager as the latest checkpoint and saves the
 * game.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    /// <summary>
    /// Kept inactive as a template, so CheckPointManager can instantiate a fresh beacon from it on
    /// each reload.
    /// </summary>
    [HideInInspector] public GameObject partRef;//complete checkpoint also for state swapping
    public GameObject partActive;//actual checkpoint prefab 
    public int sectionIndex;    

    [HideInInspector] public Vector3 playerPosition;
    [HideInInspector] public Quaternion playerRotation;
    [HideInInspector] public float playerRotationFloat;
    [HideInInspector] public float playerHP;
    [HideInInspector] public List<ItemSO> items;
    bool activated;

    private void OnTriggerEnter(Collider other) {
        // Later entries are ignored, so the stored snapshot and the items list are filled only
        // once.
        if (activated) //for optimalisation
            return; 
        
        activated = true;

        //beacon replancement
        GameObject obj = Instantiate(partActive);
        partRef = obj; //prevet playing this beacon in awake
        partRef.SetActive(false);

        //saving positions
        CombatManager c = FindObjectOfType<CombatManager>();
        // The grid target position is stored rather than the transform position; the loader scales
        // it back by 5.
        playerPosition = c.playerController.targetPos;
        playerRotation = c.playerController.transform.rotation;
        playerRotationFloat = c.playerController.targetRotation; 
        playerHP = c.player.hp;

        //saving items
        foreach (ItemInBag item in FindObjectsOfType<ItemInBag>()) {
            // The snapshot takes every ItemInBag found in the scene at entry time.
            items.Add(item.itemSO);
        }

        //saving
        CheckPointManager cpm = FindObjectOfType<CheckPointManager>();
        cpm.lc = this;
        cpm.lastSection = sectionIndex;
        cpm.SaveGame();
    }

    private void OnDrawGizmos() { //checkpoint availibilty
        Gizmos.color = Color.yellow;
        // The wire cube is 4 units wide and drawn 2 units up, so it sits on the checkpoint's base.
        Gizmos.DrawWireCube(transform.position + Vector3.up * 2,Vector3.one * 4f);
    }
}
