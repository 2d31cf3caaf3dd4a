/*
 * Plays through the first rooms with the GameTest helpers. It checks movement and facing, the
 * cursor, pickups, the door, a chest, the book pages, the cat, world triggers and animated
 * scenery. Run and Walk return captured FMOD events and log lines, and the tests search that text
 * for event names such as footstepEvent. Most tests start from NewGame or Tutorial and reuse
 * PickUpBagAndBook or ThroughTheDoor to reach a room. Positions are world units, where one step
 * moves 5 units. Dialog and item texts are Czech because no language is chosen.
 */
using System.IO;
using System.Linq;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class WorldTests : GameTest
{
    /// <summary>
    /// Reads the RoomSize value held by the FMOD Studio system. It is 1 in the starting room and 0
    /// after the door.
    /// </summary>
    static float RoomSize => RuntimeManager.StudioSystem.parameters["RoomSize"];
    static Vector3 Position => Player.transform.position;

    [Fact]
    public void WalkingBlocksAtWallsTurnsClimbsStepsAndFalls()
    {
        NewGame();
        Assert.Equal(1f, RoomSize);
        // Stepping S from the start runs into a wall, so the player stays at the origin.
        Walk("S");
        Assert.Equal(Vector3.zero, Position);
        PickUpBagAndBook();
        ThroughTheDoor();
        Assert.Equal(0f, RoomSize);
        Walk("D");
        // D turns the player to 90 degrees, checked within three decimal places.
        Assert.Equal(90f, Player.transform.rotation.eulerAngles.y, 3);
        Walk("W", "A");
        Assert.Equal(new Vector3(0, 0, 30), Position);

        // Three W steps from z 30 end at z 45 with a rise to 2.5, at 5 units of z per step, and
        // each step sounds footstepEvent.
        string heard = Walk("W", "W", "W");
        Assert.Equal(new Vector3(0, 2.5f, 45), Position);
        Assert.Contains("FMOD start event:/footstepEvent", heard);
        // Two more steps lead back down to ground height at z 55.
        Walk("W", "W");
        Assert.Equal(new Vector3(0, 0, 55), Position);
        // Four steps reach z 75. The next press with 160 waits moves on to z 80, drops to y -5 and
        // sounds fallEvent.
        Walk("W", "W", "W", "W");
        heard = Run("press W", "wait 160");
        Assert.Equal(new Vector3(0, -5, 80), Position);
        Assert.Contains("FMOD start event:/fallEvent", heard);
    }

    [Fact]
    public void QAndETurnTheViewAndTheCursorFollowsWhatIsUnderIt()
    {
        NewGame();
        PickUpBagAndBook();
        var cursor = Get<SpriteRenderer>("Cursor");
        // The custom cursor starts disabled. Its sprite then shows each state: point over an item,
        // hold after clicking it, drop over BagTarget, and open after a right-click with the
        // pointer moved away.
        Assert.False(cursor.enabled);
        Run("press Q", "wait 8");
        Assert.Equal(0, Player.lookDir);
        // At lookDir 0 the camera looks along Euler 60 pitch and -80 yaw, with 0.01 allowed for
        // vector error.
        Assert.True((Camera.main.transform.forward - Quaternion.Euler(60, -80, 0) * Vector3.forward).magnitude < 0.01f);
        Run("point Key(Clone)", "wait 1");
        Assert.Equal("cursor_point", cursor.sprite.name);
        Run("press Mouse0", "wait 1");
        Assert.Equal("cursor_hold", cursor.sprite.name);
        Run("point BagTarget", "wait 1");
        Assert.Equal("cursor_drop", cursor.sprite.name);
        Run("press Mouse1", "mouse 790 590", "wait 1");
        Assert.Equal("cursor_open", cursor.sprite.name);

        // From lookDir 1, Q gives 0 and E gives 2. From 0 a Q, and from 2 a Q or E or a ClickE
        // click, returns to 1. ClickQ follows the same pattern as Q.
        Run("press Q", "wait 8");
        Assert.Equal(1, Player.lookDir);
        Run("press E", "wait 8");
        Assert.Equal(2, Player.lookDir);
        // At lookDir 2 the camera looks along Euler 50 pitch and 60 yaw.
        Assert.True((Camera.main.transform.forward - Quaternion.Euler(50, 60, 0) * Vector3.forward).magnitude < 0.01f);
        Run("press Q", "wait 8");
        Assert.Equal(1, Player.lookDir);
        Run("point ClickE", "press Mouse0", "wait 8");
        Assert.Equal(2, Player.lookDir);
        Run("point ClickE", "press Mouse0", "wait 8");
        Assert.Equal(1, Player.lookDir);
        Run("point ClickQ", "press Mouse0", "wait 8");
        Assert.Equal(0, Player.lookDir);
        Run("point ClickQ", "press Mouse0", "wait 8");
        Assert.Equal(1, Player.lookDir);
    }

    [Fact]
    public void PickupsGoToTheBagTheBookAndItsPages()
    {
        NewGame();
        // The first W step picks up the bag, which arrives holding five items, sounds
        // bagPickupEvent, starts the cat's line and hides BagPickup.
        string heard = Walk("W");
        Assert.Contains("FMOD start event:/bagPickupEvent", heard);
        Assert.True(Get<BagController>().pickedUp);
        Assert.Equal(new[] { "Beer", "HolyWater", "Key", "Mold", "RottenFood" }, Bag);
        Assert.Equal("Konečně! Vezmi mě s sebou.", Get<TextMeshProUGUI>("DialogText").text);
        Assert.False(Active("BagPickup"));
        Space(2);
        Walk("W");
        Assert.True(Get<BookControler>().pickedUp);
        Assert.True(Active("BookObj"));
        Space(1);
        ThroughTheDoor();
        var book = Get<BookControler>();
        Assert.False(book.bookPages[4].pickedUp);
        // Page 4 stays missing until the S, D, W walk after the door, which collects pages 4 and 5
        // together.
        heard = Walk("S", "D", "W");
        Assert.Contains("FMOD start event:/bookPickupEvent", heard);
        Assert.True(book.bookPages[4].pickedUp && book.bookPages[5].pickedUp);
        Assert.Equal("Stránky z mé knihy!", Get<TextMeshProUGUI>("DialogText").text);
    }

    [Fact]
    public void BagItemsShowTheirNameAreHeldReturnedAndDropped()
    {
        NewGame();
        PickUpBagAndBook();
        Run("press Q", "wait 8", "point Key(Clone)", "wait 1");
        Assert.Equal("Klíč", Get<TextMeshProUGUI>("ItemName").text);
        Assert.Equal("Rezavý klíč od dveří.", Get<TextMeshProUGUI>("ItemDescription").text);
        var hold = Get<ItemHoldingControler>();
        // Clicking an item takes it into the hand and hides the bag description.
        Run("press Mouse0");
        Assert.Equal("Key", hold.item.itemSO.name);
        Assert.False(Active("BagDescription"));

        // A right-click puts the held item back and sounds item_Pickup_Event.
        string heard = Run("press Mouse1");
        Assert.True(hold.item == null);
        Assert.Contains("FMOD start event:/item_Pickup_Event", heard);
        // Clicking with the pointer moved away to 790, 590 also releases the item, and all five
        // items stay in the bag.
        Run("point Key(Clone)", "press Mouse0", "mouse 790 590", "press Mouse0");
        Assert.True(hold.item == null);
        Assert.Equal(5, Bag.Length);

        Run("point Key(Clone)", "press Mouse0", "point BagTarget");
        // Holding Mouse0 over BagTarget drops the key and sounds item_Drop_Event, and the key ends
        // within 0.2 units of the target.
        heard = Run("hold Mouse0", "wait 1", "release Mouse0");
        Assert.Contains("FMOD start event:/item_Drop_Event", heard);
        var key = Object.FindObjectsOfType<ItemInBag>().Single(i => i.itemSO.name == "Key");
        Assert.True((key.transform.position - Get<ItemTerget>("BagTarget").transform.position).magnitude < 0.2f);
    }

    [Fact]
    public void TheRightKeyOpensTheDoorAfterTheBeerAndAWrongKeyDoesNot()
    {
        NewGame();
        PickUpBagAndBook();
        Walk("W");
        Space(1);
        Walk("W");
        Assert.True(Active("KeyHighlight"));
        // Before the beer is drunk, the Key only brings up a reminder line. HolyWater brings up
        // the line about not fitting the lock, and the barrier stays in place.
        Take("Key");
        UseOn("Door");
        Assert.Equal("Nejdřív pivo!", Get<TextMeshProUGUI>("DialogText").text);
        Space(1);
        Take("HolyWater");
        UseOn("Door");
        Assert.Equal("Tohle do zámku nepasuje.", Get<TextMeshProUGUI>("DialogText").text);
        Space(1);
        Assert.True(Active("DoorBarrier"));

        // After the Beer is used on the character, the Key opens the door. The wings turn to 65
        // and 295 degrees, that is plus and minus 65. The barrier, the trigger and the highlight
        // go, and one step then reaches z 25.
        Take("Beer");
        UseOn("CharacterTarget");
        Space(2);
        Take("Key");
        string heard = Run("point Door", "press Mouse0", "wait 40");
        Assert.Contains("FMOD start event:/openSFXEvent", heard);
        Assert.Equal(65f, Get<Transform>("DoorLeftWing").localRotation.eulerAngles.y, 2);
        Assert.Equal(295f, Get<Transform>("DoorRightWing").localRotation.eulerAngles.y, 2);
        Assert.False(Active("DoorBarrier"));
        Assert.False(Active("DoorTrigger"));
        Assert.False(Active("KeyHighlight"));
        Walk("W");
        Assert.Equal(new Vector3(0, 0, 25), Position);
    }

    [Fact]
    public void AChestOpensFrameByFrameAndLeavesItsItems()
    {
        Tutorial();
        Walk("W", "W", "A");
        var chest = Get<SpriteRenderer>("ChestSprite");
        // Walking into the chest shows frame chest_1 after 10 waits. After 20 more, the sprite
        // object is destroyed, which is why Unity's == null check is used, and the player stands
        // at z 40.
        string heard = Run("press W", "wait 10");
        Assert.Contains("FMOD start event:/openSFXEvent", heard);
        Assert.Equal("chest_1", chest.sprite.name);
        Run("wait 20");
        Assert.True(chest == null);
        Assert.Equal(new Vector3(0, 0, 40), Position);
        Walk("W");
        // Compared with the starting bag, the chest adds FrogLeg, Pills and Vodka, and Beer is
        // gone.
        Assert.Equal(new[] { "FrogLeg", "HolyWater", "Key", "Mold", "Pills", "RottenFood", "Vodka" }, Bag);
    }

    [Fact]
    public void BookPagesTurnWithAFlipAndStopAtBothEnds()
    {
        NewGame();
        PickUpBagAndBook();
        // E opens the book on book_page_0, and A on the first page plays no flip.
        string heard = Run("press E", "wait 8");
        Assert.Contains("FMOD start event:/bookOpenEvent", heard);
        var left = Get<SpriteRenderer>("PageL");
        Assert.Equal("book_page_0", left.sprite.name);
        Assert.DoesNotContain("bookFlipEvent", Run("press A"));

        // Each flip shows FreePage for less than three waits, and the left page moves on by two.
        // Page 4 is shown with its torn sprite while it is still uncollected.
        heard = Run("press D");
        Assert.Contains("FMOD start event:/bookFlipEvent", heard);
        Assert.True(Active("FreePage"));
        Run("wait 3");
        Assert.False(Active("FreePage"));
        Assert.Equal("book_page_2", left.sprite.name);
        Run("press D", "wait 3");
        Assert.Equal("book_page_4_torn", left.sprite.name);
        Run("point PageEdgeLeft", "press Mouse0", "wait 3");
        Assert.Equal("book_page_2", left.sprite.name);
        // Three flips from page 2 reach 8, and D there plays no flip, which is the far end.
        Run("press D", "wait 3", "press D", "wait 3", "press D", "wait 3");
        Assert.Equal("book_page_8", left.sprite.name);
        Assert.DoesNotContain("bookFlipEvent", Run("press D"));
    }

    [Fact]
    public void TheBeerDialogHighlightsTheBeerAndDrinkingItFreesTheDoors()
    {
        NewGame();
        PickUpBagAndBook();
        Walk("W");
        // The beer line lights BeerHighlight. Closing the dialog removes its trigger, and drinking
        // sets drankBeer and takes the Beer out of the bag.
        Assert.Equal("Než půjdeš dál, napij se piva.", Get<TextMeshProUGUI>("DialogText").text);
        Assert.True(Active("BeerHighlight"));
        Space(1);
        Assert.False(Active("BeerDialogTrigger"));
        Assert.False(TutorialScript.drankBeer);
        Take("Beer");
        UseOn("CharacterTarget");
        Assert.Equal("Ach, to bodlo.", Get<TextMeshProUGUI>("DialogText").text);
        Assert.True(TutorialScript.drankBeer);
        Assert.DoesNotContain("Beer", Bag);
    }

    [Fact]
    public void TheCatShowsBlinksYapsSwingsAndEatsAFrogLeg()
    {
        NewGame();
        var cat = Get<Cat>();
        var sprite = cat.GetComponent<SpriteRenderer>();
        Assert.False(sprite.enabled);
        Walk("W");
        Assert.True(sprite.enabled && Get<SpriteRenderer>("Chain1").enabled);
        Assert.True(cat.yapping);
        // The sprite is sampled for 12 frames while the cat yaps, and then for 150 frames after
        // the dialog, which must include a blink.
        Assert.Contains("cat_yap", Enumerable.Range(0, 12).Select(_ => { Run("wait 1"); return sprite.sprite.name; }));
        Space(2);
        Assert.False(cat.yapping);
        var seen = Enumerable.Range(0, 150).Select(_ => { Run("wait 1"); return sprite.sprite.name; }).ToList();
        Assert.Contains("cat_blink", seen);

        string heard = Walk("D");
        Assert.Contains("FMOD start event:/chain_Event", heard);
        // Turning with D sounds the chain and sets the cat's x velocity to -2000.
        Assert.Equal(-2000f, cat.GetComponent<Rigidbody2D>().velocity.x);
        Walk("A");
        // A Key dropped on CatTarget sounds item_Pickup_Event and stays in the bag.
        Run("press Q", "wait 8", "point Key(Clone)", "press Mouse0", "point CatTarget");
        heard = Run("press Mouse0");
        Assert.Contains("FMOD start event:/item_Pickup_Event", heard);
        Assert.Contains("Key", Bag);

        Run("press E", "wait 8");
        Walk("W");
        Space(1);
        ThroughTheDoor();
        Walk("W", "W", "A", "W");
        Run("wait 30");
        Walk("W");
        // A FrogLeg given to the cat leaves the bag. eating is true at once and false again 30
        // waits later.
        Run("press Q", "wait 8", "point FrogLeg(Clone)", "press Mouse0", "point CatTarget", "press Mouse0");
        Assert.True(cat.eating);
        Assert.DoesNotContain("FrogLeg", Bag);
        Run("wait 30");
        Assert.False(cat.eating);
    }

    [Fact]
    public void WorldTriggersDoWhatTheirClassSays()
    {
        Tutorial();
        var player = Player.GetComponent<PlayerCombatController>();
        string heard = Walk("W");
        // Each W step passes one trigger. The music trigger starts musicEvent and deactivates
        // itself. hitChance is 1 and then 0.7, SecretSign and Frantav2 appear, and
        // HolyWaterHighlight comes and goes while keepPortrait is set.
        Assert.Contains("FMOD start event:/musicEvent", heard);
        Assert.False(Active("MusicTrigger"));
        Walk("W");
        Assert.Equal(1f, player.sm.hitChance);
        Walk("W");
        Assert.Equal(0.7f, player.sm.hitChance);
        Assert.False(Active("SecretSign"));
        Walk("W", "W", "W");
        Assert.True(Active("SecretSign"));
        Assert.False(Active("Frantav2"));
        Walk("W");
        Assert.True(Active("Frantav2"));
        Walk("W");
        Assert.True(Active("HolyWaterHighlight"));
        Assert.False(TutorialScript.keepPortrait);
        Walk("W");
        Assert.False(Active("HolyWaterHighlight"));
        Assert.True(TutorialScript.keepPortrait);
    }

    [Fact]
    public void SceneryMovesOverFrames()
    {
        NewGame();
        Walk("W");
        string[] sprites = { "Torch", "Beacon" };
        // Within 12 waits, every listed sprite or image must change frame, and every listed
        // transform must change position, rotation or scale.
        var before = sprites.Select(n => Get<SpriteRenderer>(n).sprite.name).Append(Get<Image>("Banner").sprite.name).ToArray();
        var moving = new[] { "Fan", "Lamp", "Bat", "DropGfx", "Portrait", "ClickQ", "Key(Clone)" }.Select(n => Get<Transform>(n)).ToArray();
        var poses = moving.Select(t => (t.position, t.rotation.eulerAngles, t.localScale)).ToArray();
        Assert.Equal(new Vector3(0, 0, 1), Get<Transform>("Signpost").forward);
        Run("wait 12");
        var after = sprites.Select(n => Get<SpriteRenderer>(n).sprite.name).Append(Get<Image>("Banner").sprite.name).ToArray();
        Assert.All(Enumerable.Range(0, before.Length), i => Assert.NotEqual(before[i], after[i]));
        Assert.All(Enumerable.Range(0, moving.Length), i => Assert.NotEqual(poses[i], (moving[i].position, moving[i].rotation.eulerAngles, moving[i].localScale)));
        Space(2);
        Walk("W");
        // The Signpost faces +z at first and -z after the dialog and one more step.
        Assert.Equal(new Vector3(0, 0, -1), Get<Transform>("Signpost").forward);
    }
}
