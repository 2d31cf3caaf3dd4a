using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in holds static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example program as `dotnet run --project example` does, with its own save folder and
/// fresh static state, as a new run of the game has, and drives it with the example's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly StringWriter log = new StringWriter();
    readonly TextWriter stdout = Console.Out;
    protected readonly string data = Directory.CreateTempSubdirectory().FullName;

    /// <summary>The game's static fields as a new run starts with them.</summary>
    static readonly (FieldInfo, object)[] firstValues = typeof(CombatManager).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => (f, f.GetValue(null))).ToArray();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        foreach (var (field, value) in firstValues) field.SetValue(null, value);
        Console.SetOut(log);
        UnityEngine.Random.InitState(7);
        Program.Start();
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    protected string Run(params string[] commands) => Heard(() =>
    {
        foreach (var c in commands) Program.Run(c);
    });

    protected string Heard(Action act)
    {
        int from = log.GetStringBuilder().Length;
        act();
        return log.ToString()[from..];
    }

    protected void NewGame() => Run("point NewGameButton", "press Mouse0", "wait 40");
    protected string Walk(params string[] keys) => Run(keys.SelectMany(k => new[] { "press " + k, "wait 30" }).ToArray());
    protected string Space(int times) => Run(Enumerable.Repeat("press Space", times).ToArray());

    /// <summary>Looks at the bag, takes the item and looks ahead again.</summary>
    protected string Take(string item) => Run("press Q", "wait 8", "point " + item + "(Clone)", "press Mouse0", "press E", "wait 8");
    protected string UseOn(string target) => Run("point " + target, "press Mouse0");

    protected void PickUpBagAndBook()
    {
        Walk("W");
        Space(2);
        Walk("W");
        Space(1);
    }

    /// <summary>From the book past the beer dialog, the beer and the door to the checkpoint.</summary>
    protected void ThroughTheDoor()
    {
        Walk("W");
        Space(1);
        Take("Beer");
        UseOn("CharacterTarget");
        Space(2);
        Walk("W");
        Take("Key");
        UseOn("Door");
        Run("wait 40");
        Walk("W", "W");
    }

    protected void Tutorial()
    {
        NewGame();
        PickUpBagAndBook();
        ThroughTheDoor();
    }

    /// <summary>
    /// Starts a new game and a fight by calling EnterCombat with the named enemy of the first section,
    /// a hidden one shown first.
    /// </summary>
    protected T Engage<T>(string name) where T : Enemy
    {
        NewGame();
        var section = Get<Transform>("Section1");
        var enemy = Enumerable.Range(0, section.childCount).Select(section.GetChild).First(t => t.name == name).GetComponent<T>();
        enemy.gameObject.SetActive(true);
        Fight.EnterCombat(enemy);
        Run("wait 1");
        return enemy;
    }

    /// <summary>The names of the items in the bag, sorted.</summary>
    protected static string[] Bag => Object.FindObjectsOfType<ItemInBag>().Select(i => i.itemSO.name).OrderBy(n => n).ToArray();
    protected static bool Active(string name) => Object.FindObjectsOfType<Transform>().Any(t => t.name == name);
    protected static StatusNames[] Statuses(StatusManager sm) => sm.statuses.Select(s => s.statusName).ToArray();
    protected static string Said => Get<TMPro.TextMeshProUGUI>("DialogText").text;
    protected static PlayerCombatController Me => Get<PlayerCombatController>();
    protected static PlayerController Player => Get<PlayerController>();
    protected static CombatManager Fight => Get<CombatManager>();

    protected static T Get<T>(string name = null) where T : Component =>
        Object.FindObjectsOfType<T>().First(c => name == null || c.name == name);

    public void Dispose()
    {
        Console.SetOut(stdout);
        Directory.Delete(data, true);
    }
}
