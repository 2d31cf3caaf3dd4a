/*
 * An enemy that draws hit, block or wait by weighted random. Its first action is replaced by
 * ShieldStatus(3), and so are its first actions at or below half and a quarter of maxHP. A landed
 * hit may also stun the player when no stun is active.
 */
using UnityEngine;

public class Frantav2Enemy : Enemy
{
    [SerializeField] float stunChance = 0.25f;

    /// <summary>
    /// One-shot flags: each is cleared when its shield is used, so each shield fires at most once
    /// per instance.
    /// </summary>
    bool firstAction = true;
    bool firstHalf = true;
    bool firstQuart = true;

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
        // Only one shield is used per turn: with maxHP 100 and hp dropping straight to 20, the
        // half shield comes this turn and the quarter shield the next; the drawn index is skipped
        // on those turns.
        if (firstAction)
        {
            firstAction = false;
            cm.AddStatToEnemy(new ShieldStatus(3));
        }
        else if (firstHalf && hp <= maxHP * 0.5f)
        {
            firstHalf = false;
            cm.AddStatToEnemy(new ShieldStatus(3));
        }
        else if (firstQuart && hp <= maxHP * 0.25f)
        {
            firstQuart = false;
            cm.AddStatToEnemy(new ShieldStatus(3));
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
        if (Random.Range(0f, 1f) >= sm.hitChance)
        {
            cm.ProcessEnemyMiss();
            return;
        }
        cm.DealDamageToPlayer(dmg, DMGType.Direct);

        // The stun roll happens only after a landed hit, and an active Stun on the player prevents
        // a second one being added.
        if (Random.Range(0f,1f) <= stunChance && !cm.player.sm.ContainsStatus(StatusNames.Stun))
        {
            cm.AddStatToPlayer(new StunStatus(2));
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
