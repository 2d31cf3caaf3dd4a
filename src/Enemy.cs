/*
 * Holds an opponent's health, damage, drop list and item reactions, with virtual hooks that
 * subclasses override to choose and run attacks. Start fills hp from maxHP. UseWait, EnterCombat
 * and ExitCombat all use the CombatManager stored in cm. EnterCombat and ExitCombat subscribe and
 * unsubscribe the item hold and drop handlers, so they must be called in pairs or the handlers
 * stay attached. EnemyAttack is a separate base for attack objects that carry a chance weight and
 * an availability check.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public string enemyName = "Enemy";
    public string enemyNameEN = "Enemy";
    public bool boss;
    [HideInInspector] public CombatManager cm;
    public DialogSO startDialog;
    public DialogSO endDialog;
    [Space]
    public float maxHP;
    [HideInInspector] public float hp;
    /// <summary>
    /// Relative weights, not probabilities, so they need not sum to 1; the subclasses shown read
    /// index 0 as hit, 1 as block and 2 as wait.
    /// </summary>
    public float[] chances = new float[] { 1, 1, 1 };
    public float dmg = 5;
    public StatusManager sm;
    public ItemSO[] itemsToDrop;
    public EnemyAttackReaction[] AttackReactions;
    [HideInInspector] public int action;
    [HideInInspector] public int lastAction;

    void Start()
    {
        hp = maxHP;   
    }

    public virtual int Attack()
    {
        return 0;
    }

    /// <summary>
    /// No clamping, so hp can go below zero. For example, hp 3 and dmg 5 leaves -2 and returns
    /// true, which marks the enemy as defeated.
    /// </summary>
    public bool ReciveDamage(float dmg)
    {
        hp = hp - dmg;
        if (hp <= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The heal is maxHP times the proportional part plus the fixed part, scaled by the status heal
    /// multiplier and rounded up, then capped so hp cannot pass maxHP. For example, maxHP 50, hp
    /// 45, prop 0.1, fixed 2 and mult 1 gives 7, capped to 5. The return value is the amount
    /// actually added.
    /// </summary>
    public float ReciveHeal(float healAmountfixed, float healAmountProp)
    {
        float healAmount = 0;
        healAmount += maxHP * healAmountProp + healAmountfixed;
        healAmount *= sm.healMult;
        healAmount = Mathf.Ceil(healAmount);
        healAmount = Mathf.Clamp(healAmount, 0, maxHP - hp);
        hp += healAmount;
        return healAmount;
    }

    public virtual void SetAllAttacks()
    {

    }

    public virtual bool CheckHornEffect()
    {
        return false;
    }

    public void GainStatus(StatusEffect status)
    {
        sm.AddStatus(status);
    }

    public virtual void UseWait()
    {
        cm.ProcessEnemyWait();
    }

    public void EnterCombat()
    {
        cm.OnCombatItemHold += HighlightEnemy;
        cm.OnCombatItemDrop += DehighlightEnemy;
    }

    public void ExitCombat()
    {
        cm.OnCombatItemHold -= HighlightEnemy;
        cm.OnCombatItemDrop -= DehighlightEnemy;
    }

    private void HighlightEnemy(object sender, System.EventArgs e)
    {

    }

    private void DehighlightEnemy(object sender, System.EventArgs e)
    {

    }

    /// <summary>
    /// Returns the dialog of the first reaction for exactly this item that has not fired yet and
    /// marks it activated, so each entry fires once. Returns null and endsFight false when nothing
    /// matches.
    /// </summary>
    public DialogSO CheckForReaction(ItemSO ItemThrown, out bool endsFight)
    {
        DialogSO reaction = null;
        endsFight = false;

        foreach (EnemyAttackReaction r in AttackReactions)
        {
            if (!r.activated && r.item == ItemThrown)
            {
                r.activated = true;
                reaction = r.dialog;
                endsFight = r.endsFight;
                break;
            }
        }

        return reaction;
    }
}

[System.Serializable]
public class EnemyAttackReaction
{
    public ItemSO item;
    public DialogSO dialog;
    [HideInInspector] public bool activated;
    public bool endsFight;
}

public class EnemyAttack
{
    public Enemy thisEnemy;
    public float chance = 1.0f;

    public virtual void UseAttack()
    {
        Debug.Log("Used empty attack");
    }

    public virtual bool CanI()
    {
        return true;
    }

}
