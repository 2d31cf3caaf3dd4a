/*
 * Creates every object of the menu in one pass. The title, the buttons and the fade are parented
 * to the camera's transform, and the camera carries the cursor component with its four cursor
 * sprites. Buttons come from one local helper, so they differ only in name, the function string
 * given to CustomButton, height and art. The continue button is kept in a variable so that
 * MainMenu receives it along with the Czech and English no-save sprites.
 */
using System;
using UnityEngine;
using static Build;

/// <summary>Scene 0, the main menu: buttons in front of the camera on the CustomUI layer.</summary>
public static class MenuScene
{
    public static void Build()
    {
        Console.Out.WriteLine("SCENE 0");
        Obj("TranslateManager").Add<TranslateManager>();

        var cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        var camera = cam.Add<Camera>();
        var cursor = Obj("Cursor", Obj("CursorHolder").transform).Spr("cursor_open");
        cam.Add<MainMenuCursor>(("cam", camera), ("cursoSR", cursor), ("cursorOpen", Sp("cursor_open")), ("cursorPoint", Sp("cursor_point")),
            ("cursorHold", Sp("cursor_hold")), ("cursorDrop", Sp("cursor_drop")));
        Obj("CustomUIController").Add<CustomUIController>(("cam", camera));

        var title = Obj("Title", cam.transform, At(400, 500, 5));
        title.Add<TranslateTextOnEnable>(("textMesh", title.Text("")), ("text", "Hlavní menu"), ("textEN", "Main menu"));

        // Art names a pair of sprites ending in _cz and _en that TranslateImgOnEnable switches
        // between. Null leaves the button without that image, as the language button does, which
        // shows text from LanguageButton instead.
        GameObject Button(string name, string function, float y, string art)
        {
            var b = Obj(name, cam.transform, At(400, y, 5), "CustomUI");
            b.Box(Px(200, 50, 5));
            b.Add<CustomButton>(("function", function));
            if (art != null) b.Add<TranslateImgOnEnable>(("imgSource", b.Img(art + "_cz")), ("sprite", Sp(art + "_cz")), ("spriteEN", Sp(art + "_en")));
            return b;
        }

        var continueButton = Button("ContinueButton", "LoadSavedGame", 320, "continue");
        Button("NewGameButton", "LoadGame", 380, "new_game");
        // LanguageButton is added after Button returns, so GetComponent finds the CustomButton the
        // helper already attached.
        var language = Button("LanguageButton", "SwitchLanguage", 260, null);
        language.Add<LanguageButton>(("buttonText", language.Text("")), ("czText", "Čeština"), ("enText", "English"),
            ("button", language.GetComponent<CustomButton>()));
        Button("ExitButton", "Exit", 200, "exit");

        Obj("MainMenu").Add<MainMenu>(("continueButton", continueButton), ("noSaveSprite", Sp("continue_no_save_cz")), ("noSaveSpriteEN", Sp("continue_no_save_en")));
        var fade = Obj("Fade", cam.transform, At(400, 300, 1));
        fade.Add<ScreenFade>(("fadeImage", fade.Img("black")), ("fadeOnStart", true));
        Obj("GameLoadMassanger").Add<GameLoadMassanger>();
    }
}
