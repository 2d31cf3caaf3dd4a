/*
 * Tests the rules for using items, for bag highlights, for book notes, for dialogs and for the
 * door. Each test reaches a game state through the GameTest helpers, then calls the controllers
 * directly and checks the scene. Each test starts from NewGame, so every controller is looked up
 * again with Get or FindObjectsOfType. InBag and Shown search the whole scene by name.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ItemRulesTests : GameTest
{
    /// <summary>
    /// First throws when no ItemInBag holds an item asset of that name, so a missing item fails the
    /// test at the lookup.
    /// </summary>
    static ItemInBag InBag(string name) => Object.FindObjectsOfType<ItemInBag>().First(i => i.itemSO.name == name);
    /// <summary>
    /// Counts every Transform with exactly this name, so it shows how many copies of a highlight
    /// exist at the same moment.
    /// </summary>
    static int Shown(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

    [Fact]
    public void AUsedItemIsDestroyedKeptDroppedOrSwappedAsItsOutcomeSays()
    {
        NewGame();
        Walk("W");
        Space(2);
        var hold = Get<ItemHoldingControler>();
        // The Vodka discarded below can only come from this added drop, because the bag after the
        // first W step holds just Beer, HolyWater, Key, Mold and RottenFood.
        Get<BagController>().AddItem(Get<DrunkEnemy>().itemsToDrop[0]);
        Fight.EnterCombat(Get<GoblinEnemy>());
        Run("wait 1");
        Space(2);
        // The discards cover the outcomes the test name lists. Key stays in the bag, HolyWater
        // later turns up as an ItemWorld, Mold and Vodka leave the bag, and an EmptyBottle
        // appears.
        foreach (var name in new[] { "Vodka", "Mold", "Key", "HolyWater" }) hold.ProcessDiscardedItem(InBag(name));
        // Only Beer gets the true argument, and Beer is still in the bag afterwards.
        hold.ProcessDiscardedItem(InBag("Beer"), true);
        Run("wait 10");
        // Every expected Bag list in these tests is written in alphabetical order.
        Assert.Equal(new[] { "Beer", "EmptyBottle", "Key", "RottenFood" }, Bag);
        Fight.DefeatEnemy();
        Run("wait 1");
        Space(1);
        // The dropped HolyWater is looked for as an ItemWorld only after the enemy is defeated and
        // the scene has run on.
        Assert.Contains(Object.FindObjectsOfType<ItemWorld>(), w => w.itemSO.name == "HolyWater");
    }

    [Fact]
    public void AHighlightRequestAlsoMarksItemsAddedLaterUntilItIsWithdrawn()
    {
        NewGame();
        Walk("W");
        Space(2);
        var bag = Get<BagController>();
        var key = InBag("Key").itemSO;
        // One KeyHighlight appears for the Key already in the bag. The AddItem calls then check
        // that the request also covers new copies of the same asset, but not other items such as
        // Mold.
        bag.HighlightItem(key);
        Assert.Equal(1, Shown("KeyHighlight"));
        bag.AddItem(key, true);
        bag.AddItem(InBag("Mold").itemSO, true);
        Assert.Equal((2, 0), (Shown("KeyHighlight"), Shown("MoldHighlight")));
        bag.StopHighlightItem(key);
        bag.AddItem(key, true);
        // The count falls to zero, so withdrawing the request removes the existing highlight and
        // also skips the newly added Key.
        Assert.Equal(0, Shown("KeyHighlight"));
    }

    [Fact]
    public void NotesAreWrittenOnlyOnCollectedPagesInTheChosenLanguage()
    {
        // One click on LanguageButton before the game starts switches the language, which is why
        // the note sprite below ends in _en.
        Run("wait 1", "point LanguageButton", "press Mouse0");
        NewGame();
        PickUpBagAndBook();
        var book = Get<BookControler>();
        // Pages 4 and 12 are tried before page 4 is collected. Page 4 stays un-noted, so a note
        // needs a collected page.
        book.CheckToWriteNote(4);
        book.CheckToWriteNote(12);
        Assert.False(book.bookPages[4].noted);
        book.CheckToWriteNote(0);
        Assert.Equal("note_0_en", Get<SpriteRenderer>("PageLNote").sprite.name);
        // AddPages collects pages 4 and 5, and after that the same call on page 4 marks the page
        // noted.
        book.AddPages(new[] { 4, 5 });
        book.CheckToWriteNote(4);
        Assert.True(book.bookPages[4].noted);
    }

    [Fact]
    public void ADialogWithNoPartsInTheChosenLanguageEndsAtOnce()
    {
        NewGame();
        var dc = Get<DialogController>();
        var englishOnly = ScriptableObject.CreateInstance<DialogSO>();
        englishOnly.dialogPartsEN = new[] { new DialogPart { speaker = Speaker.player, text = "Hello" } };
        bool ended = false;
        dc.OnDialogEnd += (s, e) => ended = true;
        // The default language is not English, so this dialog has no parts. StartDialog must not
        // send start_Dialog_Event, must raise OnDialogEnd, and must leave inDialog false.
        Assert.DoesNotContain("start_Dialog_Event", Heard(() => dc.StartDialog(englishOnly)));
        Assert.True(ended);
        Assert.False(dc.inDialog);

        // Any language other than "en" reads the Czech parts.
        PlayerPrefs.SetString("language", "sk");
        ended = false;
        dc.StartDialog(englishOnly);
        Assert.True(ended);
    }

    [Fact]
    public void ADoorDoesNothingBeforeTheMainDialogHasEnded()
    {
        NewGame();
        GameEnd.finishedMainDialog = false;
        // The static flag is forced to false after NewGame. Heard returns the events and log lines
        // captured during the call, and an empty result means UnlockDoor did nothing observable.
        Assert.Equal("", Heard(() => Get<Door>().UnlockDoor()));
    }
}
