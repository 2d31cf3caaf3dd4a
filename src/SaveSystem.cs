/*
 * Writes and reads a single JSON save at persistentDataPath/save.txt. The SaveData constructor
 * takes a snapshot of player, bag, book and section state from CombatManager. SaveGame serializes
 * that snapshot with JsonUtility, and LoadSave turns the file back into a SaveData or returns
 * null.
 */
using UnityEngine;
using System.IO;
using System.Linq.Expressions;

[System.Serializable]
public class SaveData
{
    /// <summary>
    /// Holds the x, y and z of the controller's targetPos as three floats.
    /// </summary>
    public float[] playerPosition = new float[3];
    public float playerRotation;
    public float playerHealth;

    public bool pickedUpBag;
    public int[] items;

    public bool pickedUpBook;
    /// <summary>
    /// pickedPages and notedPages run parallel to book.bookPages: entry i belongs to page i, so
    /// their length follows the page count at save time.
    /// </summary>
    public bool[] pickedPages;
    public bool[] notedPages;

    public int lastSection;

    public SaveData(CombatManager cm, int[] _items, int _lastSection)
    {
        playerPosition[0] = cm.playerController.targetPos.x;
        playerPosition[1] = cm.playerController.targetPos.y;
        playerPosition[2] = cm.playerController.targetPos.z;
        playerRotation = cm.playerController.targetRotation;
        playerHealth = cm.player.hp;

        pickedUpBag = cm.playerController.bag.pickedUp;
        items = _items;

        pickedUpBook = cm.book.pickedUp;
        BookPage[] bp = cm.book.bookPages;
        pickedPages = new bool[bp.Length];
        notedPages = new bool[bp.Length];
        for (int i = 0; i < bp.Length; i++)
        {
            pickedPages[i] = bp[i].pickedUp;
            notedPages[i] = bp[i].noted;
        }

        lastSection = _lastSection;
    }
}

public static class SaveSystem
{
    public static void SaveGame(CombatManager cm, int[] _items, int _lastSection)
    {
        string path = Application.persistentDataPath + "/save.txt";

        SaveData data = new SaveData(cm, _items, _lastSection);

        File.WriteAllText(path, JsonUtility.ToJson(data));
    }

    public static SaveData LoadSave()
    {
        string path = Application.persistentDataPath + "/save.txt";
        if (File.Exists(path))
        {
            SaveData saveData = null;
            try
            {
                saveData = JsonUtility.FromJson<SaveData>(File.ReadAllText(path));
            }
            catch (System.ArgumentException)
            {
                Debug.LogError("Invalid save file at: " + path);
            }

            // Null comes back both for rejected JSON and, below, for a missing file, so callers
            // must check for it.
            return saveData;
        }
        else
        {
            Debug.LogError("No save file at: " + path);
            return null;
        }
    }

    public static bool CheckForSave()
    {
        string path = Application.persistentDataPath + "/save.txt";
        return File.Exists(path);
    }

    public static void ClearSaves()
    {
        // File.Delete raises no error when the file does not exist.
        File.Delete(Application.persistentDataPath + "/save.txt");
    }
}
