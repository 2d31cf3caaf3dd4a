/*
 * Builds the whole game scene in code: item assets with their world and bag prefabs, a grid level
 * of floor, wall and ceiling boxes, the player with camera, bag, cat and book, the screen UI for
 * dialogs, fights, pauses and credits, and the pickups, triggers, enemies and scenery of two
 * sections. Follow returns early until Build has set the hud field. After that it copies the
 * camera pose to the HUD and the player pose to the separate PlayerView root. Objects are wired
 * together through the Build helpers, so a component that needs an object made later is either
 * built after it or given it by a plain assignment once both exist. All items end up in one list,
 * which goes to the save manager together with the two section roots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Build;
using Object = UnityEngine.Object;

/// <summary>
/// Scene 1, the game, on the 5-unit grid. Cell (x, z) is at world (5x, h, 5z); the player starts at
/// (0, 0) facing north (+z). The screen-space canvas (HUD) follows the camera and the bag and the
/// book stay beside the player, as Unity keeps them; see README.md for the map.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Set by Build: player and camera while the player rig is made, hud as the root of the screen
    /// UI, view as the root that holds the bag, cat and book. PlayerView is not a child of the
    /// player, so Follow gives its children the player's position and yaw but not the pitch of the
    /// camera pivot.
    /// </summary>
    static Transform hud, view, camera, player;

    /// <summary>Unity keeps a screen-space canvas in front of its camera; the host does it after each frame.</summary>
    public static void Follow()
    {
        // Until Build runs, hud is null and nothing moves; the other three fields are set in the
        // same Build call, so they are not checked.
        if (hud == null) return;
        // The HUD copies the camera's own world pose, so anything placed under it with At or Px
        // keeps its pixel spot whatever the camera's pitch.
        hud.position = camera.position;
        hud.rotation = camera.rotation;
        // Only the player's pose is copied here, not the camera's, so the bag and book stay beside
        // the body while the view pitches up and down.
        view.position = player.position;
        view.rotation = player.rotation;
    }

    /// <summary>
    /// Eleven status names in one fixed order; the status sprites and both icon rows are built from
    /// it by index, and the tooltip text array further down is written in the same order, so a new
    /// status must go in at the same position in each. Lower-cased they name the sprites, e.g.
    /// Horns gives status_horns.
    /// </summary>
    static readonly string[] statuses = { "Drunk", "Morph", "Light", "Ok", "Crisis", "Ill", "Stun", "Horns", "Bleed", "Shield", "Block" };

    /// <summary>
    /// Only creates objects; each step uses objects made by earlier steps, so moving a block above
    /// what it refers to breaks it, e.g. the combat manager is filled in only after the ring,
    /// portrait and status rows exist.
    /// </summary>
    public static void Build()
    {
        Console.Out.WriteLine("SCENE 1");
        // Made before any text component of the scene exists.
        Obj("TranslateManager").Add<TranslateManager>();
        // These are the same Sprite objects the status icons below use, because Sp caches by name;
        // index i here matches index i of statuses.
        var statusSprites = statuses.Select(s => Sp("status_" + s.ToLower())).ToArray();

        // Prefabs and items
        var drop = Obj("ItemDrop", null, default, "Ignore Raycast");
        // Trigger box 2 units on each side, centred 1 unit up so it spans from the ground to 2
        // units above it; it is on the Ignore Raycast layer like the player and the plates.
        drop.Box(new Vector3(2, 2, 2), new Vector3(0, 1, 0), true);
        var gfx = Obj("DropGfx", drop.transform, new Vector3(0, 1.2f, 0));
        // Starts with no sprite; ItemWorld receives this renderer as its sr field.
        var dropSprite = Obj("DropSprite", gfx.transform).Spr(null);
        gfx.Add<ItemDropGfx>(("backsplash", Obj("Backsplash", gfx.transform, new Vector3(0, 0, 0.05f)).Spr("backsplash").transform),
            ("shadow", Obj("DropShadow", gfx.transform, new Vector3(0, -1.1f, 0)).Spr("shadow").transform));
        drop.Add<ItemWorld>(("sr", dropSprite));
        // The drop is a template: Item stores it as every item's world prefab and Pickup clones it
        // for each pickup in the level.
        EngineHost.MarkAsset(drop);

        // Every item made by Item, in creation order, for the save manager at the end of Build.
        var items = new List<ItemSO>();
        // Builds one item asset and its bag prefab; onEnemy and onPlayer become the item's enemy
        // and player combat effects.
        ItemSO Item(string name, string cz, string en, string descCz, string descEn, SpellIngredient ing, ItemType type, UseOutcome outcome,
            ItemCombatEffect onEnemy, ItemCombatEffect onPlayer)
        {
            var so = ScriptableObject.CreateInstance<ItemSO>();
            so.name = name;
            so.itemName = cz;
            so.itemNameEN = en;
            so.description = descCz;
            so.descriptionEN = descEn;
            // Sprite name comes from the lower-cased asset name, e.g. HolyWater gives
            // item_holywater.
            so.sprite = Sp("item_" + name.ToLower());
            so.spellIng = ing;
            so.itemType = type;
            so.useOutcome = outcome;
            so.combatStats.enemyEffects = onEnemy;
            so.combatStats.playerEffects = onPlayer;
            so.constantRefs.worldPrefab = drop;
            // The bag prefab is on the InventoryItem layer, the same layer as the runes of the
            // ring, with a thin 0.12 x 0.12 x 0.02 collider.
            var ui = Obj(name, null, default, "InventoryItem");
            ui.Box(new Vector3(0.12f, 0.12f, 0.02f));
            // Shadow and highlight start inactive and sit 0.01 behind the item sprite along z.
            var shadow = Obj(name + "Shadow", ui.transform, new Vector3(0, -0.05f, 0.01f), active: false);
            shadow.Spr("shadow");
            ui.Add<ItemInBag>(("sr", ui.Spr(null)), ("highlightSR", Obj(name + "Highlight", ui.transform, new Vector3(0, 0, 0.01f), active: false).Spr("highlight")),
                ("shadow", shadow));
            // Marked like the world drop, then stored as the item's bag prefab.
            EngineHost.MarkAsset(ui);
            so.constantRefs.uiPrefab = ui;
            items.Add(so);
            return so;
        }
        // Shorthands for the item list below: none is the empty ingredient, and spell is the
        // spell-part item type.
        const SpellIngredient none = SpellIngredient.empty;
        var spell = ItemType.spellPart;
        // Bag and book have no combat effect (Fx(0) on both sides) and are kept when used;
        // PlayerItemPickup is given both assets further down.
        var bagItem = Item("Bag", "Batoh", "Bag", "Batoh s kočkou.", "A bag with a cat.", none, ItemType.weapon, UseOutcome.keep, Fx(0), Fx(0));
        var bookItem = Item("Book", "Kniha", "Book", "Kniha kouzel.", "A spell book.", none, ItemType.weapon, UseOutcome.keep, Fx(0), Fx(0));
        var tornPage = Item("TornPage", "Vytržené stránky", "Torn pages", "Stránky z knihy.", "Pages of the book.", none, ItemType.weapon, UseOutcome.keep, Fx(0), Fx(0));
        // Pages 4 and 5 match the two entries left false in the book's pickedPages further down.
        tornPage.tornPage = true;
        tornPage.tornPages = new[] { 4, 5 };
        // Fx takes damage, then status, then heal: beer does 3 damage and adds Drunk to the enemy,
        // and on the player it adds Drunk with 5 healing.
        var beer = Item("Beer", "Pivo", "Beer", "Vychlazené pivo.", "A cold beer.", SpellIngredient.pivko, spell, UseOutcome.destroy,
            Fx(3, StatusNames.Drunk), Fx(0, StatusNames.Drunk, heal: 5));
        var key = Item("Key", "Klíč", "Key", "Rezavý klíč od dveří.", "A rusty door key.", none, ItemType.key1, UseOutcome.keep, Fx(2), Fx(0));
        // On the player, holy water adds StatusNames.Clear, a value not in the statuses list; the
        // same asset is also given to the combat manager, the highlight trigger and the wisp as
        // its loot.
        var holyWater = Item("HolyWater", "Svěcená voda", "Holy water", "Voda z kostela.", "Water from the church.", none, ItemType.weapon, UseOutcome.drop,
            Fx(4, StatusNames.Light), Fx(0, StatusNames.Clear));
        var frogLeg = Item("FrogLeg", "Žabí stehýnko", "Frog leg", "Kočka by si dala.", "The cat would like it.", SpellIngredient.frogLeg, spell, UseOutcome.keep,
            Fx(3, StatusNames.Stun), Fx(0, StatusNames.Morph, heal: 3));
        var emptyBottle = Item("EmptyBottle", "Prázdná lahev", "Empty bottle", "Dobrá na házení.", "Good for throwing.", none, ItemType.weapon, UseOutcome.keep,
            Fx(3), Fx(0, StatusNames.Shield));
        var vodka = Item("Vodka", "Vodka", "Vodka", "Silná věc.", "Strong stuff.", SpellIngredient.vodka, spell, UseOutcome.dropItem,
            Fx(4, StatusNames.Ill), Fx(0, StatusNames.Ok));
        // Set once both assets exist; vodka uses UseOutcome.dropItem and names the empty bottle as
        // that item, which is why the bottle is created first.
        vodka.itemToDrop = emptyBottle;
        var rottenFood = Item("RottenFood", "Shnilé jídlo", "Rotten food", "Raději nejíst.", "Better not eat it.", SpellIngredient.rottenFood, spell, UseOutcome.destroy,
            Fx(2, StatusNames.Crisis), Fx(0, StatusNames.Ill));
        var mold = Item("Mold", "Plíseň", "Mold", "Zelená a chlupatá.", "Green and furry.", SpellIngredient.mold, spell, UseOutcome.destroy,
            Fx(2, StatusNames.Bleed), Fx(0, StatusNames.Block));
        // The only item with a healProp instead of a flat heal.
        var pills = Item("Pills", "Prášky", "Pills", "Na bolest hlavy.", "For a headache.", SpellIngredient.pills, spell, UseOutcome.destroy,
            Fx(1, StatusNames.Horns), Fx(0, healProp: 0.5f));
        // These last four items add no status and do small damage; each one is the loot of one
        // enemy below.
        var oil = Item("Oil", "Olej", "Oil", "Kluzký olej.", "Slippery oil.", SpellIngredient.oil, spell, UseOutcome.keep, Fx(5), Fx(0));
        var lipstick = Item("Lipstick", "Rtěnka", "Lipstick", "Rudá rtěnka.", "A red lipstick.", SpellIngredient.lipstick, spell, UseOutcome.keep, Fx(1), Fx(0));
        var figurine = Item("Figurine", "Figurka Franty", "Franta figurine", "Malý Franta.", "A little Franta.", SpellIngredient.franta, spell, UseOutcome.keep, Fx(1), Fx(0));
        var pads = Item("Pads", "Vložky", "Pads", "Savé.", "Absorbent.", SpellIngredient.pads, spell, UseOutcome.keep, Fx(1), Fx(0));

        // Dialogs are written as (speaker, Czech, English) tuples; Dialog splits them into two
        // parallel part arrays.
        var beerDialog = Dialog("BeerDialog", (Speaker.cat, "Než půjdeš dál, napij se piva.", "Before you go on, drink the beer."));
        var beerDrinkDialog = Dialog("BeerDrinkDialog", (Speaker.player, "Ach, to bodlo.", "Ah, that hit the spot."),
            (Speaker.cat, "Teď už ti dveře otevřou.", "Now the doors will open for you."));
        // Shared by the tutorial script and the game end trigger.
        var doorPivkoDialog = Dialog("DoorPivkoDialog", (Speaker.cat, "Nejdřív pivo!", "Beer first!"));
        bagItem.dialogToPlay = Dialog("BagDialog", (Speaker.cat, "Konečně! Vezmi mě s sebou.", "Finally! Take me with you."),
            (Speaker.player, "Mluvící kočka v batohu?", "A talking cat in a bag?"));
        bookItem.dialogToPlay = Dialog("BookDialog", (Speaker.player, "Kniha kouzel. Tabulátor otevře kruh run.", "A spell book. Tab opens the rune ring."));
        tornPage.dialogToPlay = Dialog("TornPageDialog", (Speaker.player, "Stránky z mé knihy!", "Pages of my book!"));

        // The level: floors with their sound tag, walls around, a ceiling over the first room
        var level = Obj("Level").transform;
        // The sound tag is stored on the material; floors at or above ground level get stone and
        // sunken ones get wood.
        var stone = new Material { name = "stone" };
        stone.SetInt("_SoundTag", 3);
        var wood = new Material { name = "wood" };
        wood.SetInt("_SoundTag", 6);
        // Height of each floor cell's top, keyed by grid cell; the walls and the enemies' heights
        // are read from it.
        var cells = new Dictionary<(int x, int z), float>();
        void Cell(int x, int z, float h = 0, bool roof = false)
        {
            cells[(x, z)] = h;
            // The 6-unit-high floor box is centred 3 below h, so its top face is at h: a cell at h
            // = 2.5 spans from -3.5 to 2.5.
            var floor = Obj($"Floor {x},{z}", level, new Vector3(5 * x, h - 3, 5 * z));
            floor.Box(new Vector3(5, 6, 5));
            // Only negative heights pick wood, which here means the two cells at -5.
            floor.Add<Renderer>(("material", h < 0 ? wood : stone));
            // The 1-unit slab is centred at h + 6.5, so it spans h + 6 to h + 7 above the floor.
            if (roof) Obj($"Ceiling {x},{z}", level, new Vector3(5 * x, h + 6.5f, 5 * z)).Box(new Vector3(5, 1, 5));
        }
        // Cells z 0 to 4 of the main corridor are the only ones with a roof.
        for (int z = 0; z <= 4; z++) Cell(0, z, 0, true);
        // z 9 and 10 are left out here and made raised below.
        foreach (var z in new[] { 5, 6, 7, 8, 11, 12, 13, 14, 15 }) Cell(0, z);
        // Side cells off the main corridor; enemies, the chest and the encounter stand in several
        // of them.
        foreach (var (x, z) in new[] { (1, 5), (1, 7), (-1, 7), (1, 8), (-1, 8), (1, 12), (-1, 12), (1, 13), (-1, 13), (-2, 13) }) Cell(x, z);
        // Row z = 10 and cell (0, 9) are raised 2.5 units.
        foreach (var x in new[] { -1, 0, 1 }) Cell(x, 10, 2.5f);
        Cell(0, 9, 2.5f);
        // Two sunken cells at the end, 5 below ground; the game end plate is placed at that
        // height.
        Cell(0, 16, -5);
        Cell(0, 17, -5);
        // Holds spots that already have a wall, so a gap next to two floor cells gets one wall,
        // not two.
        var walls = new HashSet<(int, int)>();
        // A wall goes on each of the four direct neighbours that is not a floor cell; diagonal
        // neighbours get none. Each wall is 24 high and centred at 0, spanning -12 to 12, so it
        // also covers the sunken cells, whose floor boxes reach down to -11.
        foreach (var (x, z) in cells.Keys.ToList())
            foreach (var (dx, dz) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
                if (!cells.ContainsKey((x + dx, z + dz)) && walls.Add((x + dx, z + dz)))
                    Obj($"Wall {x + dx},{z + dz}", level, new Vector3(5 * (x + dx), 0, 5 * (z + dz))).Box(new Vector3(5, 24, 5));

        // Roots for section 0, before the door, and section 1, after it; they go to the checkpoint
        // manager at the end.
        var sections = new[] { Obj("Section0").transform, Obj("Section1").transform };
        // Trigger plates lie below the bag, whose items join the player's rigidbody when picked.
        GameObject Plate(string name, int section, int x, int z, float h = 0)
        {
            // Plates use the same cell coordinates as floors; the box is 4 x 0.5 x 4, half a unit
            // short of the cell edge on each side, and centred 0.25 up so it lies from h to h +
            // 0.5.
            var plate = Obj(name, sections[section], new Vector3(5 * x, h, 5 * z), "Ignore Raycast");
            plate.Box(new Vector3(4, 0.5f, 4), new Vector3(0, 0.25f, 0), true);
            return plate;
        }
        GameObject Pickup(string name, ItemSO so, int section, int x, int z, float h = 0)
        {
            // Clones the drop template into the section at cell (x, z) and points its ItemWorld at
            // the item asset.
            var go = Object.Instantiate(drop, new Vector3(5 * x, h, 5 * z), Quaternion.identity, sections[section]);
            go.name = name;
            go.GetComponent<ItemWorld>().itemSO = so;
            return go;
        }

        // The HUD, the player and what the player looks at
        hud = Obj("HUD", null, new Vector3(0, 3, 0)).transform;
        // Player rig: Player, then CamPivot 3 units up, then the camera with no offset of its own.
        var playerGo = Obj("Player", null, default, "Ignore Raycast");
        player = playerGo.transform;
        var pivot = Obj("CamPivot", player, new Vector3(0, 3, 0));
        var cam = Obj("Main Camera", pivot.transform);
        // Tagged so Unity treats it as the main camera.
        cam.tag = "MainCamera";
        camera = cam.transform;
        var mainCamera = cam.Add<Camera>();
        // Root for the bag, cat and book, posed by Follow and not parented to the player.
        view = Obj("PlayerView").transform;

        // The combat and dialog managers are added empty here and filled by Set once everything
        // they point at exists.
        var cm = Obj("CombatManager").Add<CombatManager>();
        var dc = Obj("DialogController").Add<DialogController>();
        // blockSize matches the 5-unit grid of the level.
        var pc = playerGo.Add<PlayerController>(("blockSize", 5f), ("camPivot", pivot.transform), ("cm", cm));
        var pcc = playerGo.Add<PlayerCombatController>(("combatManager", cm), ("maxHP", 30f));
        // Set on the sm member after the component is added; Enemy sets each enemy's hit chance
        // the same way.
        pcc.sm.hitChance = 0.7f;
        playerGo.Add<Footsteps>();
        // A 2 x 4 x 2 collider centred 2 up, so its bottom is at the player's origin on the floor
        // top.
        playerGo.Box(new Vector3(2, 4, 2), new Vector3(0, 2, 0));
        playerGo.Add<Rigidbody>();

        // Left: the bag, its contents and the cat
        Vector3 Look(float pitch, float yaw, Vector3 offset) => new Vector3(0, 3, 0) + Quaternion.Euler(pitch, yaw, 0) * (new Vector3(0, 0, 2.2f) + offset);
        // Look starts from head height 3 and moves 2.2 units along the direction given by pitch
        // and yaw, plus an offset turned the same way; (60, -80) puts the bag low and to the left,
        // and the next line turns it to match.
        var bagGo = Obj("Bag", view, Look(60, -80, default));
        bagGo.transform.localRotation = Quaternion.Euler(60, -80, 0);
        var bagParent = Obj("BagParent", bagGo.transform);
        bagParent.Spr("bag_inside");
        var bagCenter = Obj("BagCenter", bagParent.transform);
        // bagCenter is doubled in scale; bagTarget sits 0.3 along z on the ItemTarget layer, which
        // every ItemTerget in the scene uses.
        bagCenter.transform.localScale = Vector3.one * 2;
        var bagTarget = Obj("BagTarget", bagParent.transform, new Vector3(0, 0, 0.3f), "ItemTarget");
        bagTarget.Box(new Vector3(1.8f, 1.8f, 0.05f));
        bagTarget.Add<ItemTerget>(("targetType", ItemTargetType.bag));
        var description = Obj("BagDescription", bagGo.transform, new Vector3(0, 0.6f, -0.1f));
        // The cursor renderer lives under its own root, not under the camera; its first sprite is
        // the same cached object as cursorOpen.
        var holdCursor = Obj("Cursor", Obj("CursorHolder").transform).Spr("cursor_open");
        var hold = cam.Add<ItemHoldingControler>(("cam", mainCamera), ("cursoSR", holdCursor), ("cursorOpen", Sp("cursor_open")), ("cursorPoint", Sp("cursor_point")),
            ("cursorHold", Sp("cursor_hold")), ("cursorDrop", Sp("cursor_drop")));
        var ui = hud;
        GameObject Button(string name, Transform parent, float x, float y, string function, string art, bool active = true)
        {
            // Buttons sit 1.9 in front of the camera: At(60, 40, 1.9) is about (-1.24, -0.95,
            // 1.9), and Px(120, 40, 1.9) gives a collider of about 0.44 x 0.15, which matches 120
            // x 40 screen pixels at that depth.
            var b = Obj(name, parent, At(x, y, 1.9f), "CustomUI", active);
            b.Box(Px(120, 40, 1.9f));
            b.Add<CustomButton>(("function", function));
            b.Img(art);
            return b;
        }
        GameObject Label(string name, Transform parent, Vector3 at, string cz, string en)
        {
            var l = Obj(name, parent, at);
            // The text mesh starts with the Czech text; TranslateTextOnEnable holds both versions.
            l.Add<TranslateTextOnEnable>(("textMesh", l.Text(cz)), ("text", cz), ("textEN", en));
            return l;
        }
        // Q is at the bottom left and E at the bottom right; the bag and the book take them as
        // their control tips.
        var clickQ = Button("ClickQ", ui, 60, 40, "ClickQ", "key_q");
        var clickE = Button("ClickE", ui, 740, 40, "ClickE", "key_e");
        // The name and description texts start empty and hang under the description object above
        // the bag.
        var bag = bagGo.Add<BagController>(("bagSize", 0.5f), ("bagCam", mainCamera), ("itemHoldingControler", hold), ("bagCenter", bagCenter.transform),
            ("bagParent", bagParent), ("controlsTip", clickQ), ("descriptionObj", description),
            ("nameText", Obj("ItemName", description.transform).Text("")), ("descriptionText", Obj("ItemDescription", description.transform, new Vector3(0, -0.15f, 0)).Text("")));
        // The holding controller gets the bag by assignment, because the bag was built with the
        // holding controller and so had to come second.
        hold.bag = bag;
        // The cat shares the bag's pose, shifted 1.3 left and 0.3 up in the turned frame.
        var catGo = Obj("Cat", view, Look(60, -80, new Vector3(-1.3f, 0.3f, 0)));
        catGo.transform.localRotation = Quaternion.Euler(60, -80, 0);
        // Three chain renderers stacked 0.2, 0.4 and 0.6 above the cat.
        var chains = new[] { 1, 2, 3 }.Select(i => Obj("Chain" + i, catGo.transform, new Vector3(0, 0.2f * i, 0)).Spr("chain")).ToArray();
        var catTarget = Obj("CatTarget", catGo.transform, default, "ItemTarget");
        catTarget.Box(new Vector3(0.5f, 0.6f, 0.1f));
        catTarget.Add<ItemTerget>(("targetType", ItemTargetType.cat));
        // The cat's starting sprite and normalSprite are one cached object.
        catGo.Add<Cat>(("rb", catGo.Add<Rigidbody2D>()), ("sr", catGo.Spr("cat_normal")), ("chainsr", chains), ("normalSprite", Sp("cat_normal")),
            ("blinkSprite", Sp("cat_blink")), ("yapSprite", Sp("cat_yap")));

        // Right: the book; pages 4 and 5 are torn out until the torn pages are found
        var bookGo = Obj("Book", view, Look(50, 60, default));
        // Turned by (50, 60), the book sits low to the right, opposite the bag.
        bookGo.transform.localRotation = Quaternion.Euler(50, 60, 0);
        var bookObj = Obj("BookObj", bookGo.transform);
        SpriteRenderer Page(string name, Transform parent, float x, float z) => Obj(name, parent, new Vector3(x, 0, z)).Spr(null);
        // FreePage is 0.02 nearer on z than the book pages and has its own left and right halves.
        var freePage = Obj("FreePage", bookObj.transform, new Vector3(0, 0, -0.02f));
        // Ten page sets, 0 to 9, each with a whole page, a torn page, and notes in Czech and
        // English.
        var pages = Enumerable.Range(0, 10).Select(i => new BookPage
        {
            page = Sp("book_page_" + i), tornPage = Sp("book_page_" + i + "_torn"), noteCZ = Sp("note_" + i + "_cz"), noteENG = Sp("note_" + i + "_en")
        }).ToArray();
        // Pages sit 0.45 to either side of the middle, the last pages 0.95 out and 0.02 back, and
        // each note layer 0.01 in front of its page; pickedPages is true for every index except 4
        // and 5.
        var book = bookGo.Add<BookControler>(("bookObj", bookObj), ("controlsTip", clickE), ("freePage", freePage),
            ("pageL", Page("PageL", bookObj.transform, -0.45f, 0)), ("pageR", Page("PageR", bookObj.transform, 0.45f, 0)),
            ("freePageL", Page("FreePageL", freePage.transform, -0.45f, 0)), ("freePageR", Page("FreePageR", freePage.transform, 0.45f, 0)),
            ("lastPageL", Page("LastPageL", bookObj.transform, -0.95f, 0.02f)), ("lastPageR", Page("LastPageR", bookObj.transform, 0.95f, 0.02f)),
            ("pageLNote", Page("PageLNote", bookObj.transform, -0.45f, -0.01f)), ("pageRNote", Page("PageRNote", bookObj.transform, 0.45f, -0.01f)),
            ("freePageLNote", Page("FreePageLNote", freePage.transform, -0.45f, -0.01f)), ("freePageRNote", Page("FreePageRNote", freePage.transform, 0.45f, -0.01f)),
            ("lastPageLNote", Page("LastPageLNote", bookObj.transform, -0.95f, 0.01f)), ("lastPageRNote", Page("LastPageRNote", bookObj.transform, 0.95f, 0.01f)),
            ("bookPages", pages), ("pickedPages", Enumerable.Range(0, 10).Select(i => i != 4 && i != 5).ToArray()), ("player", pc));
        // Two page edges at the outer sides, 0.9 from the middle; the left one has side 1 and the
        // right one side -1.
        foreach (var (name, side, x) in new[] { ("PageEdgeLeft", 1, -0.9f), ("PageEdgeRight", -1, 0.9f) })
        {
            var edge = Obj(name, bookObj.transform, new Vector3(x, 0, -0.05f), "Bonus shit");
            edge.Box(new Vector3(0.15f, 0.8f, 0.05f));
            edge.Add<BookScroll>(("cam", mainCamera), ("book", book), ("side", side));
        }
        // Set by assignment because the controller was made before the bag and book.
        pc.bag = bag;
        pc.book = book;
        // Given the same bag and book assets whose pickups are placed in section 0.
        playerGo.Add<PlayerItemPickup>(("bag", bag), ("book", book), ("bagItem", bagItem), ("bookItem", bookItem));

        // In front: the dialog window
        var dialogObj = Obj("Dialog", ui, At(400, 130), active: false);
        // The window is placed at At(400, 130) and starts inactive; the three name texts share one
        // spot at its top left.
        var dialogText = Obj("DialogText", dialogObj.transform, new Vector3(0, -0.1f, 0)).Text("");
        // The player's name uses a Label so it can be translated; the cat and enemy names start
        // empty.
        var playerName = Label("PlayerName", dialogObj.transform, new Vector3(-0.9f, 0.15f, 0), "Já:", "Me:");
        // dc was added empty earlier and is filled here once the window exists; the frame image
        // starts with the same sprite that is passed as playerFrame.
        dc.Set(("cm", cm), ("dialogObj", dialogObj.Add<AnimateOnEnable>(("moveSpeed", 0.3f), ("hideOffset", new Vector3(0, -0.5f, 0)))),
            ("frame", Obj("DialogFrame", dialogObj.transform, new Vector3(0, 0, 0.01f)).Img("frame_player")),
            ("catNameText", Obj("CatName", dialogObj.transform, new Vector3(-0.9f, 0.15f, 0)).Text("")),
            ("enemyNameText", Obj("EnemyName", dialogObj.transform, new Vector3(-0.9f, 0.15f, 0)).Text("")),
            ("playerNameText", playerName.GetComponent<TMPro.TextMeshProUGUI>()), ("dialogText", dialogText),
            ("playerFrame", Sp("frame_player")), ("enemyFrame", Sp("frame_enemy")), ("catFrame", Sp("frame_cat")));

        // The fight: ring, targets, death screen, portrait, statuses, effects, tooltips
        var ring = Obj("Ring", ui, At(400, 300), active: false);
        // This parent scales the ring and all its runes to 0.35.
        var ringParent = Obj("RingParent", ring.transform);
        ringParent.transform.localScale = Vector3.one * 0.35f;
        // Eight runes, a to h; each passes its letter as the string spellIng and has its own
        // selected sprite, and all start at the parent's origin.
        var runes = "abcdefgh".Select(c =>
        {
            var rune = Obj("Rune_" + c, ringParent.transform, default, "InventoryItem");
            rune.Spr("rune_" + c);
            rune.Box(new Vector3(0.5f, 0.5f, 0.05f));
            rune.Add<RuneItem>(("selectedSprite", Sp("rune_" + c + "_selected")), ("spellIng", c.ToString()));
            return rune.transform;
        }).ToList();
        // The ring's drop target starts inactive; it is 3.4 wide before the 0.35 scale, about 1.19
        // after.
        var ringTarget = Obj("RingTarget", ringParent.transform, new Vector3(0, 0, 0.3f), "ItemTarget", false);
        ringTarget.Box(new Vector3(3.4f, 3.4f, 0.05f));
        var ready = Obj("ReadySpell", ring.transform, new Vector3(0, -0.75f, 0));
        ready.Add<SpellIndicator>(("text", ready.Text("")), ("spellNames", new[] { "Abrakadabra!", "Hokus pokus!" }));
        // RuneRing takes the target object, and the target's ItemTerget is added only afterwards
        // because it needs the RuneRing in return.
        var runeRing = ring.Add<RuneRing>(("items", runes), ("emptyItem", Obj("EmptyRune", ring.transform).transform), ("ringParent", ringParent.transform),
            ("player", pc), ("cm", cm), ("cam", mainCamera), ("readySpellObj", ready), ("itemTerget", ringTarget));
        ringTarget.Add<ItemTerget>(("targetType", ItemTargetType.ring), ("ringRef", runeRing));
        // The ring button starts hidden; the combat manager gets it as ringTabButton.
        var ringTab = Button("OpenRing", ui, 400, 40, "OpenRing", "ring_button", false);
        var enemyTarget = Obj("EnemyTarget", ui, At(400, 420), "ItemTarget");
        enemyTarget.Box(Px(200, 150));
        enemyTarget.Img("enemy_target");
        enemyTarget.Add<ItemTerget>(("targetType", ItemTargetType.enemy));

        // The death screen's buttons are 50 pixels apart in y; the combat manager receives the
        // screen as deathObj.
        var death = Obj("DeathScreen", ui);
        Label("DeathText", death.transform, At(400, 330), "Zemřel jsi", "You died");
        Button("DeathRestartCheckpoint", death.transform, 400, 260, "RestartCheckpoint", "button_checkpoint");
        Button("DeathMainMenu", death.transform, 400, 210, "MainMenu", "button_main_menu");
        Button("DeathRestartGame", death.transform, 400, 160, "RestartGame", "button_restart");

        var portrait = Obj("Portrait", ui, At(700, 150));
        var portraitSr = Obj("PortraitSprite", portrait.transform).Spr("portrait_0");
        // Only the portrait renderer gets a new material; HitFlash gets this renderer, the morph
        // renderer and a separate flash material.
        portraitSr.material = new Material { name = "sprite_default" };
        var morph = Obj("MorphPortrait", portrait.transform, default, active: false).Spr("portrait_morph");
        // A drop target over the portrait at the same pixel spot, 140 x 160 pixels.
        var characterTarget = Obj("CharacterTarget", ui, At(700, 150), "ItemTarget");
        characterTarget.Box(Px(140, 160));
        characterTarget.Add<ItemTerget>(("targetType", ItemTargetType.character));
        // The sprites are portrait_0 to portrait_3, and the renderer starts on the first of them.
        var health = Obj("PlayerHealthDisplay").Add<PlayerHealthDisplay>(("obj", portrait), ("target", characterTarget), ("sr", portraitSr),
            ("morphPortrait", morph.gameObject), ("sprites", Sps("portrait", 4)));
        Obj("HitFlash").Add<HitFlash>(("playerSR", portraitSr), ("playerSRBug", morph), ("flashMat", new Material { name = "flash" }));

        // One row per side: eleven icons 40 pixels apart from x = 180, so the last is at 580, each
        // with an empty timer text as a child. The icons hang off the HUD, while the manager is a
        // root object.
        StatusDisplayManager Statuses(string who, float y) => Obj(who + "Statuses").Add<StatusDisplayManager>(("statusObjs", statuses.Select((s, i) =>
        {
            var icon = Obj(who + "Status_" + s, ui, At(180 + 40 * i, y), "StatusEffects");
            icon.Img("status_" + s.ToLower());
            icon.Box(Px(36, 36));
            Obj(who + "Status_" + s + "Time", icon.transform, new Vector3(0.05f, -0.05f, 0)).Text("");
            return icon;
        }).ToArray()));
        // The player's row is near the bottom at y = 100 and the enemy's near the top at y = 560.
        var playerStatuses = Statuses("Player", 100);
        var enemyStatuses = Statuses("Enemy", 560);

        // An effect set at a pixel spot: three status slots whose sprites come from statusSprites,
        // text slots for hit, bleed and heal, and sprite slots for miss and wait.
        CombatEffectAnimation Effects(string name, float x, float y)
        {
            var go = Obj(name, ui, At(x, y));
            GameObject Part(string part) => Obj(name + part, go.transform);
            var stats = new[] { 1, 2, 3 }.Select(i => Part("Status" + i)).ToArray();
            GameObject hit = Part("Hit"), bleed = Part("Bleed"), heal = Part("Heal");
            return go.Add<CombatEffectAnimation>(("statObjs", stats.Select(s => s.transform).ToArray()), ("statSrs", stats.Select(s => s.Spr(null)).ToArray()),
                ("statSprites", statusSprites), ("hitObj", hit.transform), ("hitText", hit.Text("")), ("bleedObj", bleed.transform), ("bleedText", bleed.Text("")),
                ("healObj", heal.transform), ("healText", heal.Text("")), ("missObj", Part("Miss").Spr("miss").transform), ("waitObj", Part("Wait").Spr("wait").transform));
        }

        // The holder parents the HP tooltip and is also passed to StatusTooltip as hpObj.
        var hpHolder = Obj("HpTooltipHolder", ui);
        var hpTooltip = Obj("HpTooltip", hpHolder.transform, At(400, 480));
        Obj("HealthTooltip").Add<HealthTooltip>(("cam", mainCamera), ("obj", hpTooltip), ("text", hpTooltip.Text("")), ("cm", cm));
        // Two hover areas of 160 x 50 pixels, each naming by a string whose HP it stands for.
        foreach (var (name, who, x, y) in new[] { ("EnemyHpTarget", "enemy", 400f, 500f), ("PlayerHpTarget", "player", 700f, 230f) })
        {
            var target = Obj(name, ui, At(x, y), "HpTooltip");
            target.Box(Px(160, 50));
            target.Add<HpTooltipTarget>(("hPType", who));
        }
        var statusDescription = Obj("StatusDescription", ui, At(400, 200));
        // tooltipTexts follow the order of statuses, giving the Czech name, the English name, then
        // the two descriptions.
        Obj("StatusTooltip").Add<StatusTooltip>(("cam", mainCamera), ("descriptionObj", statusDescription), ("hpObj", hpHolder),
            ("nameText", Obj("StatusName", statusDescription.transform).Text("")),
            ("descriptionText", Obj("StatusText", statusDescription.transform, new Vector3(0, -0.1f, 0)).Text("")), ("statSprites", statusSprites),
            ("tooltipTexts", new[]
            {
                ("Opilost", "Drunk", "Snižuje šanci na zásah.", "Lowers the chance to hit."), ("Proměna", "Morph", "Útočíš sám od sebe.", "You attack on your own."),
                ("Světlo", "Light", "Zvyšuje šanci na zásah.", "Raises the chance to hit."), ("V pohodě", "Ok", "Zvyšuje odolnost.", "Raises resistance."),
                ("Krize", "Crisis", "Snižuje odolnost.", "Lowers resistance."), ("Nemoc", "Ill", "Snižuje léčení.", "Lowers healing."),
                ("Omráčení", "Stun", "Vynecháš tah.", "You skip a turn."), ("Rohy", "Horns", "Dvojnásobný útok.", "Double attack."),
                ("Krvácení", "Bleed", "Ztrácíš životy každý tah.", "You lose health every turn."), ("Štít", "Shield", "Žádné poškození.", "No damage."),
                ("Blok", "Block", "Snižuje přímé poškození.", "Lowers direct damage.")
            }.Select(t => new StatusTooltipText { statName = t.Item1, statNameEN = t.Item2, statDescription = t.Item3, statDescriptionEN = t.Item4 }).ToArray()));

        // Filled last because it points at nearly every fight object above; four more effect sets
        // are made here: enemy at (400, 430), player at (650, 200) and two gag sets at y = 300.
        // The ring canvas is at depth 2.1, behind the ring at 2.
        cm.Set(("ring", ring), ("ringCanvas", Obj("RingCanvas", ui, At(400, 300, 2.1f)).Img("ring_canvas").gameObject),
            ("ringTabButton", ringTab.Add<AnimateOnEnable>(("hideOffset", new Vector3(0, -0.3f, 0)))), ("EnemyTarget", enemyTarget), ("deathObj", death),
            ("playerHealthDisplay", health), ("playerController", pc), ("player", pcc), ("dc", dc), ("book", book),
            ("playerStatDisplay", playerStatuses), ("enemyStatDisplay", enemyStatuses),
            ("enemyEffects", Effects("EnemyEffects", 400, 430)), ("playerEffects", Effects("PlayerEffects", 650, 200)),
            ("healDialog", Dialog("HealDialog", (Speaker.enemy, "Léčíš mě? Díky, příteli!", "Healing me? Thanks, friend!"),
                (Speaker.cat, "To nebyl dobrý nápad.", "That was not a good idea."))),
            ("gagEffects", new[] { Effects("GagEffects1", 250, 300), Effects("GagEffects2", 550, 300) }),
            ("holyWaterDialog", Dialog("HolyWaterDialog", (Speaker.cat, "Svěcená voda? Na mě ne!", "Holy water? Not on me!"))), ("holyWaterItem", holyWater));

        // Each control button gets a hideOffset toward its own screen edge: Q to the left, E to
        // the right, while the ring button's offset points down.
        Obj("ControlsUI").Add<ControlsUI>(("buttonQ", clickQ.Add<AnimateOnEnable>(("hideOffset", new Vector3(-0.3f, 0, 0)))),
            ("buttonE", clickE.Add<AnimateOnEnable>(("hideOffset", new Vector3(0.3f, 0, 0)))));
        // The eyelids at depth 1.1 and the fade at 1 are nearer the camera than every other HUD
        // item, with the fade nearest.
        var eyes = Obj("Eyelids", ui, At(400, 300, 1.1f));
        // Four eye frames with interval 0.15; the image starts on eyes_3, the same cached sprite
        // as the last frame.
        eyes.Add<BlinkController>(("interval", 0.15f), ("sprites", Sps("eyes", 4)), ("source", eyes.Img("eyes_3")));
        eyes.Add<EyelidAnim>();
        var fade = Obj("Fade", ui, At(400, 300, 1));
        fade.Add<ScreenFade>(("fadeImage", fade.Img("black")), ("fadeOnStart", true));

        // Pause starts inactive and the idle screen active; NothingTimer gets both and a wait time
        // of 30.
        var pause = Obj("PauseScreen", ui, default, active: false);
        Label("PauseText", pause.transform, At(400, 480), "Pauza", "Paused");
        Button("PauseContinue", pause.transform, 400, 430, "Continue", "button_continue");
        Button("PauseMainMenu", pause.transform, 400, 380, "MainMenu", "button_main_menu");
        Button("PauseExit", pause.transform, 400, 330, "Exit", "button_exit");
        var idle = Obj("IdleScreen", ui);
        Label("IdleText", idle.transform, At(400, 480), "Jsi tu ještě?", "Are you still there?");
        Button("IdleContinue", idle.transform, 400, 380, "Continue", "button_continue");
        Obj("NothingTimer").Add<NothingTimer>(("waitTime", 30f), ("waitScreen", idle), ("pauseScreen", pause));

        // Debug texts at depth 2.2 near the top corners, together with the rune ring.
        Obj("DebugCanvas").Add<DebugCanvas>(("playerText", Obj("DebugPlayer", ui, At(100, 450, 2.2f)).Text("")),
            ("fightText", Obj("DebugFight", ui, At(700, 450, 2.2f)).Text("")), ("rr", runeRing));
        var creditsPanel = Obj("CreditsPanel", ui, default, active: false);
        // Twelve inactive pages whose text is their own number, e.g. 3/12; the panel itself also
        // starts inactive.
        Obj("Credits").Add<Credits>(("mainObj", creditsPanel),
            ("creditObjs", Enumerable.Range(1, 12).Select(i => Obj("CreditsPage" + i, creditsPanel.transform, At(400, 300), active: false).Text($"{i}/12")).Select(t => t.gameObject).ToArray()),
            ("mezernik", Label("CreditsHint", creditsPanel.transform, At(400, 100), "Mezerník", "Space")),
            ("border", Obj("CreditsBorder", creditsPanel.transform, At(400, 300, 2.1f)).Img("credits_border").gameObject));
        Obj("CustomUIController").Add<CustomUIController>(("cam", mainCamera));
        Obj("AmbientSfxManager").Add<AmbientSfxManager>();

        // Section 0: the bag, the book, the beer and the door
        var bagPickup = Pickup("BagPickup", bagItem, 0, 0, 1);
        // Picking up the bag adds five items at once, including the key that the door trigger
        // below accepts.
        bagPickup.Add<BagItem>(("itemsToAdd", new[] { beer, key, holyWater, rottenFood, mold }));
        Pickup("BookPickup", bookItem, 0, 0, 2).Add<BookItem>();
        // The beer dialog plate on cell (0, 3) is handed to the tutorial script with the beer and
        // both beer dialogs.
        var beerTrigger = Plate("BeerDialogTrigger", 0, 0, 3).Add<DialogEventTrigger>(("dialog", beerDialog));
        Obj("TutorialScript").Add<TutorialScript>(("beerDialogTrigger", beerTrigger), ("pivkoItem", beer), ("doorPivkoDialog", doorPivkoDialog),
            ("beerDrinkDialog", beerDrinkDialog));
        // The door is at z = 22.5, halfway between cells 4 and 5, and 2.5 up so its 5-high box
        // stands on the floor; it is on the ItemTarget layer.
        var door = Obj("Door", sections[0], new Vector3(0, 2.5f, 22.5f), "ItemTarget");
        door.Box(new Vector3(4, 5, 0.5f));
        var barrier = Obj("DoorBarrier", door.transform);
        // The barrier is a second box, a little wider and thicker than the door, and is given to
        // Door.
        barrier.Box(new Vector3(5, 5, 1));
        var doorTrigger = Plate("DoorTrigger", 0, 0, 4);
        // Setting transform.parent keeps the world position, so the plate stays on cell (0, 4) but
        // now sits under the door.
        doorTrigger.transform.parent = door.transform;
        doorTrigger.Add<DoorTrigger>(("keys", new[] { key }));
        // The wings start 1.25 to either side of the centre and share one sprite.
        var doorRef = door.Add<Door>(("leftWing", Obj("DoorLeftWing", door.transform, new Vector3(-1.25f, 0, 0)).Spr("door_wing").transform),
            ("rightWing", Obj("DoorRightWing", door.transform, new Vector3(1.25f, 0, 0)).Spr("door_wing").transform), ("barrier", barrier), ("trigger", doorTrigger),
            ("wrongKeyDialog", Dialog("WrongKeyDialog", (Speaker.player, "Tohle do zámku nepasuje.", "That doesn't fit the lock."))));
        // Added after Door because it takes the Door back as doorRef.
        door.Add<ItemTerget>(("targetType", ItemTargetType.door), ("doorRef", doorRef));

        // Section 1: after the door
        Pickup("TornPagePickup", tornPage, 1, 1, 5);
        // The beacon is at z = 30, beside cell 6, where its checkpoint plate lies; the checkpoint
        // takes it as partActive, with section index 1.
        var beacon = Obj("Beacon", sections[1], new Vector3(2, 1, 30));
        beacon.Spr("beacon_0");
        beacon.Add<AnimPlayer>(("sprites", Sps("beacon", 3)));
        Plate("Checkpoint", 1, 0, 6).Add<CheckPoint>(("partActive", beacon), ("sectionIndex", 1));
        Plate("MusicTrigger", 1, 0, 7).Add<MusicTrigger>();
        Plate("NoMissTrigger", 1, 0, 8).Add<NoMissTrigger>();
        // The chest is at world (-5, 0, 40), side cell (-1, 8); its first sprite is the first of
        // its four frames.
        var chest = Obj("Chest", sections[1], new Vector3(-5, 0, 40), "Chest");
        chest.Box(new Vector3(4, 4, 4), new Vector3(0, 2, 0));
        chest.Add<Chest>(("sr", Obj("ChestSprite", chest.transform, new Vector3(0, 2, 0)).Spr("chest_0")), ("sprites", Sps("chest", 4)),
            ("itemsInside", new[] { frogLeg, vodka, pills }));

        // Stands the enemy on the floor top of its cell by reading cells, so a cell not made above
        // throws KeyNotFoundException. For example, Baba at (1, 10) stands at y = 2.5.
        T Enemy<T>(string name, string cz, string en, int x, int z, float hp, float dmg, float hit, ItemSO loot, string sayCz, string sayEn) where T : Enemy
        {
            var go = Obj(name, sections[1], new Vector3(5 * x, cells[(x, z)], 5 * z));
            go.tag = "Enemy";
            go.Box(new Vector3(4, 4, 4), new Vector3(0, 2, 0));
            // The sprite is named by the lower-cased name, e.g. frantav2.
            Obj(name + "Sprite", go.transform, new Vector3(0, 2, 0)).Spr(name.ToLower());
            go.Add<Bilboard>();
            // Every enemy drops one item and gets the same end dialog text; its start dialog is
            // its own line followed by the player's fixed answer.
            var e = go.Add<T>(("enemyName", cz), ("enemyNameEN", en), ("maxHP", hp), ("dmg", dmg), ("itemsToDrop", new[] { loot }),
                ("startDialog", Dialog(name + "Start", (Speaker.enemy, sayCz, sayEn), (Speaker.player, "Tak pojď!", "Bring it on!"))),
                ("endDialog", Dialog(name + "End", (Speaker.enemy, "Au! Vzdávám se.", "Ouch! I give up."))));
            // hitChance on sm is set after the component is added.
            e.sm.hitChance = hit;
            return e;
        }
        Enemy<GoblinEnemy>("Goblin", "Skřet", "Goblin", 1, 7, 8, 3, 0.6f, lipstick, "Tvoje krev je moje!", "Your blood is mine!");
        Enemy<FrogEnemy>("Frog", "Žába", "Frog", -1, 7, 10, 2, 0.5f, pads, "Kvák!", "Croak!");
        var drunk = Enemy<DrunkEnemy>("Drunk", "Opilec", "Drunkard", 1, 8, 15, 3, 0.5f, vodka, "Máš něco k pití?", "Got anything to drink?");
        // The drunk ends the fight when given vodka, which is also its own loot.
        drunk.AttackReactions = new[] { new EnemyAttackReaction { item = vodka, endsFight = true,
            dialog = Dialog("DrunkVodkaReaction", (Speaker.enemy, "Vodka! Jdu domů.", "Vodka! I'm going home.")) } };
        Enemy<BabaEnemy>("Baba", "Baba", "Hag", 1, 10, 15, 3, 0.5f, figurine, "Proměním tě v ropuchu!", "I'll turn you into a toad!");
        Enemy<FrantaEnemy>("Franta", "Franta", "Franta", -1, 10, 15, 3, 0.5f, oil, "Co tu chceš?", "What do you want here?");
        // Set works on the returned enemy and sets a field only this enemy type gets.
        Enemy<CrammerEnemy>("Crammer", "Šprt", "Crammer", 1, 12, 14, 3, 0.5f, pills, "Ruším tě při učení?", "Am I disturbing your studies?")
            .Set(("hornDialog", Dialog("CrammerHornDialog", (Speaker.enemy, "Rohy? Musím se učit!", "Horns? I have to study!"))));
        Enemy<LightEnemy>("Light", "Světýlko", "Wisp", -1, 12, 12, 2, 0.5f, holyWater, "Pojď za světlem.", "Follow the light.");
        var boss = Enemy<Frantav2Enemy>("Frantav2", "Franta II", "Franta II", 1, 13, 25, 4, 0.6f, emptyBottle, "Teď už je to vážné.", "Now it's serious.");
        boss.boss = true;
        // Ruprecht stands in cell (-2, 13), and its EncounterTrigger plate is next to it in (-1,
        // 13).
        var ruprecht = Enemy<RuprechtEnemy>("Ruprecht", "Ruprecht", "Ruprecht", -2, 13, 18, 3, 0.6f, beer, "Mám tě!", "Got you!");

        var sign = Obj("SecretSign", sections[1], new Vector3(2, 2, 60));
        sign.Spr("secret_sign");
        // The sign at z = 60 is enabled through the plate on cell (0, 12), in the same row.
        Plate("EnableTrigger", 1, 0, 12).Add<EnableTrigger>(("obj", sign));
        // The boss stands at (1, 13), beside its plate at (0, 13).
        Plate("FrantaV2Trigger", 1, 0, 13).Add<FrantaV2Trigger>(("franta", boss.gameObject));
        Plate("EncounterTrigger", 1, -1, 13).Add<EncounterTrigger>(("enemy", ruprecht));
        Plate("ItemHighlightTrigger", 1, 0, 14).Add<ItemHighlightTrigger>(("itemToHighlight", holyWater));
        // The KeepPortrait plate and the last beer pickup share cell (0, 15).
        Plate("KeepPortraitTrigger", 1, 0, 15).Add<KeepPortraitTrigger>();
        Pickup("EndBeerPickup", beer, 1, 0, 15).Add<EndBeerTrigger>();
        // On the sunken cell (0, 17), so h is -5 to match its floor top; it gets the beer and the
        // door dialog from section 0.
        Plate("GameEnd", 1, 0, 17, -5).Add<GameEnd>(("endDialog", Dialog("EndDialog", (Speaker.player, "Tady sklep končí.", "This is where the cellar ends."),
            (Speaker.cat, "Vypadá to na konec.", "Looks like the end."), (Speaker.cat, "Mňau!", "Meow!"), (Speaker.player, "Na to si dám pivo.", "I'll drink a beer to that."))),
            ("doorPivkoDialog", doorPivkoDialog), ("pivko", beer), ("catThrowPart", 2));

        // Moving scenery along the way
        var scenery = Obj("Scenery").transform;
        // Scenery is a third root, outside both sections.
        var torch = Obj("Torch", scenery, new Vector3(-2.3f, 3, 5));
        torch.Spr("torch_0");
        torch.Add<AnimPlayer>(("sprites", Sps("torch", 3)));
        var banner = Obj("Banner", scenery, new Vector3(2.3f, 3, 10));
        // AnimPlayerUI drives an Image, while the torch's AnimPlayer works on a renderer.
        banner.Add<AnimPlayerUI>(("sprites", Sps("banner", 2)), ("img", banner.Img("banner_0")));
        // Add returns the component, so .gameObject is needed before Spr; the fan's frequency is
        // set to 0 while the lamp keeps its default.
        Obj("Fan", scenery, new Vector3(0, 5.5f, 5)).Add<RotateAnim>(("frequency", 0f)).gameObject.Spr("fan");
        Obj("Lamp", scenery, new Vector3(0, 5, 27.5f)).Add<RotateAnim>().gameObject.Spr("lamp");
        Obj("Bat", scenery, new Vector3(0, 4.5f, 35)).Add<SwayAnimtion>().gameObject.Spr("bat");
        Obj("Signpost", scenery, new Vector3(-1.8f, 1.5f, 7.5f)).Add<Bilboard>().gameObject.Spr("signpost");

        // Saves: every item, and the sections cleared when a save is loaded
        var cpm = Obj("CheckPointManager");
        // ItemReference gets all sixteen items in creation order and sits on the same object as
        // the manager.
        cpm.Add<CheckPointManager>(("itemReference", cpm.Add<ItemReference>(("itemReferences", items.ToArray()))),
            ("sectionReferences", sections.Select(s => s.gameObject).ToArray()));
    }
}
