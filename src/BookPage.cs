/*
 * Holds the serialized data for one book page and chooses which sprites to show for it. An intact
 * or torn page sprite is picked by pickup state, and a note sprite is picked in the language
 * stored in PlayerPrefs once the page is noted.
 */
using UnityEngine;

[System.Serializable]
public class BookPage
{
    /// <summary>
    /// Defaults to true, so a page counts as intact until pickup state is loaded or assigned.
    /// </summary>
    [HideInInspector] public bool pickedUp = true;

    public Sprite page;
    public Sprite tornPage;
    
    public bool noted;
    
    public Sprite noteCZ;
    public Sprite noteENG;

    public Sprite GetPage() {
        if (pickedUp)
            return page;
        else
            return tornPage;
    }
    /// <summary>
    /// Gives a note only for a page that is both picked up and noted; every other case returns
    /// null.
    /// </summary>
    public Sprite GetNote() {
        if (pickedUp && noted){
            string lang = PlayerPrefs.GetString("language");
            if (lang == "cz") return noteCZ;
            if (lang == "en") return noteENG;
            // Any stored language other than "cz" or "en", including a missing key, logs an error
            // and shows no note.
            Debug.LogError("Wrong Language in book notes");
            return null;
        }
            
        else
            return null;
    }
}
