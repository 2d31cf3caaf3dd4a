/*
 * Serializable damage, fixed heal, proportional heal and timed status values, editable in the
 * Inspector.
 */
using UnityEngine;

[System.Serializable]
public class ItemCombatEffect
{
    public float dmg = 5;
    public float heal;
    public float healProp;
    public StatusNames statusToAdd = StatusNames.None;
    public int statusDuration;
}
