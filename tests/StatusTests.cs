using System.Collections.Generic;
using System.IO;
using Xunit;
using static SpellIngredient;

/// <summary>
/// Unit tests for StatusManager and Spells. These build the objects with new and need no running
/// scene, unlike SaveTests, which derives from GameTest. They check how statuses merge, count down,
/// expire and change modifiers such as hitChance and resistance, and how OnRightPath judges a list
/// of ingredients.
/// </summary>
public class StatusTests
{
    [Fact]
    public void ADuplicateStatusKeepsTheLongerDurationAndIsAppliedOnce()
    {
        // Drunk statuses of 2, 5 and 1 rounds leave a single entry of 5 rounds. hitChance drops
        // once, from its base 0.5 to 0.3.
        var sm = new StatusManager();
        sm.AddStatus(new DrunkStatus(2));
        sm.AddStatus(new DrunkStatus(5));
        sm.AddStatus(new DrunkStatus(1));
        Assert.Equal(5, Assert.Single(sm.statuses).duration);
        Assert.Equal(0.3f, sm.hitChance, 4);
    }

    [Fact]
    public void CountingDownExpiresRevertsAndLightLeavesADrunk()
    {
        // Ok and Light together give resistance 2. The first countdown expires Ok, which has
        // duration 1, and resistance falls to 1, so Ok's effect is reverted when it expires.
        var sm = new StatusManager();
        sm.AddStatus(new OkStatus(1));
        sm.AddStatus(new LightStatus(2));
        sm.AddStatus(new StunStatus(1));
        Assert.Equal(2f, sm.resistance);
        sm.CountDownStatuses();
        Assert.Equal(1f, sm.resistance);
        Assert.Equal(new[] { StatusNames.Light, StatusNames.Stun }, sm.statuses.ConvertAll(s => s.statusName));
        // The second countdown expires Light at duration 2 and appends a Drunk of 2 rounds.
        // Stun(1) survives both countdowns and is removed only by CountDowStun, which leaves the
        // Drunk's rounds unchanged.
        sm.CountDownStatuses();
        Assert.Equal(new[] { StatusNames.Stun, StatusNames.Drunk }, sm.statuses.ConvertAll(s => s.statusName));
        Assert.Equal(2, sm.statuses[1].duration);
        Assert.Equal(0.3f, sm.hitChance, 4);
        sm.CountDowStun();
        Assert.Equal(StatusNames.Drunk, Assert.Single(sm.statuses).statusName);
        Assert.Equal(2, sm.statuses[0].duration);
    }

    [Fact]
    public void ExtendingRoundsAndClearingRevertsEveryModifier()
    {
        var sm = new StatusManager();
        sm.AddStatus(new CrisisStatus(3));
        sm.AddStatus(new BleedStatus(1));
        sm.AddStatus(new HornsStatus(5));
        sm.AddStatus(new BlockStatus(1));
        sm.AddStatus(new IllStatus(2));
        // Durations are multiplied and then rounded with halves going to the even number. 3, 1, 5,
        // 1, 2 times 1.5 gives 4.5, 1.5, 7.5, 1.5, 3, which become 4, 2, 8, 2, 3. Times 0.4, 1.6,
        // 0.8, 3.2, 0.8, 1.2 become 2, 1, 3, 1, 1.
        sm.ExtendEffects(1.5f);
        Assert.Equal(new[] { 4, 2, 8, 2, 3 }, sm.statuses.ConvertAll(s => s.duration));
        sm.ExtendEffects(0.4f);
        Assert.Equal(new[] { 2, 1, 3, 1, 1 }, sm.statuses.ConvertAll(s => s.duration));

        // A status queued with addStatusAfterRemove before ClearAllStatuses does not appear after
        // the next countdown. Every modifier returns to its base value: 1 for resistances and
        // multipliers, 0 for end-turn damage, 0.5 for hitChance.
        sm.addStatusAfterRemove(new DrunkStatus(2));
        sm.ClearAllStatuses();
        sm.CountDownStatuses();
        Assert.Empty(sm.statuses);
        Assert.Equal((1f, 1f, 1f, 1f, 0f, 0.5f), (sm.resistance, sm.dirResistance, sm.attackMult, sm.healMult, sm.endTurnDmg, sm.hitChance));
    }

    [Fact]
    public void ARightPathTakesAnyOrderRejectsRepeatsAndIsReadyWhenComplete()
    {
        var spells = new Spells();
        // d, c, b is accepted before it is complete and d, c, b, a is ready, so order does not
        // matter. A repeated a, the pair a and e, and an empty list are all rejected.
        Assert.True(spells.OnRightPath(new List<SpellIngredient> { d, c, b }, out bool ready));
        Assert.False(ready);
        Assert.True(spells.OnRightPath(new List<SpellIngredient> { d, c, b, a }, out ready));
        Assert.True(ready);
        Assert.False(spells.OnRightPath(new List<SpellIngredient> { a, a }, out ready));
        Assert.False(spells.OnRightPath(new List<SpellIngredient> { a, e }, out ready));
        Assert.False(spells.OnRightPath(new List<SpellIngredient>(), out ready));
    }
}

public class SaveTests : GameTest
{
    [Fact]
    public void ASaveThatIsNotJsonLoadsAsNothing()
    {
        // A missing file and text that is not JSON both give null, and the bad text also logs an
        // error instead of throwing.
        Assert.Null(SaveSystem.LoadSave());
        File.WriteAllText(Path.Combine(data, "save.txt"), "not json");
        string heard = Heard(() => Assert.Null(SaveSystem.LoadSave()));
        Assert.Contains("ERROR Invalid save file", heard);
    }
}
