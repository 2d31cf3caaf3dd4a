/*
 * Holds the player's hit points and spell damage values. It applies damage, applies healing scaled
 * by the status manager, and passes new statuses to that manager.
 */
using UnityEngine;

public class PlayerCombatController : MonoBehaviour
{
    public CombatManager combatManager;
    public float maxHP;
    public float hp;
    public float dmgSpell1 = 5;
    public float dmgSpell2 = 5;

    public StatusManager sm;

    void Awake()
    {
        // Starts at full health and gives the status manager to the combat stat display.
        hp = maxHP;
        combatManager.playerStatDisplay.SetSM(sm);
    }

    //deal damage
    //returns if damaged caused death
    public bool ReciveDamage(float dmg)
    {
        // Returns true once hp is zero or below; hp is not clamped and can go negative.
        hp -= dmg;
        if (hp <= 0)
        {
            return true;
        }

        return false;
    }

    public float ReciveHeal(float healAmountfixed, float healAmountProp)
    {
        //calculate ammount
        float ammount = 0;

        // With maxHP 20, prop 0.25, fixed 3 and healMult 1, the total is 8. It is rounded up and
        // capped at the missing health, so at hp 15 only 5 is added and returned.
        ammount += maxHP * healAmountProp;
        ammount += healAmountfixed;

        ammount *= sm.healMult;

        //round up
        ammount = Mathf.Ceil(ammount);

        //clamp
        ammount = Mathf.Clamp(ammount, 0f, maxHP - hp);

        //add
        hp += ammount;

        return ammount;
    }

    public void GainStatus(StatusEffect status)
    {
        sm.AddStatus(status);
    }

}
