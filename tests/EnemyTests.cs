/*
 * Checks the special attack rule of each enemy kind. Each test engages the enemy, fixes its hit
 * chance or its chances weights, and calls Attack directly. It then asserts the statuses, hp and
 * printed sounds that follow. The player starts with 30 hp, and every hp number is traced from
 * there.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static StatusNames;

public class EnemyTests : GameTest
{

    [Fact]
    public void BabaLandsItsFirstHitWithCrisisWhateverItRolled()
    {
        // Baba's first attack lands even with hitChance 0 and the weight on the third move,
        // bringing Crisis and taking the player from 30 to 24. The second attack, weighted to the
        // first move, misses and leaves 24.
        var baba = Engage<BabaEnemy>("Baba");
        baba.sm.hitChance = 0;
        baba.chances = new float[] { 0, 0, 1 };
        baba.Attack();
        Assert.Contains(Crisis, Statuses(Me.sm));
        Assert.Equal(24, Me.hp);
        baba.chances = new float[] { 1, 0, 0 };
        Assert.Contains("FMOD start event:/miss_Event", Heard(() => baba.Attack()));
        Assert.Equal(24, Me.hp);
    }

    [Fact]
    public void TheCrammerShieldsForATurnAndHornsEndItsFightWithTheHornDialog()
    {
        var crammer = Engage<CrammerEnemy>("Crammer");
        Space(2);
        // Weights of 0, 1, 0 pick the shield move, which lasts one turn. The recipe c, d, h,
        // frogLeg, franta, index 5 in CombatRulesTests, ends the fight with the Crammer's line,
        // and no Horns is left on it.
        crammer.chances = new float[] { 0, 1, 0 };
        crammer.Attack();
        Assert.Equal(1, crammer.sm.statuses.Single(s => s.statusName == Shield).duration);
        Run("wait 10");
        new Spells().TryToCast(new List<SpellIngredient> { SpellIngredient.c, SpellIngredient.d, SpellIngredient.h, SpellIngredient.frogLeg, SpellIngredient.franta }, Fight, out _, out _);
        Assert.Equal(CombatManager.CombatStage.End, Fight.combatStage);
        Assert.Equal("Rohy? Musím se učit!", Said);
        Assert.DoesNotContain(Horns, Statuses(crammer.sm));
    }

    [Fact]
    public void TheDrunkHealsAtHalfHealthAndBlocksAboveIt()
    {
        var drunk = Engage<DrunkEnemy>("Drunk");
        // The drunk starts at 15 hp, as CombatRulesTests shows, so 10 is above half and 7 below.
        // At 10 the second move gives Drunk and Block and no heal; at 7 it gives Drunk only and
        // raises hp to 14.
        drunk.chances = new float[] { 0, 1, 0 };
        drunk.hp = 10;
        drunk.Attack();
        Assert.Equal(new[] { Drunk, Block }, Statuses(drunk.sm));
        Assert.Equal(10, drunk.hp);
        drunk.sm.ClearAllStatuses();
        drunk.hp = 7;
        drunk.Attack();
        Assert.Equal(new[] { Drunk }, Statuses(drunk.sm));
        Assert.Equal(14, drunk.hp);
    }

    [Fact]
    public void FrantasFirstHitCannotMissAndBringsCrisis()
    {
        var franta = Engage<FrantaEnemy>("Franta");
        // hitChance 0 does not stop Franta's first hit, which brings Crisis for 3 turns and takes
        // the player from 30 to 24; the second attack misses.
        franta.sm.hitChance = 0;
        franta.chances = new float[] { 1, 0, 0 };
        franta.Attack();
        Assert.Equal(3, Me.sm.statuses.Single(s => s.statusName == Crisis).duration);
        Assert.Equal(24, Me.hp);
        Assert.Contains("FMOD start event:/miss_Event", Heard(() => franta.Attack()));
    }

    [Fact]
    public void FrantaTwoShieldsOnItsFirstTurnAndOnceAtHalfAndAQuarter()
    {
        var boss = Engage<Frantav2Enemy>("Frantav2");
        boss.chances = new float[] { 0, 0, 1 };
        // Statuses are cleared before each attack, so Shield reflects only that attack, and an
        // attack that does not shield logs Enemy Wait. At 25 hp the boss shields on the first
        // attack only, then once at 12 and again at 6.
        foreach (var (hp, shields) in new[] { (25f, true), (25f, false), (12f, true), (12f, false), (6f, true) })
        {
            boss.hp = hp;
            boss.sm.ClearAllStatuses();
            string heard = Heard(() => boss.Attack());
            Assert.Equal(shields, boss.sm.ContainsStatus(Shield));
            Assert.Equal(!shields, heard.Contains("LOG Enemy Wait"));
        }
    }

    [Fact]
    public void TheFrogWaitsMoreAfterTheMissCountChanges()
    {
        var frog = Engage<FrogEnemy>("Frog");
        // Each pair sets missCounter before one attack and reads the wait weight after it: 1 gives
        // 2.7, 1 again gives 1, 2 gives 2.25 and 5 gives 1.5.
        foreach (var (misses, weight) in new[] { (1, 2.7f), (1, 1f), (2, 2.25f), (5, 1.5f) })
        {
            Fight.missCounter = misses;
            frog.Attack();
            Assert.Equal(weight, frog.chances[2]);
        }
    }

    [Fact]
    public void TheGoblinsLandedHitsBleed()
    {
        var goblin = Engage<GoblinEnemy>("Goblin");
        goblin.chances = new float[] { 1, 0, 0 };
        // A miss brings no Bleed. The loop then attacks up to ten times until Bleed appears; the
        // Bleed lasts 3 turns and the player's hp has dropped below 30.
        goblin.sm.hitChance = 0;
        goblin.Attack();
        Assert.Empty(Me.sm.statuses);
        goblin.sm.hitChance = 1;
        for (int i = 0; i < 10 && !Me.sm.ContainsStatus(Bleed); i++) goblin.Attack();
        Assert.Equal(3, Me.sm.statuses.Single(s => s.statusName == Bleed).duration);
        Assert.True(Me.hp < 30);
    }

    [Fact]
    public void TheLightShinesOnItsFirstTurnAndStunsOnEverySecondAttack()
    {
        var light = Engage<LightEnemy>("Light");
        // The first attack only adds Light for 99 turns, and hp stays at 30. The second hits the
        // player from 30 to 28 with no status, and the third stuns.
        light.chances = new float[] { 1, 0, 0 };
        light.Attack();
        Assert.Equal(99, light.sm.statuses.Single(s => s.statusName == Light).duration);
        Assert.Equal(30, Me.hp);
        light.Attack();
        Assert.Equal((28f, 0), (Me.hp, Me.sm.statuses.Count));
        light.Attack();
        Assert.Equal(new[] { Stun }, Statuses(Me.sm));
    }

    [Fact]
    public void RuprechtsHitGivesItOkAndThePlayerCrisis()
    {
        var ruprecht = Engage<RuprechtEnemy>("Ruprecht");
        ruprecht.chances = new float[] { 1, 0, 0 };
        // A miss gives no status. A hit gives Ruprecht Ok and the player Crisis, taking the player
        // from 30 to 27. At 1 hp the next attack plays the lose event with no ERROR printed.
        ruprecht.sm.hitChance = 0;
        ruprecht.Attack();
        Assert.Empty(ruprecht.sm.statuses);
        ruprecht.sm.hitChance = 1;
        ruprecht.Attack();
        Assert.Equal(new[] { Ok }, Statuses(ruprecht.sm));
        Assert.Equal(new[] { Crisis }, Statuses(Me.sm));
        Assert.Equal(27, Me.hp);

        Me.hp = 1;
        string heard = Heard(() => ruprecht.Attack());
        Assert.Contains("FMOD start event:/combat_Lose_Event", heard);
        Assert.DoesNotContain("ERROR", heard);
    }
}
