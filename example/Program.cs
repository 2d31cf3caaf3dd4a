using System;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part of the engine: registers scene 0 (main menu) and scene 1 (the game), runs
/// frames of 1/30 s from typed commands, and prints what is logged, heard and seen, each line
/// prefixed by its frame number.
/// </summary>
public static class Program
{
    public static int Frame;
    public static bool Quit;

    public static void Main()
    {
        Console.SetOut(new FrameWriter(Console.Out));
        Start();
        string line;
        while (!Quit && (line = Console.In.ReadLine()) != null) Run(line);
    }

    /// <summary>Registers both scenes and loads the main menu.</summary>
    public static void Start()
    {
        Frame = 0;
        Quit = false;
        Application.quitting -= Stop;
        Application.quitting += Stop;
        EngineHost.RegisterScene(0, MenuScene.Build);
        EngineHost.RegisterScene(1, GameScene.Build);
        EngineHost.LoadFirstScene(0);
    }

    static void Stop() => Quit = true;

    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "":
                return;
            case "wait":
                Step(int.Parse(arg));
                break;
            case "press":
                EngineHost.Press(Key(arg));
                Step(1);
                EngineHost.Release(Key(arg));
                Step(1);
                break;
            case "hold":
                EngineHost.Press(Key(arg));
                break;
            case "release":
                EngineHost.Release(Key(arg));
                break;
            case "point":
                Point(arg);
                break;
            case "mouse":
                string[] xy = arg.Split(' ');
                EngineHost.SetMouse(new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0));
                break;
            case "show":
                Show();
                break;
            case "quit":
                Quit = true;
                break;
            default:
                if (!words[0].StartsWith("#")) Console.Out.WriteLine("ERROR unknown command: " + line);
                break;
        }
    }

    static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);

    static void Step(int frames)
    {
        for (int i = 0; i < frames && !Quit; i++)
        {
            Frame++;
            EngineHost.RunFrame();
            GameScene.Follow();
        }
    }

    /// <summary>Puts the mouse on the pixel where the main camera sees the active object of that name.</summary>
    static void Point(string name)
    {
        var target = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name);
        Vector3 pixel = target == null ? default : Camera.main.WorldToScreenPoint(target.position);
        if (target == null || pixel.z <= 0)
            Console.Out.WriteLine("ERROR no active object in view named " + name);
        else
            EngineHost.SetMouse(new Vector3(pixel.x, pixel.y, 0));
    }

    /// <summary>What the screen shows: enabled texts, and enabled images and sprites that have a sprite.</summary>
    static void Show()
    {
        foreach (var t in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.enabled))
            Console.Out.WriteLine($"TEXT {t.name}: {t.text}");
        foreach (var i in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.enabled && i.sprite != null))
            Console.Out.WriteLine($"IMAGE {i.name}: {i.sprite.name}");
        foreach (var s in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(s => s.enabled && s.sprite != null))
            Console.Out.WriteLine($"SPRITE {s.name}: {s.sprite.name}");
    }

    class FrameWriter : TextWriter
    {
        readonly TextWriter inner;
        public FrameWriter(TextWriter inner) { this.inner = inner; }
        public override Encoding Encoding => inner.Encoding;
        public override void Write(char value) => inner.Write(value);
        public override void WriteLine(string value) => inner.WriteLine($"[{Frame}] {value}");
    }
}
