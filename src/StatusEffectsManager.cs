/*
 * Defines the status effects that a StatusManager applies to a combatant. Each subclass sets its
 * name and duration in its constructors. Where ApplyStatus changes a shared StatusManager stat,
 * RemoveStatus reverses that same change, so the stat returns to its old value when the status
 * ends. statusManager must be assigned before either method runs.
 */
using UnityEngine;

//ENUM with avalailable statuses
public enum StatusNames
{
    /// <summary>
    /// Each name's numeric value indexes StatusDisplayManager.statusObjs, so inserting or
    /// reordering names shifts which icon shows.
    /// </summary>
    Drunk,
    Morph,
    Light,
    Ok,
    Crisis,
    Ill,
    Stun,
    Horns,
    Bleed,
    Shield,
    Block,
    None,
    Clear,
};

//Parent class of statuses with description of functionality and reflection to statusManager
public class StatusEffect
{
    public StatusNames statusName;
    /// <summary>
    /// Defaults to 1, and each subclass's parameterless constructor sets its own default.
    /// </summary>
    public int duration = 1;

    public StatusManager statusManager;

    /// <summary>
    /// Ok, Shield, Block and Light set this to true; the others leave it false.
    /// </summary>
    public bool isGoodStat = false;

    public virtual void ApplyStatus()
    {
        Debug.Log("Status Applied");
    }
    public virtual void RemoveStatus()
    {
        Debug.Log("Status Removed");
    }
}

public class DrunkStatus : StatusEffect
{
    float amount = 0.2f;

    public DrunkStatus()
    {
        statusName = StatusNames.Drunk;
        duration = 2;
    }
    public DrunkStatus(int _duration)
    {
        statusName = StatusNames.Drunk;
        duration = _duration;
    }
    public override void ApplyStatus()
    {
        // Takes 0.2 off hitChance, and removal adds it back, so a hitChance of 1 is 0.8 while
        // Drunk lasts.
        statusManager.hitChance -= amount;
    }
    public override void RemoveStatus()
    {
        statusManager.hitChance += amount;
    }
}

public class IllStatus : StatusEffect
{
    public IllStatus()
    {
        statusName = StatusNames.Ill;
        duration = 2;
    }
    public IllStatus(int _duration)
    {
        statusName = StatusNames.Ill;
        duration = _duration;
    }
    public override void ApplyStatus()
    {
        // Lowers healMult by one for the duration, and the matching increment restores it.
        statusManager.healMult--;
    }
    public override void RemoveStatus()
    {
        statusManager.healMult++;
    }
}

public class OkStatus : StatusEffect
{
    float amount = 2f;

    public OkStatus() { statusName = StatusNames.Ok; duration = 2; isGoodStat = true; }
    public OkStatus(int _duration) { statusName = StatusNames.Ok; duration = _duration; isGoodStat = true; }
    /// <summary>
    /// Ok and Crisis scale resistance by multiplying and dividing, so several of these statuses
    /// undo correctly in any order; Ok doubles it and Crisis halves it.
    /// </summary>
    public override void ApplyStatus() { statusManager.resistance *= amount; }
    public override void RemoveStatus() { statusManager.resistance /= amount; }
}

public class CrisisStatus : StatusEffect
{
    float amount = 0.5f;

    public CrisisStatus() { statusName = StatusNames.Crisis; duration = 2; }
    public CrisisStatus(int _duration) { statusName = StatusNames.Crisis; duration = _duration; }
    public override void ApplyStatus() { statusManager.resistance *= amount; }
    public override void RemoveStatus() { statusManager.resistance /= amount; }
}

public class MorphStatus : StatusEffect
{
    public MorphStatus()
    {
        statusName = StatusNames.Morph;
        duration = 2;
    }
    public MorphStatus(int _duration)
    {
        statusName = StatusNames.Morph;
        duration = _duration;
    }
    /// <summary>
    /// Morph, Shield and Stun change no stat in ApplyStatus or RemoveStatus.
    /// </summary>
    public override void ApplyStatus()
    {

    }
    public override void RemoveStatus()
    {

    }
}

public class ShieldStatus : StatusEffect
{
    public ShieldStatus() { statusName = StatusNames.Shield; duration = 1; isGoodStat = true; }
    public ShieldStatus(int _duration) { statusName = StatusNames.Shield; duration = _duration; isGoodStat = true; }
    public override void ApplyStatus() { }
    public override void RemoveStatus() { }
}

public class BlockStatus : StatusEffect
{
    float mult = 2f;

    public BlockStatus() { statusName = StatusNames.Block; duration = 1; isGoodStat = true; }
    public BlockStatus(int _duration) { statusName = StatusNames.Block; duration = _duration; isGoodStat = true; }
    /// <summary>
    /// Doubles dirResistance while active and halves it back on removal.
    /// </summary>
    public override void ApplyStatus() { statusManager.dirResistance *= mult; }
    public override void RemoveStatus() { statusManager.dirResistance /= mult; }
}

public class BleedStatus : StatusEffect
{
    float dmg = 2f;
    public BleedStatus() { statusName = StatusNames.Bleed; duration = 3; }
    public BleedStatus(int _duration) { statusName = StatusNames.Bleed; duration = _duration; }
    /// <summary>
    /// Each Bleed adds 2 to endTurnDmg, so two at once add 4.
    /// </summary>
    public override void ApplyStatus() { statusManager.endTurnDmg += dmg; }
    public override void RemoveStatus() { statusManager.endTurnDmg -= dmg; }
}

public class LightStatus : StatusEffect
{
    float amount = 10f;

    public LightStatus() { statusName = StatusNames.Light; duration = 2; isGoodStat = true; }
    public LightStatus(int _duration) { statusName = StatusNames.Light; duration = _duration; isGoodStat = true; }
    public override void ApplyStatus() { statusManager.hitChance += amount; }
    /// <summary>
    /// Removing Light also queues a Drunk of duration 2 through addStatusAfterRemove.
    /// </summary>
    public override void RemoveStatus() { statusManager.hitChance -= amount; statusManager.addStatusAfterRemove(new DrunkStatus(2)); }
}

public class StunStatus : StatusEffect
{
    public StunStatus() 
    { 
        statusName = StatusNames.Stun;
        duration = 2;
    }
    public StunStatus(int _duration) 
    { 
        statusName = StatusNames.Stun;
        duration = _duration;
    }
    public override void ApplyStatus() 
    {

    }
    public override void RemoveStatus() 
    {

    }


}

public class HornsStatus : StatusEffect
{
    float amount = 2f;

    /// <summary>
    /// Defaults to a duration of 1000; Spell6 passes 99.
    /// </summary>
    public HornsStatus() { statusName = StatusNames.Horns; duration = 1000; }
    public HornsStatus(int _duration) { statusName = StatusNames.Horns; duration = _duration; }
    public override void ApplyStatus() { statusManager.attackMult *= amount; }
    public override void RemoveStatus() { statusManager.attackMult /= amount; }
}
