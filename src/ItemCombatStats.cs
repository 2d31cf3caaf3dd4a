/*
 * Pairs an item's effects on the enemy with its effects on the player.
 */
using UnityEngine;

[System.Serializable]
public class ItemCombatStats
{
    public ItemCombatEffect enemyEffects;
    public ItemCombatEffect playerEffects;
}
