/*
 * Tracks the active status effects on one combatant, at most one per status name, and notifies
 * listeners through OnStatusesChanged after every count-down, add or clear. Each turn,
 * CountDownStatuses ticks and expires every non-stun status; CountDowStun ticks stun separately.
 * Expired effects get RemoveStatus before they leave the list. Statuses queued with
 * addStatusAfterRemove are held back and only added during the next CountDownStatuses, after
 * expired entries are gone. New effects are bound to this manager and then applied.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StatusManager
{
    public List<StatusEffect> statuses = new();
    [HideInInspector] public float endTurnDmg;
    public float hitChance = 0.5f;
    public float healMult = 1f;
    public float resistance = 1f;
    public float dirResistance = 1f;
    public float statResistance = 1f;
    [HideInInspector] public float attackMult = 1f;
    /// <summary>
    /// Holds statuses queued by addStatusAfterRemove until the next CountDownStatuses. Adding them
    /// there, after the removal loop, keeps statuses unchanged while it is being enumerated.
    /// </summary>
    private List<StatusEffect> afterRemoveStatuses = new();
    [HideInInspector] public event System.EventHandler OnStatusesChanged;
    
    public void CountDownStatuses()
    {
        // Expired entries are collected and removed after the loop, because removing from statuses
        // inside the foreach would invalidate the enumerator. Example: duration 1 drops to 0,
        // RemoveStatus runs, and the entry is removed below.
        List<StatusEffect> remove = new List<StatusEffect>();
        foreach (var status in statuses)
        {
            if (status.statusName != StatusNames.Stun)
            {
                status.duration--;
                if (status.duration <= 0)
                {
                    status.RemoveStatus();
                    remove.Add(status); 
                }
            }
        }

        foreach (var removedStatuses in remove)
        {
            statuses.Remove(removedStatuses);
        }
        remove.Clear();

        // Queued statuses go through AddStatus. If a status with the same name is still active,
        // its duration is only raised and no second entry is added.
        for (int f = 0; f < afterRemoveStatuses.Count; f++)
        {
            AddStatus(afterRemoveStatuses[f]);
        }
        
        afterRemoveStatuses.Clear();


        OnStatusesChanged?.Invoke(this, System.EventArgs.Empty);
    }

    public void CountDowStun()
    {
        // Only stun is ticked here. RemoveStatus is called in the second loop, and queued statuses
        // are left for CountDownStatuses.
        List<StatusEffect> remove = new List<StatusEffect>();
         foreach (var status in statuses)
        {
            if (status.statusName == StatusNames.Stun)
            {
                status.duration--;
                if (status.duration <= 0)
                {
                    remove.Add(status); 
                }
            }
        }

        foreach (var removedStatus in remove)
        {
            removedStatus.RemoveStatus();
            statuses.Remove(removedStatus);
        }
        remove.Clear();
        
        OnStatusesChanged?.Invoke(this, System.EventArgs.Empty);
    }

    public void AddStatus(StatusEffect status)
    {
        // Duplicates by name are merged by keeping the longer duration. For example, existing 2
        // and incoming 3 gives 3. The incoming object is not stored, and its ApplyStatus is not
        // called.
        if (ContainsStatus(status.statusName))
        {
            foreach (var stat in statuses)
            {
                if (stat.statusName == status.statusName)
                {
                    stat.duration = Mathf.Max(stat.duration, status.duration);
                }
            }
        }
        else
        {
            statuses.Add(status);
            // The owner is assigned before ApplyStatus runs.
            status.statusManager = this;
            status.ApplyStatus();
        }
        OnStatusesChanged?.Invoke(this, System.EventArgs.Empty);
    }

    public bool ContainsStatus(StatusNames name)
    {
        foreach (var status in statuses)
        {
            if (status.statusName == name)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Scales and rounds each duration, for example 3 × 1.5 = 4.5, which Mathf.RoundToInt turns
    /// into 4 (ties go to even). No change event is raised here.
    /// </summary>
    public void ExtendEffects(float amount)
    {
        foreach (var status in statuses)
        {
            status.duration = Mathf.RoundToInt(status.duration * amount);
        }
    }

    public void ClearAllStatuses()
    {
        foreach (var status in statuses)
        {
            status.RemoveStatus();
        }
        statuses.Clear();
        // Queued statuses are dropped too, so they are not added at the next count-down.
        afterRemoveStatuses.Clear();
        OnStatusesChanged?.Invoke(this, System.EventArgs.Empty);
    }

    public void addStatusAfterRemove(StatusEffect status)
    {
        afterRemoveStatuses.Add(status);
    }
}
