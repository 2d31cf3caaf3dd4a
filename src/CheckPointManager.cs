/*
 * Restores and persists game state. LoadLastCheckpoit rewinds to the CheckPoint last registered in
 * lc, or reloads the scene when none exists. SaveGame writes player state, bag item indices and
 * the section index through SaveSystem. LoadGame applies saved data at startup, but only when a
 * GameLoadMassanger object marks that a save should load. That load restores player, bag and book
 * state and disables already cleared sections.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckPointManager : MonoBehaviour
{
    /// <summary>
    /// Set by CheckPoint when triggered; null means no checkpoint was reached in this scene.
    /// </summary>
    public CheckPoint lc;
    [SerializeField] private ItemReference itemReference;
    public int lastSection;
    /// <summary>
    /// Indexed by section number; ClearSection expects an entry for every index below a loaded
    /// lastSection.
    /// </summary>
    [SerializeField] private GameObject[] sectionReferences;

    private void Start() {
        GameLoadMassanger glm = FindAnyObjectByType<GameLoadMassanger>();
        if (glm != null) {
            // Destroying the messenger makes the save load happen only once for the object that
            // requested it.
            Destroy(glm.gameObject);
            LoadGame();
        }
    }

    private void Update() {
        
    }

    public void LoadLastCheckpoit() {

        if (lc == null) {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            return;
        }

        //died in battle
        CombatManager c =  FindObjectOfType<CombatManager>();
        // A death during combat leaves the fight running, so it is cleared before the player is
        // moved.
        if (c.enemy) c.ClearFight();
        
        c.HideDeathScreen();
        c.playerController.UnlockLook();

        //player positions
        c.playerController.transform.position = lc.playerPosition * 5f;
        c.playerController.transform.rotation = lc.playerRotation;
        c.playerController.targetRotation = lc.playerRotationFloat;
        c.playerController.targetPos = lc.playerPosition;
        c.playerController.lastTargetPos = lc.playerPosition;

        //stats
        c.player.hp = lc.playerHP;
        c.playerHealthDisplay.UpdateDisplay(c.player);
        
        //items
        foreach (ItemInBag item in FindObjectsOfType<ItemInBag>()) {
            // Current bag contents are removed first so the checkpoint list replaces them rather
            // than adding to them.
            Destroy(item.gameObject);
        }

        BagController b = FindObjectOfType<BagController>();
        foreach (var it in lc.items) {
            //loading items
            b.AddItem(it, true);
        }


        //beacon
        Destroy(lc.partActive);
        // The inactive partRef stays untouched, so this respawn works again on every later reload.
        GameObject obj = Instantiate(lc.partRef);
        lc.partActive = obj;
        lc.partActive.SetActive(true);

        FindObjectOfType<BlinkController>().OpenEyes();

    }

    public void SaveGame() {
        Debug.Log("Game Saved");
        CombatManager c = FindObjectOfType<CombatManager>();

        // Only item indices from itemReference are passed to SaveSystem, not the ItemSO objects.
        int[] items = itemReference.GetItemIndexList(); 
        //spells aren't needed here, spells are saved directly after they are aquired

        SaveSystem.SaveGame(c, items, lastSection);
    }

    public void LoadGame() {
        SaveData data = SaveSystem.LoadSave();
        if (data == null) return;

        TutorialScript.drankBeer = true; //since working with saves
        
        CombatManager c =  FindObjectOfType<CombatManager>();
        //player positions
        c.playerController.targetPos.x = data.playerPosition[0];
        c.playerController.targetPos.y = data.playerPosition[1];
        c.playerController.targetPos.z = data.playerPosition[2];
        c.playerController.lastTargetPos = c.playerController.targetPos;
        // The stored rotation counts quarter turns: a value of 2 gives 180 degrees.
        c.playerController.transform.position = c.playerController.targetPos * 5f;
        c.playerController.targetRotation = data.playerRotation;
        c.playerController.transform.rotation = Quaternion.Euler(0f,data.playerRotation*90f, 0f);

        //stats
        c.player.hp = data.playerHealth;
        c.playerHealthDisplay.UpdateDisplay(c.player);
        
        //get Bag
        c.playerController.bag.pickedUp = data.pickedUpBag;
        //items
        if (data.pickedUpBag) { 
            var itemSOs = itemReference.GetItemList(data.items);
            foreach (ItemSO so in itemSOs) {
                c.playerController.bag.AddItem(so, true);
            }
            c.playerController.bag.ActivateBag();
        }

        //get Book
        c.book.pickedUp = data.pickedUpBook;
        if (data.pickedUpBook) { 
            // Assumes the saved pickedPages and notedPages arrays are at least as long as
            // bookPages.
            for (int i = 0; i < c.book.bookPages.Length; i++) {
                c.book.bookPages[i].pickedUp = data.pickedPages[i]; 
                c.book.bookPages[i].noted = data.notedPages[i]; 
            }
            c.book.ActivateBook();
        }

        lastSection = data.lastSection;
        // With lastSection 3, sections 0, 1 and 2 are cleared and section 3 stays live.
        for (int i = 0; i < lastSection; i++) { //not clearing last one for ambushes etc
            ClearSection(i);
        }
    }
    private void ClearSection(int index) {

        Debug.Log("Clearing section " + index);

        GameObject sectionObj = sectionReferences[index];
        // Only direct children are checked; nested objects follow their parent's active state.
        for (int i = 0; i < sectionObj.transform.childCount; i++) {
            //deactivating all children, excluding doors
            GameObject obj = sectionObj.transform.GetChild(i).gameObject;
            if (!obj.GetComponent<Door>()) 
                obj.SetActive(false);
        }
    }

}
