/*
 * Static helpers that pick the Czech or English variant of a string or sprite from the language
 * preference. A missing or unknown value returns the Czech one.
 */
using UnityEngine;

public class LanguageHelper
{

    public static string Select(string cz, string en)
    {
        switch (PlayerPrefs.GetString("language"))
        {
            case "cz":
                return cz;
            case "en":
                return en;
            default:
                return cz;
        }
    }
    
    public static Sprite SelectIMG(Sprite cz, Sprite en)
    {
        switch (PlayerPrefs.GetString("language"))
        {
            case "cz":
                return cz;
            case "en":
                return en;
            default:
                return cz;
        }
    }

}
