/*
 * An enemy that chooses hit, block or wait by a weighted random draw over chances. On its first
 * turn, though, it ignores the draw and applies a LightStatus of 99 to itself. Hits can miss
 * depending on the status manager's hitChance, and a landed hit on an even-numbered attempt also
 * stuns the player for one turn.
 */
using UnityEngine;

public class LightEnemy : Enemy
{
    private bool firstAction = true;
    private int attackCount;

    public override int Attack()
    {
        float chanceSum = 0f;
        foreach (float c in chances)
        {
            chanceSum += c;
        }
        int _action = 0;

        do
        {
            // The float range picks a value from 0 to chanceSum. For example, chances 1, 1, 1 give
            // a sum of 3, so up to 1 hits, up to 2 blocks, and anything above waits.
            float rng = Random.Range(0, chanceSum);

            if (rng <= chances[0])
            {
                _action = 0; //HIT
            }
            else if (rng <= chances[0] + chances[1])
            {
                _action = 1; //BLOCK
            }
            else
            {
                _action = 2; //WAIT
            }
        } while (!CanI(_action));
        // Every action index 0 to 2 passes CanI, so the loop runs once; it would draw again only
        // if a check refused.
        UseAction(_action);
        lastAction = _action;
        return _action;
    }

    private void UseAction(int action)
    {
        // The first turn overrides the drawn action, yet lastAction and the return value still
        // report the draw.
        if (firstAction)
        {
            firstAction = false;
            cm.AddStatToEnemy(new LightStatus(99));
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

    private bool CanI(int action)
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

    private void UseHit()
    {
        // Counted before the miss roll, so misses also advance the every-second-attempt stun.
        attackCount++;

        float rng = Random.Range(0f, 1f);
        // A roll at or above hitChance misses; for example, hitChance 0.8 misses about one time in
        // five.
        if (rng >= sm.hitChance)
        {
            cm.ProcessEnemyMiss();
            return;
        }

        if (attackCount % 2 == 0)
        {
            cm.AddStatToPlayer(new StunStatus(1));
        }

        cm.DealDamageToPlayer(dmg, DMGType.Direct);
    }

    private bool CanIHit()
    {
        return true;
    }

    private void UseBlock()
    {
        GainStatus(new BlockStatus(1));
    }

    private bool CanIBlock()
    {
        return true;
    }

    private bool CanIWait()
    {
        return true;
    }
}
