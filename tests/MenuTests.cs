/*
 * Drives the main menu with Run scripts made of point, press, hold and wait steps. The tests then
 * check scene indexes, button sprites, texts and the save file in the data folder. Run returns the
 * captured FMOD events and log lines as text, and the tests search that text for event names and
 * messages. Sprite names end in _cz or _en, so the same asserts also check the current language,
 * which is Czech until LanguageButton is clicked.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    string Save => Path.Combine(data, "save.txt");

    [Fact]
    public void NewGameFadesIntoTheGameAndOpensTheEyes()
    {
        // After four waits the fade image is already on, and ten more waits reach scene index 1.
        string heard = Run("point NewGameButton", "press Mouse0", "wait 4");
        Assert.Contains("FMOD start event:/click_Event", heard);
        Assert.True(Get<Image>("Fade").enabled);
        Run("wait 10");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // Combat stays stopped right after the scene loads and is running again thirty waits
        // later, when the eyelids show eyes_0.
        Assert.True(CombatManager.stopped);
        Run("wait 30");
        Assert.False(CombatManager.stopped);
        Assert.Equal("eyes_0", Get<Image>("Eyelids").sprite.name);
        Walk("W");
        // One W step from the origin moves the player 5 units along z.
        Assert.Equal(new Vector3(0, 0, 5), Player.transform.position);
    }

    [Fact]
    public void ContinueIsDisabledWithoutASaveAndLoadsTheSavedGame()
    {
        Run("wait 2");
        // Without a save, Continue shows its disabled sprite, and clicking it leaves the menu
        // scene (index 0) active.
        Assert.Equal("continue_no_save_cz", Get<Image>("ContinueButton").sprite.name);
        Run("point ContinueButton", "press Mouse0", "wait 20");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

        Tutorial();
        // This hp of 21 comes back as 30 after loading, so the hp at the moment of quitting is not
        // what gets restored.
        Player.GetComponent<PlayerCombatController>().hp = 21;
        Walk("A");
        Run("press Escape", "point PauseMainMenu", "press Mouse0", "wait 20");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("continue_cz", Get<Image>("ContinueButton").sprite.name);
        string log = Run("point ContinueButton", "press Mouse0", "wait 20");

        // The load logs clearing section 0. It restores z 30 and rotation 0, the bag, the
        // picked-up book with page 4 still missing, and a scene with no DialogEventTrigger left.
        Assert.Contains("LOG Clearing section 0", log);
        Assert.Equal(new Vector3(0, 0, 30), Player.transform.position);
        Assert.Equal(0, Player.targetRotation);
        Assert.Equal(30, Player.GetComponent<PlayerCombatController>().hp);
        Assert.Equal(new[] { "HolyWater", "Key", "Mold", "RottenFood" }, Bag);
        Assert.True(Get<BookControler>().pickedUp);
        Assert.False(Get<BookControler>().bookPages[4].pickedUp);
        Assert.Empty(Object.FindObjectsOfType<DialogEventTrigger>());

        Run("press Escape", "point PauseMainMenu", "press Mouse0", "wait 20", "hold Tab", "press I", "release Tab");
        log = Run("point ContinueButton", "press Mouse0", "wait 20");
        Assert.DoesNotContain("Exception", log);
        Assert.Equal(Vector3.zero, Player.transform.position);
        Assert.False(TutorialScript.drankBeer || Get<BagController>().pickedUp);
    }

    [Fact]
    public void LanguageChoiceTranslatesAndLastsToTheNextRun()
    {
        // A single click switches the menu texts and sprites from Czech to English.
        Run("wait 2", "point LanguageButton", "press Mouse0", "wait 2");
        Assert.Equal("English", Get<TextMeshProUGUI>("LanguageButton").text);
        Assert.Equal("Main menu", Get<TextMeshProUGUI>("Title").text);
        Assert.Equal("new_game_en", Get<Image>("NewGameButton").sprite.name);

        // Program.Start begins a new run. The English labels that follow show that the language
        // choice outlives the run.
        Program.Start();
        Run("wait 2");
        Assert.Equal("English", Get<TextMeshProUGUI>("LanguageButton").text);
        Assert.Equal("continue_no_save_en", Get<Image>("ContinueButton").sprite.name);
        NewGame();
        Walk("W");
        Assert.Equal("Finally! Take me with you.", Get<TextMeshProUGUI>("DialogText").text);
        Assert.Equal("Cat", Get<TextMeshProUGUI>("CatName").text);
        Space(2);
        // Q with eight waits turns the view to the bag, so Beer(Clone) can be pointed at to show
        // its English name and description.
        Run("press Q", "wait 8", "point Beer(Clone)", "wait 1");
        Assert.Equal("Beer", Get<TextMeshProUGUI>("ItemName").text);
        Assert.Equal("A cold beer.", Get<TextMeshProUGUI>("ItemDescription").text);
    }

    [Fact]
    public void ExitEndsTheProgramAndTabWithIDeletesTheSave()
    {
        File.WriteAllText(Save, "{}");
        string log = Run("hold Tab", "press I", "release Tab", "wait 1");
        Assert.Contains("LOG Save deleated", log);
        Assert.False(File.Exists(Save));

        Run("point ExitButton", "press Mouse0");
        Assert.True(Program.Quit);
    }
}
