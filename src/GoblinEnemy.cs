/*
 * An enemy that picks hit, block or wait by weighted random draw each turn. A landed hit deals
 * direct damage and then, with chance bleedChance, gives the player BleedStatus(bleedTime). A
 * block gives itself BlockStatus(2) through GainStatus.
 */
using UnityEngine;

public class GoblinEnemy : Enemy
{
    float bleedChance = 0.8f;
    int bleedTime = 3;

    public override int Attack()
    {
        // sum weights
        float weightSum = 0;
        // weightSum includes every entry of chances, so any weight past the third only widens the
        // band that maps to 2.
        foreach (float w in chances)
        {
            weightSum += w;
        }

        // create random and choose algorithm
        int idx;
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
        if (Random.Range(0f, 1f) >= sm.hitChance)
        {
            cm.ProcessEnemyMiss();
            return;
        }
        cm.DealDamageToPlayer(dmg, DMGType.Direct);

        // Rolled only after a hit lands, since a miss returns earlier; at 0.8, a roll of 0.8 or
        // less applies the bleed.
        if (Random.Range(0f, 1f) <= bleedChance)
        {
            cm.AddStatToPlayer(new BleedStatus(bleedTime));
        }
    }

    bool CanIHit()
    {
        return true;
    }

    private void UseBlock()
    {
        GainStatus(new BlockStatus(2));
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
