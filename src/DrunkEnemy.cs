/*
 * An enemy that draws hit, block or wait by weighted random each turn. A landed hit gives the
 * player DrunkStatus(3) and, half the time, IllStatus(4) before direct damage. Its block makes
 * itself drunk and then heals or blocks depending on its remaining hp.
 */
using UnityEngine;

public class DrunkEnemy : Enemy
{
    float illChance = 0.5f;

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
        do
        {
            // Random.Range with float bounds can return weightSum itself, which falls in the last
            // band and yields idx 2.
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

        // The statuses are added before the damage call, so they are already on the player when
        // DealDamageToPlayer runs.
        cm.AddStatToPlayer(new DrunkStatus(3));
        if (Random.Range(0f, 1f) <= illChance)
        {
            cm.AddStatToPlayer(new IllStatus(4));
        }
        cm.DealDamageToPlayer(dmg, DMGType.Direct);

    }

    bool CanIHit()
    {
        return true;
    }

    private void UseBlock()
    {
        cm.AddStatToEnemy(new DrunkStatus(2));

        // At exactly half hp it heals: with maxHP 40, hp 20 calls cm.HealEnemy(0, 0.45f), while hp
        // 21 adds BlockStatus(2).
        if (hp <= maxHP * 0.5f)
        {
            cm.HealEnemy(0, 0.45f);
        }
        else
        {
            cm.AddStatToEnemy(new BlockStatus(2));
        }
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
