/*
 * Chooses one of three enemy actions each turn by a weighted random draw and carries it out
 * through cm. Attack draws the index, UseAction turns it into a hit, block or wait, and the action
 * methods apply damage and statuses. While firstAttack is set, UseAction ignores the drawn index:
 * the player gets a CrisisStatus(5) and a hit that cannot miss.
 */
using UnityEngine;

public class BabaEnemy : Enemy
{
    bool firstAttack = true;

    float morphChance = 0.25f;
    float healChance = 0.5f;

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
            float r = Random.Range(0, weightSum);
            // r falls into bands of width chances[0], chances[1] and the rest; with chances {2, 1,
            // 1}, r = 2.5 lies past 2 but within 3, so idx is 1.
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
        if (firstAttack)
        {
            cm.AddStatToPlayer(new CrisisStatus(5));
            UseHit();
        }
        else if (action == 0)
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
        // A roll at or above sm.hitChance is a miss, except on the first attack, which always
        // lands and then clears the flag.
        if (Random.Range(0f, 1f) >= sm.hitChance && !firstAttack)
        {
            cm.ProcessEnemyMiss();
            return;
        }

        firstAttack = false;

        cm.DealDamageToPlayer(dmg, DMGType.Direct);
        if (Random.Range(0f, 1f) <= morphChance)
        {
            cm.AddStatToPlayer(new MorphStatus(2));
        }
    }

    bool CanIHit()
    {
        return true;
    }

    private void UseBlock()
    {
        if (Random.Range(0f, 1f) <= healChance)
        {
            cm.HealEnemy(0, 0.25f);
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
