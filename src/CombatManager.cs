/*
 * Runs a turn-based fight between the player and one enemy at a time, together with its FMOD
 * sounds, hit numbers and HUD changes. EnterCombat plays the enemy's opening dialog, and the end
 * of that dialog starts the round loop. ProgressCombat then steps through player move, enemy
 * statuses, enemy move and player statuses. It re-invokes itself after a delay at every stage
 * except a normal player move, where it waits for a throw or another caller. Damage, heals and
 * statuses for either side go through shared methods that use CalculateDmg and the status
 * managers. Dialog interludes park the stage in Pause and restore it afterwards, and a win or loss
 * ends in ClearFight, which destroys the enemy and resets the per-fight state.
 */
using FMODUnity;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CombatManager : MonoBehaviour
{
    public EventReference boss_Combat_Track_Event;
    /// <summary>
    /// Created once in Start and reused for every fight: StartCombat starts it only for a boss,
    /// ClearFight stops it with a fade-out, and OnDestroy releases it.
    /// </summary>
    private FMOD.Studio.EventInstance boss_Combat_Track_Instance;
    public EventReference entry_Combat_Event, entry_Combat_Ambush_Event, combat_Win_Event, combat_Lose_Event;
    public EventReference apply_Effect_Possitive_Event, apply_Effect_Negative_Event, clear_Effects_Event, enemy_Attack_Event, enemy_Damaged_Event, player_Attack_Spell_Event, player_Attack_Throw_Event, player_Use_Item_Event, player_Damaged_Event, miss_Event, heal_Event;

    [Space]
    [SerializeField]
    private GameObject ring;
    [SerializeField]
    private GameObject ringCanvas;
    [SerializeField]
    private AnimateOnEnable ringTabButton;
    /// <summary>
    /// True only while the HUD is shown for the player's move and the book has been picked up; it
    /// gates both the Tab key and OpenRign.
    /// </summary>
    private bool ringReadyToOpen;

    [SerializeField]
    private GameObject EnemyTarget;
    [SerializeField]
    private GameObject deathObj;

    public PlayerHealthDisplay playerHealthDisplay;
    public PlayerController playerController;
    public PlayerCombatController player;
    public DialogController dc;
    public BookControler book;
    public StatusDisplayManager playerStatDisplay, enemyStatDisplay;
    public Enemy enemy;

    [HideInInspector]
    public ItemHoldingControler holdControler;
    [Space]
    [SerializeField]
    private CombatEffectAnimation enemyEffects;
    [SerializeField]
    private CombatEffectAnimation playerEffects;

    [Header("Healing friends spell")]
    [SerializeField]
    private DialogSO healDialog;
    [SerializeField]
    private CombatEffectAnimation[] gagEffects;

    [HideInInspector]
    private CombatStage stoppedStage;

    [Header("Holy water gag")]
    [SerializeField]
    private DialogSO holyWaterDialog;
    [SerializeField]
    private ItemSO holyWaterItem;

    [HideInInspector]
    public int combatTurn;

    [HideInInspector]
    public CombatStage combatStage = CombatStage.Pause;

    /// <summary>
    /// Filled from the enemy's list on entry and by AddItemToDrop, spawned by DropAllItems after a
    /// win, and cleared after either outcome.
    /// </summary>
    private List<ItemSO> itemsToDrop = new List<ItemSO>();
    [HideInInspector]
    public int missCounter;
    [HideInInspector]
    public static bool stopped;

    public event EventHandler OnCombatItemHold;
    public event EventHandler OnCombatItemDrop;
    public event EventHandler OnHitEnemy;
    public event EventHandler OnHitPlayer;

    /// <summary>
    /// Follows the holder's state at all times, so ShowHUD can replay the hold event that was not
    /// forwarded outside the player's move.
    /// </summary>
    private bool holdingItem;

    /// <summary>
    /// Order matters because ProgressCombat increments the value: the four round stages must come
    /// first and in round order, followed by Count. Any value at or past Count, including End and
    /// Pause, wraps to playerMove.
    /// </summary>
    public enum CombatStage
    {
        playerMove,
        enemyStat,
        enemyMove,
        playerStat,
        Count,
        End,
        Pause
    }

    /// <summary>
    /// Needs an ItemHoldingControler in the scene, since its hold and drop events are subscribed
    /// here.
    /// </summary>
    private void Start()
    {
        deathObj.SetActive(false);
        HideHUD();
        playerHealthDisplay.UpdateDisplay(player);
        playerHealthDisplay.Hide();
        holdControler = FindObjectOfType<ItemHoldingControler>();
        holdControler.OnItemHold += ProcessItemHeld;
        holdControler.OnItemDrop += ProcessItemDropped;

        boss_Combat_Track_Instance = RuntimeManager.CreateInstance(boss_Combat_Track_Event);
    }

    private void OnDestroy()
    {
        boss_Combat_Track_Instance.release();
    }

    private void ProcessItemHeld(object sender, EventArgs e)
    {
        holdingItem = true;
        // Hold events are forwarded only during the player's move, so listeners react only when a
        // throw is possible.
        if (combatStage == CombatStage.playerMove)
        {
            OnCombatItemHold?.Invoke(this, EventArgs.Empty);
        }
    }

    private void ProcessItemDropped(object sender, EventArgs e)
    {
        holdingItem = false;
        if (combatStage == CombatStage.playerMove)
        {
            OnCombatItemDrop?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The ambush flag only chooses the entry sound. Both sides' statuses are cleared, the enemy's
    /// drop list is appended to itemsToDrop, and the round loop waits for the opening dialog to
    /// end.
    /// </summary>
    public void EnterCombat(Enemy currenetEnemy, bool ambush = false)
    {
        if (ambush)
        {
            PlayOneShot(entry_Combat_Ambush_Event);
        }
        else
        {
            PlayOneShot(entry_Combat_Event);
        }

        combatTurn = 0;
        enemy = currenetEnemy;
        enemy.cm = this;
        enemyStatDisplay.SetSM(enemy.sm);
        enemy.EnterCombat();

        player.sm.ClearAllStatuses();
        enemy.sm.ClearAllStatuses();

        for (int i = 0; i < enemy.itemsToDrop.Length; i++)
        {
            itemsToDrop.Add(enemy.itemsToDrop[i]);
        }

        playerHealthDisplay.Show();
        // Read from the holder directly so that the first ShowHUD reflects an item already in
        // hand.
        holdingItem = holdControler.item != null;
        // StartCombat unsubscribes itself, so only the end of this opening dialog starts the loop.
        dc.OnDialogEnd += StartCombat;
        dc.StartDialog(enemy.startDialog);
    }

    private void StartCombat(object sender, EventArgs e)
    {
        if (enemy.boss)
        {
            boss_Combat_Track_Instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
            boss_Combat_Track_Instance.start();
        }

        dc.OnDialogEnd -= StartCombat;
        // Count is set so that the increment in ProgressCombat wraps to playerMove: Count + 1 is
        // End, which is at least Count and resets to playerMove.
        combatStage = CombatStage.Count;
        ProgressCombat();
    }

    /// <summary>
    /// Advances to the next stage and runs it. For example, from playerStat (3) the increment gives
    /// Count (4), which wraps to playerMove; from Pause (6) it gives 7, which also wraps. Every
    /// stage except a normal player move schedules this method again by name after a delay.
    /// </summary>
    public void ProgressCombat()
    {
        if (combatStage == CombatStage.End)
        {
            // Pending Invoke calls that arrive after a win or loss stop here.
            return;
        }

        combatStage++;

        if (combatStage >= CombatStage.Count)
        {
            combatStage = CombatStage.playerMove;
        }

        switch (combatStage)
        {
            case CombatStage.playerMove:
                playerController.UnlockLook();
                // A stunned player loses the move: the stun counts down and the loop continues
                // after 0.4 s without showing the HUD.
                if (player.sm.ContainsStatus(StatusNames.Stun))
                {
                    player.sm.CountDowStun();
                    ProcessStun();
                    Invoke("ProgressCombat", 0.4f);
                }
                else if (player.sm.ContainsStatus(StatusNames.Morph))
                {
                    // A morphed player attacks on its own, with a 60% chance (roll at most 0.6) of
                    // dealing 2 raw direct damage, which is then scaled by CalculateDmg like any
                    // direct hit.
                    if (!RollHitChance(0.6f))
                    {
                        ProcessThrowMiss();
                    }
                    else
                    {
                        DealDamageToEnemy(2f, DMGType.Direct);
                    }

                    Invoke("ProgressCombat", 0.4f);
                }
                else
                {
                    ShowHUD();
                }
                break;
            case CombatStage.enemyStat:
                // Look is locked and the HUD hidden for the enemy half of the round.
                playerController.LockLookAt(1);
                HideHUD();
                enemy.sm.CountDownStatuses();
                // endTurnDmg comes from the status countdown just above; it is dealt as Status
                // damage, so the attacker's multiplier and Shield do not apply.
                if (enemy.sm.endTurnDmg > 0)
                {
                    DealDamageToEnemy(enemy.sm.endTurnDmg, DMGType.Status);
                }
                Invoke("ProgressCombat", 0.7f);
                break;
            case CombatStage.enemyMove:
                if (enemy.sm.ContainsStatus(StatusNames.Stun))
                {
                    enemy.sm.CountDowStun();
                    ProcessStun();
                }
                else
                {
                    // Only attack number 0 plays the generic attack sound here.
                    var attackNumber = enemy.Attack();
                    if (attackNumber == 0)
                    {
                        PlayOneShot(enemy_Attack_Event);
                    }
                }
                Invoke("ProgressCombat", 0.7f);
                break;
            case CombatStage.playerStat:
                player.sm.CountDownStatuses();
                if (player.sm.endTurnDmg > 0)
                {
                    DealDamageToPlayer(player.sm.endTurnDmg, DMGType.Status);
                }

                // The round counter goes up after player statuses, the last stage of a round.
                combatTurn++;
                Invoke("ProgressCombat", 0.7f);
                break;
        }
    }

    private void Update()
    {
        if (UnityEngine.Input.GetKeyDown(KeyCode.Tab) && ringReadyToOpen)
        {
            SwitchRing();
        }
    }

    /// <summary>
    /// Raises OnCombatItemDrop even when an item is held, so hold listeners reset while the player
    /// cannot act; ShowHUD replays the hold event.
    /// </summary>
    private void HideHUD()
    {
        CloseRing();
        ringReadyToOpen = false;
        ringTabButton.Hide();
        ringCanvas.SetActive(false);
        EnemyTarget.SetActive(false);
        playerHealthDisplay.DeactivateTarget();
        OnCombatItemDrop?.Invoke(this, EventArgs.Empty);
    }

    private void ShowHUD()
    {
        EnemyTarget.SetActive(true);
        if (book.pickedUp)
        {
            ringReadyToOpen = true;
            ringTabButton.gameObject.SetActive(true);
        }

        playerHealthDisplay.ActivateTarget();

        if (holdingItem)
        {
            OnCombatItemHold?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Checks the flag again because SwitchRing is public and is also called from a UI button.
    /// </summary>
    private void OpenRign()
    {
        if (ringReadyToOpen)
        {
            ring.SetActive(true);
        }
    }

    private void CloseRing()
    {
        ring.SetActive(false);
    }

    public void SwitchRing()
    {
        if (ring.activeInHierarchy)
        {
            CloseRing();
        }
        else
        {
            OpenRign();
        }
    }

    /// <summary>
    /// The sound plays before the calculation, so a shielded hit of 0 still plays it, while
    /// OnHitPlayer fires only for positive damage. For example, raw 3 with enemy attackMult 1.5,
    /// player dirResistance 1 and resistance 2 gives 2.25, which Ceil turns into 3.
    /// </summary>
    public void DealDamageToPlayer(float rawDMG, DMGType dMGType)
    {
        PlayOneShot(player_Damaged_Event);
        float dmg = CalculateDmg(rawDMG, dMGType, player.sm, enemy.sm.attackMult);
        dmg = Mathf.Ceil(dmg);

        if (dmg > 0)
        {
            OnHitPlayer?.Invoke(this, EventArgs.Empty);
        }

        // ReciveDamage returns whether the player is defeated; DefeatPlayer then runs before the
        // display update and the hit number.
        bool defeat = player.ReciveDamage(dmg);
        if (defeat)
        {
            DefeatPlayer();
        }

        playerHealthDisplay.UpdateDisplay(player);
        // Status damage is shown as bleed rather than as a hit, also when it ends the fight.
        if (dMGType == DMGType.Status)
        {
            playerEffects.PlayBleed(dmg.ToString());
        }
        else
        {
            playerEffects.PlayHit(dmg.ToString());
        }
    }

    /// <summary>
    /// The number shown is the value ReciveHeal returns, not the requested fixed or proportional
    /// amount.
    /// </summary>
    public void HealPlayer(float healAmountFixed, float healAmountProp)
    {
        PlayOneShot(heal_Event);
        float calculatedAmount = player.ReciveHeal(healAmountFixed, healAmountProp);
        playerEffects.PlayHeal(calculatedAmount.ToString());
        playerHealthDisplay.UpdateDisplay(player);
    }

    /// <summary>
    /// Ignored when there is no enemy, as after ClearFight. Morph subscribes CheckForMorph so that
    /// the morph display is removed once the statuses change without Morph.
    /// </summary>
    public void AddStatToPlayer(StatusEffect status)
    {
        if (enemy == null)
        {
            return;
        }
        if (status.statusName == StatusNames.Morph)
        {
            player.sm.OnStatusesChanged += CheckForMorph;
            playerHealthDisplay.SetMorph();
        }
        player.GainStatus(status);
        playerEffects.PlayStat(status.statusName);

        if (status.isGoodStat)
        {
            PlayOneShot(apply_Effect_Possitive_Event);
        }
        else
        {
            PlayOneShot(apply_Effect_Negative_Event);
        }
    }

    private void CheckForMorph(object sender, EventArgs e)
    {
        if (!player.sm.ContainsStatus(StatusNames.Morph))
        {
            // The handler removes itself once Morph is gone, so it runs only while the player is
            // morphed.
            player.sm.OnStatusesChanged -= CheckForMorph;
            playerHealthDisplay.RemoveMorph();
        }
    }

    /// <summary>
    /// Mirrors DealDamageToPlayer using the player's multiplier. A defeat calls DefeatEnemy, which
    /// sets End and starts the win dialog, and the hit number still plays afterwards.
    /// </summary>
    public void DealDamageToEnemy(float rawDMG, DMGType dMGType)
    {
        PlayOneShot(enemy_Damaged_Event);
        float dmg = CalculateDmg(rawDMG, dMGType, enemy.sm, player.sm.attackMult);
        dmg = Mathf.Ceil(dmg);

        if (dmg > 0)
        {
            OnHitEnemy?.Invoke(this, EventArgs.Empty);
        }

        bool defeat = enemy.ReciveDamage(dmg);
        if (defeat)
        {
            DefeatEnemy();
        }
        if (dMGType == DMGType.Status)
        {
            enemyEffects.PlayBleed(dmg.ToString());
        }
        else
        {
            enemyEffects.PlayHit(dmg.ToString());
        }
    }

    public void HealEnemy(float healAmountFixed, float healAmountProp)
    {
        PlayOneShot(heal_Event);
        float calculatedAmount = enemy.ReciveHeal(healAmountFixed, healAmountProp);
        enemyEffects.PlayHeal(calculatedAmount.ToString());
    }

    public void AddStatToEnemy(StatusEffect status)
    {
        if (enemy == null)
        {
            return;
        }
        enemy.GainStatus(status);
        enemyEffects.PlayStat(status.statusName);

        if (status.isGoodStat)
        {
            PlayOneShot(apply_Effect_Possitive_Event);
        }
        else
        {
            PlayOneShot(apply_Effect_Negative_Event);
        }
    }

    /// <summary>
    /// A miss, judged against the player's hitChance, still ends the player's move. On a hit,
    /// damage, heal and status each apply only if the item defines them, so one item can both
    /// damage and heal.
    /// </summary>
    public void ThrowAtEnemy(ItemSO item)
    {
        if (!RollHitChance(player.sm.hitChance))
        {
            ProcessThrowMiss();
            ProgressCombat();
            return;
        }

        PlayOneShot(player_Attack_Throw_Event);
        if (item.combatStats.enemyEffects.dmg != 0)
        {
            DealDamageToEnemy(item.combatStats.enemyEffects.dmg, DMGType.Direct);
        }
        if (item.combatStats.enemyEffects.heal + item.combatStats.enemyEffects.healProp != 0)
        {
            HealEnemy(item.combatStats.enemyEffects.heal, item.combatStats.enemyEffects.healProp);
        }

        StatusEffect status = CheckForAddingStatus(item.combatStats.enemyEffects.statusToAdd, enemy.sm);
        if (status != null)
        {
            // The duration is overridden only when it is positive; otherwise the status keeps its
            // own default.
            if (item.combatStats.enemyEffects.statusDuration > 0)
            {
                status.duration = item.combatStats.enemyEffects.statusDuration;
            }
            AddStatToEnemy(status);
        }

        // A hit that ended the fight has already started the win dialog.
        if (combatStage == CombatStage.End)
        {
            return;
        }
        // The enemy's reaction dialog either ends the fight through the win path or pauses the
        // fight and then resumes it.
        var reactionDialog = enemy.CheckForReaction(item, out bool endFight);

        if (reactionDialog != null)
        {
            StartAttackReaction(reactionDialog, endFight);
            return;
        }

        ProgressCombat();
    }

    /// <summary>
    /// Only writes a book note on a hit and plays the sound; it does not advance the stage itself.
    /// </summary>
    public void CastSpell(int spellIndex, bool sucessfulHit)
    {
        if (sucessfulHit)
        {
            book.CheckToWriteNote(spellIndex);
        }

        PlayOneShot(player_Attack_Spell_Event);
    }

    public void ThrowAtPlayer(ItemSO item)
    {
        PlayOneShot(player_Use_Item_Event);
        if (item.combatStats.playerEffects.dmg != 0)
        {
            DealDamageToPlayer(item.combatStats.playerEffects.dmg, DMGType.Direct);
        }
        if (item.combatStats.playerEffects.heal + item.combatStats.playerEffects.healProp != 0)
        {
            HealPlayer(item.combatStats.playerEffects.heal, item.combatStats.playerEffects.healProp);
        }

        StatusEffect status = CheckForAddingStatus(item.combatStats.playerEffects.statusToAdd, player.sm);
        if (status != null)
        {
            if (item.combatStats.playerEffects.statusDuration > 0)
            {
                status.duration = item.combatStats.playerEffects.statusDuration;
            }
            AddStatToPlayer(status);
        }

        // Holy water is recognised by asset name, and its dialog pauses the fight and then resumes
        // it instead of advancing straight away.
        if (item.name == holyWaterItem.name)
        {
            StartAttackReaction(holyWaterDialog, false);
        }
        else
        {
            ProgressCombat();
        }
    }

    /// <summary>
    /// Returns a new instance on each call, so a caller's duration override affects only that
    /// application. Clear empties the target's statuses at once and returns null, so callers skip
    /// applying anything.
    /// </summary>
    private StatusEffect CheckForAddingStatus(StatusNames name, StatusManager targetSM)
    {
        switch (name)
        {
            case StatusNames.Drunk: return new DrunkStatus();
            case StatusNames.Ill: return new IllStatus();
            case StatusNames.Ok: return new OkStatus();
            case StatusNames.Crisis: return new CrisisStatus();
            case StatusNames.Morph: return new MorphStatus();
            case StatusNames.Shield: return new ShieldStatus();
            case StatusNames.Block: return new BlockStatus();
            case StatusNames.Bleed: return new BleedStatus();
            case StatusNames.Light: return new LightStatus();
            case StatusNames.Stun: return new StunStatus();
            case StatusNames.Horns: return new HornsStatus();
            case StatusNames.Clear:
                PlayOneShot(clear_Effects_Event);
                targetSM.ClearAllStatuses();
                return null;
            default: return null;
        }
    }

    /// <summary>
    /// Ends the loop with End, then plays the enemy's end dialog; ClearWonFight drops the loot and
    /// clears the fight when that dialog ends.
    /// </summary>
    public void DefeatEnemy()
    {
        PlayOneShot(combat_Win_Event);
        HideHUD();
        combatStage = CombatStage.End;
        player.sm.ClearAllStatuses();
        enemy.sm.ClearAllStatuses();
        dc.OnDialogEnd += ClearWonFight;
        dc.StartDialog(enemy.endDialog);
    }

    /// <summary>
    /// Clears the fight at once without dropping loot, sets stopped, and shows the death screen
    /// only after the eyes finish closing.
    /// </summary>
    public void DefeatPlayer()
    {
        PlayOneShot(combat_Lose_Event);
        HideHUD();
        combatStage = CombatStage.End;
        player.sm.ClearAllStatuses();
        enemy.sm.ClearAllStatuses();
        ClearFight();
        stopped = true;
        var blinker = FindObjectOfType<BlinkController>();
        blinker.OnEyesClosed += ShowDeathScreen;
        blinker.CloseEyes();
    }

    private void ShowDeathScreen(object sender, EventArgs e)
    {
        // The handler removes itself so that a later eye close does not show the death screen
        // again.
        FindObjectOfType<BlinkController>().OnEyesClosed -= ShowDeathScreen;
        deathObj.SetActive(true);
    }

    public void HideDeathScreen()
    {
        deathObj.SetActive(false);
    }

    /// <summary>
    /// DropAllItems must run before ClearFight, because the drops are parented under the enemy's
    /// parent and ClearFight destroys the enemy and sets it to null.
    /// </summary>
    private void ClearWonFight(object sender, EventArgs e)
    {
        DropAllItems();
        dc.OnDialogEnd -= ClearWonFight;
        ClearFight();
        playerController.UnlockLook();
    }

    /// <summary>
    /// Resets all per-fight state. Afterwards enemy is null, so AddStatToPlayer and AddStatToEnemy
    /// do nothing until the next EnterCombat.
    /// </summary>
    public void ClearFight()
    {
        boss_Combat_Track_Instance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        playerHealthDisplay.Hide();
        player.sm.ClearAllStatuses();
        enemy.sm.ClearAllStatuses();
        enemy.ExitCombat();
        itemsToDrop.Clear();
        combatTurn = 0;
        missCounter = 0;
        Destroy(enemy.gameObject);
        enemy = null;
    }

    private void DropAllItems()
    {
        // targetPos is a grid position, so the sum with forward is the cell ahead, where the enemy
        // stands; times the 5-unit cell it is that cell's world position.
        Vector3 pos = (playerController.targetPos + playerController.transform.forward) * 5;
        // All drops spawn at the same point, and each one is given its ItemSO.
        foreach (ItemSO item in itemsToDrop)
        {
            GameObject go = Instantiate(item.constantRefs.worldPrefab, pos, Quaternion.identity, enemy.transform.parent);
            go.GetComponent<ItemWorld>().itemSO = item;
        }
        itemsToDrop.Clear();
    }

    /// <summary>
    /// The float Random.Range includes both ends, so a chance of 1 always hits. A chance of 0.6
    /// hits on about 60% of rolls.
    /// </summary>
    private bool RollHitChance(float chance)
    {
        float roll = UnityEngine.Random.Range(0f, 1f);

        return roll <= chance;
    }

    /// <summary>
    /// Direct damage is multiplied by the dealer's multiplier and divided by dirResistance times
    /// resistance; Flat is divided by resistance only. For example, raw 4 with mult 2,
    /// dirResistance 2 and resistance 1 gives 4 Direct or 8 Flat. Status ignores the multiplier and
    /// Shield: raw 3 with statResistance 2 gives 1.5. Negative results are clamped to 0.
    /// </summary>
    private float CalculateDmg(float rawDmg, DMGType type, StatusManager sm, float dealerMult)
    {
        float calcualtedDmg = rawDmg;
        switch (type)
        {
            case DMGType.Direct:
                calcualtedDmg *= dealerMult;
                calcualtedDmg /= sm.dirResistance * sm.resistance;
                if (sm.ContainsStatus(StatusNames.Shield))
                {
                    calcualtedDmg = 0;
                }
                break;
            case DMGType.Flat:
                calcualtedDmg *= dealerMult;
                calcualtedDmg /= sm.resistance;
                if (sm.ContainsStatus(StatusNames.Shield))
                {
                    calcualtedDmg = 0;
                }
                break;
            case DMGType.Status:
                calcualtedDmg /= sm.statResistance;
                break;
        }

        return Mathf.Max(calcualtedDmg, 0);
    }

    public void ProcessSpellMiss()
    {
        enemyEffects.PlayMiss();
        PlayOneShot(miss_Event);
        missCounter++;
    }

    /// <summary>
    /// Behaves the same as a spell miss, and both count towards missCounter.
    /// </summary>
    public void ProcessThrowMiss()
    {
        enemyEffects.PlayMiss();
        PlayOneShot(miss_Event);
        missCounter++;
    }

    /// <summary>
    /// Enemy misses are not added to missCounter.
    /// </summary>
    public void ProcessEnemyMiss()
    {
        playerEffects.PlayMiss();
        PlayOneShot(miss_Event);
    }

    public void ProcessEnemyWait()
    {
        enemyEffects.PlayWait();
        Debug.Log("Enemy Wait");
    }

    private void ProcessStun() { Debug.Log("Stun"); }

    public void AddItemToDrop(ItemSO item)
    {
        itemsToDrop.Add(item);
    }

    /// <summary>
    /// Pauses the fight for a dialog and shows a random heal number from 2 to 11 on each gag
    /// effect; the integer Range excludes 12, and no health changes.
    /// </summary>
    public void StartHealGag()
    {
        stoppedStage = combatStage;
        combatStage = CombatStage.Pause;
        HideHUD();

        for (int i = 0; i < gagEffects.Length; i++)
        {
            gagEffects[i].PlayHeal(UnityEngine.Random.Range(2, 12).ToString());
            PlayOneShot(heal_Event);
        }

        dc.OnDialogEnd += EndHealGag;
        dc.StartDialog(healDialog);
    }

    private void EndHealGag(object sender, EventArgs e)
    {
        dc.OnDialogEnd -= EndHealGag;

        ShowHUD();
        // Restoring the saved stage and then advancing moves on from where the fight paused; a
        // pause during playerMove continues at enemyStat.
        combatStage = stoppedStage;
        ProgressCombat();
    }

    /// <summary>
    /// When the reaction ends the fight, the stage stays at Pause and ClearWonFight finishes the
    /// fight; otherwise EndAttackReaction resumes it.
    /// </summary>
    public void StartAttackReaction(DialogSO dialog, bool endsFight)
    {
        stoppedStage = combatStage;
        combatStage = CombatStage.Pause;
        HideHUD();

        if (endsFight)
        {
            dc.OnDialogEnd += ClearWonFight;
        }
        else
        {
            dc.OnDialogEnd += EndAttackReaction;
        }
        dc.StartDialog(dialog);
    }

    private void EndAttackReaction(object sender, EventArgs e)
    {
        dc.OnDialogEnd -= EndAttackReaction;

        ShowHUD();
        combatStage = stoppedStage;
        ProgressCombat();
    }

    /// <summary>
    /// Fire and forget: the instance is positioned at this object, started and released at once, so
    /// FMOD frees it when it finishes playing.
    /// </summary>
    private void PlayOneShot(EventReference eventReference)
    {
        var instance = RuntimeManager.CreateInstance(eventReference);
        instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        instance.start();
        instance.release();
    }
}

//ENUM of damage types, see CalculateDmg
public enum DMGType
{
    Direct,
    Flat,
    Status
}
