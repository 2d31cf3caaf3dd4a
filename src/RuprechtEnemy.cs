/*
 * An enemy that chooses hit, block or wait by the same weighted draw over chances as LightEnemy,
 * but with no special first turn. A landed hit deals dmg as direct damage, gives itself
 * OkStatus(1) and puts CrisisStatus(2) on the player. A block grants it ShieldStatus(2), and a
 * wait goes through Enemy.UseWait to the combat manager.
 */
using UnityEngine;

public class RuprechtEnemy : Enemy
{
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
            // For example, chances 2, 1, 1 give a sum of 4: a roll up to 2 hits, up to 3 blocks,
            // and anything above waits.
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
        // CanI accepts every index from 0 to 2, so the draw above is always used as it is.
        UseAction(_action);
        lastAction = _action;
        return _action;
    }

    private void UseAction(int action)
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
        float rng = Random.Range(0f, 1f);
        // A miss skips the damage and both statuses, and only reports the miss to the combat
        // manager.
        if (rng >= sm.hitChance)
        {
            cm.ProcessEnemyMiss();
            return;
        }

        cm.DealDamageToPlayer(dmg, DMGType.Direct);
        cm.AddStatToEnemy(new OkStatus(1));
        cm.AddStatToPlayer(new CrisisStatus(2));
    }

    private bool CanIHit()
    {
        return true;
    }

    private void UseBlock()
    {
        GainStatus(new ShieldStatus(2));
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
