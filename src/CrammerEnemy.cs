/*
 * An enemy that picks hit, block or wait each turn by a weighted random draw. A hit deals dmg as
 * direct damage unless the roll misses, and a block gives the enemy ShieldStatus(1). It also
 * overrides CheckHornEffect to always report true and to switch endDialog to hornDialog.
 */
using UnityEngine;

public class CrammerEnemy : Enemy
{
    [SerializeField] DialogSO hornDialog;

    /// <summary>
    /// Replaces endDialog with hornDialog as a side effect of the check, then returns true.
    /// </summary>
    public override bool CheckHornEffect()
    {
        endDialog = hornDialog;
        return true;
    }

    public override int Attack()
    {
        // sum weights
        float weightSum = 0;
        foreach (float w in chances)
        {
            weightSum += w;
        }

        // create random and choose algorithm
        int idx;
        // Every CanI branch in this class returns true for indices 0 to 2, so the loop ends after
        // a single draw.
        do
        {
            float r = Random.Range(0, weightSum);
            if (r <= chances[0]) idx = 0;
            else if (r <= chances[0] + chances[1]) idx = 1;
            else idx = 2;
        }
        while (!CanI(idx));

        // use algoritm
        UseAction(idx);
        lastAction = idx;
        return idx;
    }

    void UseAction(int action)
    {
        if (action == 0)
        {
            UseHit();
        }
        else if (action == 1)
        {
            UseBlock();
        }
        else if (action == 2)
        {
            UseWait();
        }
        else
        {
            Debug.LogError("Enemy wrong action index in UseAction()");
        }
    }

    bool CanI(int action)
    {
        if (action == 0)
        {
            return CanIHit();
        }
        else if (action == 1)
        {
            return CanIBlock();
        }
        else if (action == 2)
        {
            return CanIWait();
        }
        else
        {
            Debug.LogError("Enemy wrong action index in CanI()");
            return false;
        }

    }

    #region actions

    private void UseHit()
    {
        // With sm.hitChance at 0.7, a roll of 0.7 or more misses, which happens about 30% of the
        // time.
        if (Random.Range(0f, 1f) >= sm.hitChance)
        {
            cm.ProcessEnemyMiss();
            return;
        }
        cm.DealDamageToPlayer(dmg, DMGType.Direct);

    }

    bool CanIHit()
    {
        return true;
    }

    private void UseBlock()
    {
        cm.AddStatToEnemy(new ShieldStatus(1));
    }

    bool CanIBlock()
    {
        return true;
    }

    bool CanIWait()
    {
        return true;
    }
    #endregion
}
