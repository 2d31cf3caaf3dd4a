/*
 * Plays whole scenes through the example's commands. The GameTest helpers start a new game, walk,
 * read dialog, take items from the bag and click targets. Each test asserts the labels, sprites,
 * active objects, printed FMOD events, bag contents and save file that result. FightTheGoblin and
 * LoseTheFight are shared routes into a fight and out of it by defeat, and several tests build on
 * them.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class FightTests : GameTest
{
    /// <summary>
    /// Get throws through LINQ First when no label has that name.
    /// </summary>
    static string Text(string name) => Get<TextMeshProUGUI>(name).text;

    /// <summary>From the checkpoint into the goblin's alcove; the opening dialog is read.</summary>
    string FightTheGoblin()
    {
        Tutorial();
        Walk("W", "D");
        string heard = Walk("W") + Space(2);
        // hitChance 1 makes every later player hit land, so the hp checks do not depend on a roll.
        Me.sm.hitChance = 1;
        return heard;
    }

    [Fact]
    public void DialogPartsShowOneByOneWithTheSpeakerAndEndWithAnEvent()
    {
        // The first step forward starts the bag dialog. The cat speaks first, with its name and
        // frame shown and the player's name hidden, and the cat is yapping.
        NewGame();
        var dc = Get<DialogController>();
        bool ended = false;
        dc.OnDialogEnd += (s, e) => ended = true;
        string heard = Walk("W");
        Assert.Contains("FMOD start event:/start_Dialog_Event", heard);
        Assert.True(dc.inDialog);
        Assert.Equal("Kočka:", Text("CatName"));
        Assert.True(Get<TextMeshProUGUI>("CatName").enabled && !Get<TextMeshProUGUI>("PlayerName").enabled);
        Assert.Equal("frame_cat", Get<Image>("DialogFrame").sprite.name);
        Assert.True(Get<Cat>().yapping);

        // Each Space advances one part. The second part switches the name and frame to the player
        // and stops the yapping, and OnDialogEnd has not fired yet.
        heard = Space(1);
        Assert.Contains("FMOD start event:/next_Dialog_Event", heard);
        Assert.Equal("Mluvící kočka v batohu?", Text("DialogText"));
        Assert.True(Get<TextMeshProUGUI>("PlayerName").enabled && !Get<TextMeshProUGUI>("CatName").enabled);
        Assert.Equal("frame_player", Get<Image>("DialogFrame").sprite.name);
        Assert.False(Get<Cat>().yapping || ended);

        // The last Space ends the dialog and raises OnDialogEnd, but the Dialog object is gone
        // only after 12 more waits.
        heard = Space(1);
        Assert.Contains("FMOD start event:/end_Dialog_Event", heard);
        Assert.True(ended);
        Assert.False(dc.inDialog);
        Run("wait 12");
        Assert.False(Active("Dialog"));
    }

    [Fact]
    public void AFightTakesTurnsAppliesItemsAndEndsWithTheLoot()
    {
        // Traced from the goblin's 8 hp: Mold's hit of 2 and bleed of 2 leave 4. Both numbers show
        // as effects, the sprite gets a flash material, and the bleed has 2 turns left.
        string heard = FightTheGoblin();
        Assert.Contains("FMOD start event:/entry_Combat_Event", heard);
        Assert.Equal("Skřet:", Text("EnemyName"));
        var goblin = Fight.enemy;
        Assert.Equal(CombatManager.CombatStage.playerMove, Fight.combatStage);
        Assert.True(Active("EnemyTarget") && Active("CharacterTarget"));

        Take("Mold");
        heard = UseOn("EnemyTarget");
        Assert.Contains("FMOD start event:/player_Attack_Throw_Event", heard);
        Assert.Equal(8 - 2 - 2, goblin.hp);
        Assert.Equal("2", Text("EnemyEffectsHit"));
        Assert.Equal("2", Text("EnemyEffectsBleed"));
        Assert.Equal("flash", goblin.GetComponentInChildren<SpriteRenderer>().material.name);
        Assert.Equal("2", Text("EnemyStatus_BleedTime"));
        Assert.DoesNotContain("Mold", Bag);
        // The enemy's turn runs after the throw. The Q hint is off after 35 waits and back when
        // the player moves again at turn 1, 40 waits later.
        Assert.Equal(CombatManager.CombatStage.enemyStat, Fight.combatStage);
        Run("wait 35");
        Assert.False(Active("ClickQ"));
        Run("wait 40");
        Assert.Equal(CombatManager.CombatStage.playerMove, Fight.combatStage);
        Assert.True(Active("ClickQ"));
        Assert.Equal(1, Fight.combatTurn);

        // Hovering the hp target shows hp over the maximum of 8. Hovering the bleed icon shows the
        // status name and hides the hp tooltip.
        Run("point EnemyHpTarget", "wait 1");
        Assert.Equal(goblin.hp + "/8", Text("HpTooltip"));
        Run("point EnemyStatus_Bleed", "wait 1");
        Assert.Equal("Krvácení", Text("StatusName"));
        Assert.False(Active("HpTooltipHolder"));

        // Holy water used on the player clears its statuses and plays its sound, and a dialog line
        // follows. After that line the player faces direction 1, with the camera aligned to it.
        heard = Run("press Q", "wait 8", "point HolyWater(Clone)", "press Mouse0", "point CharacterTarget", "press Mouse0");
        Assert.Contains("FMOD start event:/clear_Effects_Event", heard);
        Assert.Empty(Me.sm.statuses);
        Assert.Equal("Svěcená voda? Na mě ne!", Text("DialogText"));
        Space(1);
        Run("wait 8");
        Assert.Equal(1, Player.lookDir);
        Assert.True((Camera.main.transform.forward - Player.transform.forward).magnitude < 0.01f);

        // Throws the key once per turn, at most six times, until the enemy is gone or the fight
        // ends; the 70 waits let each enemy turn finish.
        for (int turn = 0; turn < 6 && Fight.enemy != null && Fight.combatStage != CombatManager.CombatStage.End; turn++)
        {
            Run("wait 70");
            Take("Key");
            UseOn("EnemyTarget");
        }
        // The goblin surrenders and is destroyed, and after one step forward holy water and
        // lipstick are in the bag.
        Run("wait 1");
        Assert.Equal("Au! Vzdávám se.", Text("DialogText"));
        Space(1);
        Assert.True(goblin == null);
        Walk("W");
        Assert.Contains("HolyWater", Bag);
        Assert.Contains("Lipstick", Bag);
    }

    [Fact]
    public void TheRuneRingCastsASpellAndWritesItsNote()
    {
        FightTheGoblin();
        // The ring takes 40 waits to open. Selecting a and then e plays the wrong-rune sound, and
        // a second click on e deselects it. b and c are correct, and d completes a, b, c, d,
        // recipe index 0, which shows ReadySpell and lists the runes in the debug text.
        string heard = Run("press Tab", "wait 40");
        Assert.Contains("FMOD start event:/open_Rune_Ring_Event", heard);
        Run("point Rune_a", "press Mouse0");
        heard = Run("point Rune_e", "press Mouse0");
        Assert.Contains("FMOD start event:/selectRuneWrongEvent", heard);
        heard = Run("point Rune_e", "press Mouse0");
        Assert.Contains("FMOD start event:/deselect_Rune_Event", heard);
        heard = Run("point Rune_b", "press Mouse0", "point Rune_c", "press Mouse0");
        Assert.Contains("FMOD start event:/selectRuneCorrectEvent", heard);
        Assert.False(Active("ReadySpell"));
        heard = Run("point Rune_d", "press Mouse0");
        Assert.Contains("FMOD start event:/spellReadySFXEvent", heard);
        Assert.True(Active("ReadySpell"));
        Assert.Contains("RUNES: <br>   a<br>   b<br>   c<br>   d", Text("DebugPlayer"));

        // Putting Mold on the ring appends it to the ingredients and hides ReadySpell. Clicking
        // the Mold copy and then pressing the right button brings ReadySpell back.
        Take("Mold");
        UseOn("RingTarget");
        Assert.Equal(SpellIngredient.mold, Get<RuneRing>().spellIngredients.Last());
        Assert.False(Active("ReadySpell"));
        Run("wait 30", "point Mold(Clone)", "press Mouse0", "press Mouse1");
        Assert.True(Active("ReadySpell"));

        // Space casts recipe 0, taking the goblin from 8 to 3, the same 5 as in CombatRulesTests,
        // and closes the ring. E then shows the note page sprite.
        heard = Run("press Space", "wait 2");
        Assert.Contains("FMOD start event:/player_Attack_Spell_Event", heard);
        Assert.Equal(3, Fight.enemy.hp);
        Assert.False(Active("Ring"));
        Run("press E", "wait 8");
        Assert.Equal("note_0_cz", Get<SpriteRenderer>("PageLNote").sprite.name);
    }

    /// <summary>The enemy always hits while the player only uses the key on himself.</summary>
    string LoseTheFight()
    {
        // Both settings make the enemy hit on every attack while the player spends each turn using
        // the key on himself. Only the last turn's output is returned; it holds the lose event
        // when the loop stops early, and the loop gives up after 20 turns.
        Fight.enemy.sm.hitChance = 1;
        Fight.enemy.chances = new float[] { 1, 0, 0 };
        string heard = "";
        for (int turn = 0; turn < 20 && !heard.Contains("combat_Lose_Event"); turn++)
            heard = Take("Key") + UseOn("CharacterTarget") + Run("wait 70");
        return heard;
    }

    [Fact]
    public void LosingClosesTheEyesAndTheCheckpointBringsThePlayerBack()
    {
        Tutorial();
        // The tutorial leaves a save file, and the checkpoint restart goes back to it.
        Assert.True(File.Exists(Path.Combine(data, "save.txt")));
        Walk("W", "D");
        Walk("W");
        Space(2);
        string heard = LoseTheFight();
        // Losing stops combat, closes the eyelids and shows the death screen.
        Assert.Contains("FMOD start event:/combat_Lose_Event", heard);
        Assert.True(CombatManager.stopped);
        Assert.Equal("eyes_3", Get<Image>("Eyelids").sprite.name);
        Assert.True(Active("DeathScreen"));

        // Restarting from the checkpoint puts the player at (0, 0, 30) with 30 hp and the saved
        // bag, with the beacon copy active. The eyes reopen and combat runs again after 20 waits,
        // and the bag still opens.
        Run("point DeathRestartCheckpoint", "press Mouse0");
        Assert.False(Active("DeathScreen"));
        Assert.Equal(new Vector3(0, 0, 30), Player.transform.position);
        Assert.Equal(30, Me.hp);
        Assert.Equal(new[] { "HolyWater", "Key", "Mold", "RottenFood" }, Bag);
        Assert.True(Active("Beacon(Clone)(Clone)"));
        Run("wait 20");
        Assert.Equal("eyes_0", Get<Image>("Eyelids").sprite.name);
        Assert.False(CombatManager.stopped);
        Assert.True(Active("ClickQ"));
        Assert.Contains("FMOD start event:/bagOpenEvent", Run("press Q", "wait 8", "press E", "wait 8"));

        // A second fight is lost from 1 hp. Restarting the game leaves build index 1 with the fade
        // still on, and after 10 waits the player is at the origin without the bag.
        Walk("W", "A", "W");
        Space(2);
        Me.hp = 1;
        LoseTheFight();
        Run("point DeathRestartGame", "press Mouse0", "wait 4");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Get<Image>("Fade").color.a > 0);
        Run("wait 10");
        Assert.Equal(Vector3.zero, Player.transform.position);
        Assert.False(Get<BagController>().pickedUp);

    }

    [Fact]
    public void PauseAndIdleStopPlayUntilContinued()
    {
        NewGame();
        Walk("W");
        Space(2);
        // Escape pauses: the screen shows, combat stops, and a walk leaves the player at (0, 0,
        // 5). Escape again resumes.
        Run("press Escape");
        Assert.True(Active("PauseScreen") && CombatManager.stopped);
        Assert.Equal("Pauza", Text("PauseText"));
        Walk("W");
        Assert.Equal(new Vector3(0, 0, 5), Player.transform.position);
        Run("press Escape");
        Assert.False(Active("PauseScreen") || CombatManager.stopped);

        // Pausing with the bag open stops its loop sound exactly once, and Continue starts it
        // again.
        string heard = Run("press Q", "wait 8", "press Escape", "wait 5");
        Assert.Single(heard.Split('\n'), l => l.EndsWith("FMOD stop event:/bagloopEvent"));
        heard = Run("point PauseContinue", "press Mouse0", "wait 1");
        Assert.False(Active("PauseScreen") || CombatManager.stopped);
        Assert.Contains("FMOD start event:/bagloopEvent", heard);
        Run("press E");

        // With no input, the idle screen appears between 899 and 901 waits. It stops combat until
        // IdleContinue is clicked.
        Run("wait 899");
        Assert.False(Active("IdleScreen"));
        Run("wait 2");
        Assert.True(Active("IdleScreen") && CombatManager.stopped);
        Run("point IdleContinue", "press Mouse0");
        Assert.False(Active("IdleScreen") || CombatManager.stopped);

        // Choosing the main menu from pause fades while still in scene 1, and scene 0 is reached
        // after 10 more waits.
        Run("press Escape", "point PauseMainMenu", "press Mouse0", "wait 4");
        Assert.True(Get<Image>("Fade").enabled && Get<Image>("Fade").color.a > 0);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Run("wait 10");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TheGameEndThrowsTheCatClosesTheEyesAndRunsTheCredits()
    {
        // Nine steps from the checkpoint reach the beer. After the long move and one more step,
        // the cellar-end dialog starts with the cat visible.
        Tutorial();
        Walk("W", "W", "W", "W", "W", "W", "W", "W", "W");
        Assert.Contains("Beer", Bag);
        Run("press W", "wait 160");
        Walk("W");
        Assert.Equal("Tady sklep končí.", Text("DialogText"));
        Assert.True(Get<Cat>().GetComponent<SpriteRenderer>().enabled);
        // The first Space plays the chain sound and hides the cat.
        string heard = Space(1);
        Assert.Contains("FMOD start event:/chain_Event", heard);
        Assert.False(Get<Cat>().GetComponent<SpriteRenderer>().enabled);
        Space(3);
        Assert.True(Active("BeerHighlight") && Active("CharacterTarget"));
        // Drinking the beer opens no dialog. It logs EndGame, stops the ambient sound, closes the
        // eyes, deletes the save file and shows the first credits page with its hint and border.
        heard = Take("Beer") + UseOn("CharacterTarget") + Run("wait 20");
        Assert.DoesNotContain("start_Dialog_Event", heard);
        Assert.Contains("LOG EndGame", heard);
        Assert.Contains("FMOD stop event:/ambient_Event", heard);
        Assert.Equal("eyes_3", Get<Image>("Eyelids").sprite.name);
        Assert.False(File.Exists(Path.Combine(data, "save.txt")));
        Assert.True(Active("CreditsPage1") && Active("CreditsHint") && Active("CreditsBorder"));

        // Four Spaces reach page 5 with page 4 and the hint gone. After a click on page 5, five
        // Spaces reach page 11 without the border, and three more reach page 12.
        Space(4);
        Assert.True(Active("CreditsPage5"));
        Assert.False(Active("CreditsPage4") || Active("CreditsHint"));
        Run("point CreditsPage5", "press Mouse0");
        Space(5);
        Assert.True(Active("CreditsPage11"));
        Assert.False(Active("CreditsBorder"));
        Space(3);
        Assert.True(Active("CreditsPage12"));
    }

    [Fact]
    public void TheDebugOverlayShowsThePlayerAndTheFightState()
    {
        // At the start the overlay shows the world position at the origin, 30 hp in green and the
        // Free state. One step forward shows game position (0, 0, 1) and the Dialog state, with
        // BagDialog on part 1 of 2.
        NewGame();
        Assert.Contains("world: (0.00, 0.00, 0.00)", Text("DebugPlayer"));
        Assert.Contains("hp: <color=green>30</color>", Text("DebugPlayer"));
        Assert.Contains("State: Free", Text("DebugFight"));
        Walk("W");
        Assert.Contains("game: (0.00, 0.00, 1.00)", Text("DebugPlayer"));
        Assert.Contains("State: Dialog", Text("DebugFight"));
        Assert.Contains("name: BagDialog<br>   part: 1/2", Text("DebugFight"));
    }
}
