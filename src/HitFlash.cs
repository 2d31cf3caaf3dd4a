/*
 * Flashes the enemy and player sprites by swapping in flashMat on the CombatManager hit events.
 * Invoke then restores the normal materials after hitFlashTime.
 */
using UnityEngine;

public class HitFlash : MonoBehaviour
{
    private CombatManager cm;
    private SpriteRenderer enemySR; 
    [SerializeField] private SpriteRenderer playerSR, playerSRBug;
    private Material normalMatPlayer, normalMatEnemy;
    [SerializeField] private Material flashMat;
    [SerializeField] private float hitFlashTime = 0.1f;

    private void Start()
    {
        cm = FindObjectOfType<CombatManager>();
        cm.OnHitEnemy += ProcessEnemyHit;
        cm.OnHitPlayer += ProcessPlayerHit;
        // The player's normal material is captured only once here, and both player renderers get
        // it back on reset.
        normalMatPlayer = playerSR.material;
    }

    private void ProcessEnemyHit(object sender, System.EventArgs e)
    {
        // Looked up on every hit because the current enemy can change between fights.
        enemySR = cm.enemy.gameObject.GetComponentInChildren<SpriteRenderer>();
        // A second hit within the flash time keeps the material saved before the first.
        if (enemySR.material != flashMat)
        {
            normalMatEnemy = enemySR.material;
        }

        enemySR.material = flashMat;
        Invoke("ResetEnemyMat", hitFlashTime);
    }

    private void ProcessPlayerHit(object sender, System.EventArgs e)
    {
        playerSR.material = flashMat;
        playerSRBug.material = flashMat;
        Invoke("ResetPlayerMat", hitFlashTime);
    }

    private void ResetEnemyMat()
    {
        enemySR.material = normalMatEnemy;
    }

    private void ResetPlayerMat()
    {
        playerSR.material = normalMatPlayer;
        playerSRBug.material = normalMatPlayer;
    }

}
