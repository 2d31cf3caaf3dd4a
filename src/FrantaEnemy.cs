/*
 * An enemy that chooses hit, block or wait by weighted random draw. Its first hit cannot miss and
 * always applies CrisisStatus(3), while later hits can miss and apply it 30% of the time. Its
 * block can switch to ShieldStatus(3) once hp falls to half.
 */
using UnityEngine;

public class FrantaEnemy : Enemy
{
    /// <summary>
    /// Cleared only when a hit lands; if the first actions are blocks or waits, the guaranteed hit
    /// waits for the first hit action.
    /// </summary>
    bool firstAttack = true;

    float crisisChance = 0.3f;
    float shieldChance = 0.75f;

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
        if (Random.Range(0f, 1f) >= sm.hitChance && !firstAttack)
        {
            cm.ProcessEnemyMiss();
            return;
        }

        // Short-circuits: on the first attack no crisis roll is made.
        if (firstAttack || Random.Range(0f, 1f) <= crisisChance)
        {
            cm.AddStatToPlayer(new CrisisStatus(3));
        }
        firstAttack = false;
        
        cm.DealDamageToPlayer(dmg, DMGType.Direct);

    }

    bool CanIHit()
    {
        return true;
    }

    private void UseBlock()
    {
        // Both conditions must hold. At hp 20 of 40, a roll of 0.6 gives ShieldStatus(3) and a
        // roll of 0.8 gives BlockStatus(2). Above half hp it always blocks.
        if (hp <= maxHP / 2 && Random.Range(0f, 1f) <= shieldChance)
        {
            cm.AddStatToEnemy(new ShieldStatus(3));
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
