/*
 * An enemy whose wait weight rises when cm.missCounter changes. Attack sets chances[2] from
 * waitChances for a freshly changed count, then draws hit, block or wait by weighted random. Its
 * hit deals direct damage and its block adds BlockStatus(1).
 */
using UnityEngine;

public class FrogEnemy : Enemy
{
    /// <summary>
    /// The missCounter seen by the previous Attack call, used to detect a change.
    /// </summary>
    int lastMissCounter = 0;

    /// <summary>
    /// Wait weights for a fresh miss count of 1, 2, and 3 or more; public, so they can be tuned in
    /// the inspector.
    /// </summary>
    public float[] waitChances = new float[3] { 2.7f, 2.25f, 1.5f };

    public override int Attack()
    {
        // set custom weights

        int missCounter = cm.missCounter;
        // Raised weights last only the turn the miss count changes; an unchanged or zero count sets
        // the wait weight back to 1.
        if (missCounter != lastMissCounter && missCounter > 0)
        {
            // With chances {1, 1, 2.25} after a change to 2, the sum is 4.25 and waiting needs r
            // above 2, about 53%; with an unchanged count next turn it falls back to one third.
            if (missCounter == 1)
            {
                chances[2] = waitChances[0];
            }
            else if (missCounter == 2)
            {
                chances[2] = waitChances[1];
            }
            else if (missCounter >= 3)
            {
                // Counts of 3 and more share the last weight.
                chances[2] = waitChances[2];
            }
        }
        else
        {
            chances[2] = 1;
        }


        // Recorded on every call, zero included, so a count going 1, 0 and then 1 again counts as
        // a fresh change.
        lastMissCounter = missCounter;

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
        cm.AddStatToEnemy(new BlockStatus(1));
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
