/*
 * Checks the combat rules through the GameTest helpers. Each test engages an enemy of the first
 * section with Engage and sets hp, resistances, hit chances or move weights directly. It then
 * drives the fight by calling CombatManager methods or by running waits and key presses. Finally
 * it asserts the hp, statuses, stage, dialog text or printed FMOD and LOG lines that result. The
 * static usings let SpellIngredient members be written bare as recipe ingredients and CombatStage
 * be written as Stage.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static SpellIngredient;
using Object = UnityEngine.Object;
using Stage = CombatManager.CombatStage;

public class CombatRulesTests : GameTest
{

    (bool cast, int index) Cast(params SpellIngredient[] ingredients)
    {
        // The stage is set to Pause before each cast, whatever it was, and a fresh Spells is used.
        // The helper returns whether a spell was cast together with the index TryToCast reports; a
        // recipe that matches nothing gives (false, 100), as the last test shows.
        Fight.combatStage = Stage.Pause;
        bool cast = new Spells().TryToCast(ingredients.ToList(), Fight, out int index, out _);
        return (cast, index);
    }

    [Fact]
    public void DamageFollowsItsTypeResistancesAndShieldAndRoundsUp()
    {
        // Traced from 100 hp: a Direct hit of 5 takes 2, a Flat hit of 5 takes 4 and a Status hit
        // of 5 takes 2, giving 98, 94 and 92. With the player's attackMult at 3, a Direct and a
        // Status hit of 5 together take 7, from 92 to 85.
        var goblin = Engage<GoblinEnemy>("Goblin");
        goblin.hp = 100;
        goblin.sm.dirResistance = 2;
        goblin.sm.resistance = 1.5f;
        goblin.sm.statResistance = 4;
        Fight.DealDamageToEnemy(5, DMGType.Direct);
        Assert.Equal(98, goblin.hp);
        Fight.DealDamageToEnemy(5, DMGType.Flat);
        Assert.Equal(94, goblin.hp);
        Fight.DealDamageToEnemy(5, DMGType.Status);
        Assert.Equal(92, goblin.hp);
        Me.sm.attackMult = 3;
        Fight.DealDamageToEnemy(5, DMGType.Direct);
        Fight.DealDamageToEnemy(5, DMGType.Status);
        Assert.Equal(85, goblin.hp);

        // While a shield of 2 is on, Direct and Flat hits of 10 take nothing, but a Status hit of
        // 4 still takes 1. Once the statuses are cleared, a negative attackMult makes a Direct hit
        // of 5 do no damage.
        goblin.sm.AddStatus(new ShieldStatus(2));
        Fight.DealDamageToEnemy(10, DMGType.Direct);
        Fight.DealDamageToEnemy(10, DMGType.Flat);
        Assert.Equal(85, goblin.hp);
        Fight.DealDamageToEnemy(4, DMGType.Status);
        Assert.Equal(84, goblin.hp);
        goblin.sm.ClearAllStatuses();
        Me.sm.attackMult = -1;
        Fight.DealDamageToEnemy(5, DMGType.Direct);
        Assert.Equal(84, goblin.hp);
    }

    [Fact]
    public void TurnsRunInStageOrderSkipAStunnedPlayerAndMorphAttacksAlone()
    {
        var goblin = Engage<GoblinEnemy>("Goblin");
        // Space(2) reads the opening dialog, after which the turn waits on the player.
        Space(2);
        Assert.Equal(Stage.playerMove, Fight.combatStage);
        // Weights of 0, 0, 1 make the goblin take the move that logs Enemy Wait. The stages then
        // follow in order: enemyStat at once, enemyMove after 25 waits, playerStat of turn 1 after
        // 21 more, and playerMove after another 21.
        goblin.chances = new float[] { 0, 0, 1 };
        Fight.ProgressCombat();
        Assert.Equal(Stage.enemyStat, Fight.combatStage);
        Assert.Contains("LOG Enemy Wait", Run("wait 25"));
        Assert.Equal(Stage.enemyMove, Fight.combatStage);
        Run("wait 21");
        Assert.Equal((Stage.playerStat, 1), (Fight.combatStage, Fight.combatTurn));
        Run("wait 21");
        Assert.Equal(Stage.playerMove, Fight.combatStage);

        // A stun of one turn makes ProgressCombat log Stun and drop the status, and the turn
        // passes straight to the enemy; the player moves again 65 waits later.
        Me.sm.AddStatus(new StunStatus(1));
        Fight.ProgressCombat();
        string heard = Run("wait 80");
        Assert.Contains("LOG Stun", heard);
        Assert.Empty(Me.sm.statuses);
        Assert.Equal(Stage.enemyStat, Fight.combatStage);
        Run("wait 65");
        Assert.Equal(Stage.playerMove, Fight.combatStage);

        // Morph hides the portrait. From playerStat, with the random seed fixed at 1 so the roll
        // repeats, ProgressCombat plays the player's move without input: the goblin is damaged to
        // 6 hp and the stage is playerMove at once, then enemyStat 13 waits later.
        Fight.AddStatToPlayer(new MorphStatus(9));
        Assert.False(Get<SpriteRenderer>("PortraitSprite").enabled);
        Fight.combatStage = Stage.playerStat;
        Random.InitState(1);
        heard = Heard(() => Fight.ProgressCombat());
        Assert.Contains("FMOD start event:/enemy_Damaged_Event", heard);
        Assert.Equal(6, goblin.hp);
        Assert.Equal(Stage.playerMove, Fight.combatStage);
        Run("wait 13");
        Assert.Equal(Stage.enemyStat, Fight.combatStage);
    }

    [Fact]
    public void AMissedThrowPassesTheTurnAndAReactionCanEndTheFight()
    {
        var drunk = Engage<DrunkEnemy>("Drunk");
        // A copy of the drunk is made under the same parent, so a second fight against the same
        // kind of enemy can follow once the first is destroyed.
        var twin = Object.Instantiate(drunk.gameObject, drunk.transform.position, drunk.transform.rotation, drunk.transform.parent).GetComponent<DrunkEnemy>();
        Space(2);
        var vodka = drunk.itemsToDrop[0];
        // A hit chance of 0 makes the throw miss: hp stays at 15, missCounter counts 1 and the
        // enemy's turn starts.
        Me.sm.hitChance = 0;
        string heard = Heard(() => Fight.ThrowAtEnemy(vodka));
        Assert.Contains("FMOD start event:/miss_Event", heard);
        Assert.Equal((15f, 1, Stage.enemyStat), (drunk.hp, Fight.missCounter, Fight.combatStage));

        drunk.chances = new float[] { 0, 0, 1 };
        Run("wait 70");
        Me.sm.hitChance = 1;
        // A landed vodka throw takes the drunk from 15 to 11, makes it Ill and brings its vodka
        // line. The fight pauses and the next Space opens no further dialog. The drunk is then
        // destroyed and one vodka lies in the world.
        Fight.ThrowAtEnemy(vodka);
        Run("wait 1");
        Assert.Equal(11, drunk.hp);
        Assert.Contains(StatusNames.Ill, Statuses(drunk.sm));
        Assert.Equal("Vodka! Jdu domů.", Said);
        Assert.Equal(Stage.Pause, Fight.combatStage);
        Assert.DoesNotContain("start_Dialog_Event", Space(1));
        // A destroyed Unity object compares equal to null, and the destruction checks here rely on
        // that.
        Assert.True(drunk == null);
        Assert.Single(Object.FindObjectsOfType<ItemWorld>(), w => w.itemSO == vodka);

        Fight.EnterCombat(twin);
        Space(2);
        // At 4 hp the same throw defeats the twin instead. It gives its surrender line, the dialog
        // ends without any ERROR line, and a second vodka lies in the world.
        twin.hp = 4;
        Fight.ThrowAtEnemy(vodka);
        Run("wait 1");
        Assert.Equal("Au! Vzdávám se.", Said);
        heard = Space(1);
        Assert.Contains("FMOD start event:/end_Dialog_Event", heard);
        Assert.DoesNotContain("ERROR", heard);
        Assert.True(twin == null);
        Assert.Equal(2, Object.FindObjectsOfType<ItemWorld>().Count(w => w.itemSO == vodka));
    }

    [Fact]
    public void DefeatEndsTheTurnCycleForEitherSide()
    {
        // Each half calls a defeat method and then ProgressCombat. After the waits the stage must
        // be End; on the enemy's side the frog's surrender line is shown.
        Engage<FrogEnemy>("Frog");
        Space(2);
        Run("wait 10");
        Fight.DefeatEnemy();
        Fight.ProgressCombat();
        Run("wait 30");
        Assert.Equal(Stage.End, Fight.combatStage);
        Assert.Equal("Au! Vzdávám se.", Said);
        Space(1);

        Fight.EnterCombat(Get<GoblinEnemy>());
        Space(2);
        Fight.DefeatPlayer();
        Fight.ProgressCombat();
        Run("wait 20");
        Assert.Equal(Stage.End, Fight.combatStage);
    }

    [Fact]
    public void EachRecipeCastsItsSpellAndAWrongOneCastsNothing()
    {
        var goblin = Engage<GoblinEnemy>("Goblin");
        Space(2);
        // Recipes are traced by index. Index 0 takes the goblin from 50 to 45. Index 1 takes it to
        // 40 and the player from 20 to 19. Index 2 raises the goblin to 65 and the player to 30.
        // Index 3 brings the goblin to its maxHP of 100 and makes it speak, which the wait and
        // Space(2) then close.
        goblin.maxHP = 100;
        goblin.hp = 50;
        Me.hp = 20;
        Me.sm.hitChance = 1;
        Assert.Equal((true, 0), Cast(a, b, c, d));
        Assert.Equal(45, goblin.hp);
        Assert.Equal((true, 1), Cast(d, e, f, rottenFood, mold));
        Assert.Equal((40f, 19f), (goblin.hp, Me.hp));
        Assert.Equal((true, 2), Cast(b, d, f, pivko));
        Assert.Equal((65f, 30f), (goblin.hp, Me.hp));
        Assert.Equal((true, 3), Cast(a, b, g, h));
        Assert.Equal(100, goblin.hp);
        Assert.Equal("Léčíš mě? Díky, příteli!", Said);
        Run("wait 1");
        Space(2);
        // Indices 4 to 6 leave Stun, Horns and Crisis on the goblin, with durations of 3, 99 and
        // 7.
        Assert.Equal((true, 4), Cast(f, g, h, pills));
        Assert.Equal((true, 5), Cast(c, d, h, frogLeg, franta));
        Assert.Equal((true, 6), Cast(d, f, pivko, lipstick));
        Assert.Equal(new[] { StatusNames.Stun, StatusNames.Horns, StatusNames.Crisis }, Statuses(goblin.sm));
        Assert.Equal(new[] { 3, 99, 7 }, goblin.sm.statuses.Select(s => s.duration));
        Me.hp = 10;
        // Index 7 heals the player from 10 to 30. Index 8 makes each of the goblin's durations
        // four times as long, 3, 99 and 7 becoming 12, 396 and 28, and gives the player a single
        // status of 20. Index 9 leaves Ok and Shield on the player.
        Assert.Equal((true, 7), Cast(a, b, c, vodka));
        Assert.Equal(30, Me.hp);
        Assert.Equal((true, 8), Cast(c, g, h, oil));
        Assert.Equal(new[] { 12, 396, 28 }, goblin.sm.statuses.Select(s => s.duration));
        Assert.Equal(20, Assert.Single(Me.sm.statuses).duration);
        Assert.Equal((true, 9), Cast(d, e, f, pads));
        Assert.Equal(new[] { StatusNames.Ok, StatusNames.Shield }, Statuses(Me.sm));

        // a, b, e, f matches no recipe, so nothing is cast, the index is 100 and the goblin keeps
        // its 100 hp.
        Assert.Equal((false, 100), Cast(a, b, e, f));
        Assert.Equal(100, goblin.hp);
    }
}
