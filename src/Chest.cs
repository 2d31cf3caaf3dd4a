/*
 * Plays a chest-opening sprite sequence once UnlockChest is called. After the last frame it spawns
 * a world object for each stored item at the chest's position and destroys the chest. UnlockChest
 * starts the sequence and plays the opening sound; Update then advances OpenChest every frame.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class Chest : MonoBehaviour
{
    [SerializeField] private SpriteRenderer sr;
    [SerializeField] private Sprite[] sprites;
    [SerializeField] private float openTime = 1f;
    [SerializeField] private ItemSO[] itemsInside;
    [HideInInspector] public bool oppening;
    /// <summary>
    /// Index of the sprite currently shown; sprites[0] is the starting frame and is never assigned
    /// here.
    /// </summary>
    int usedFrames = 0;
    float openT = 0;

    public EventReference openSFXEvent;

    private void Update() {
        if (oppening) { //thrown open by orb
            OpenChest();
        }
    }

    private void OpenChest() {
        openT += Time.deltaTime;

        // Each frame lasts openTime divided by the sprite count: 1 s and 4 sprites give 0.25 s per
        // frame.
        if (openT >= openTime/sprites.Length) {
            usedFrames++;
            openT = 0f;

            // With 4 sprites, frames 1 to 3 show at 0.25, 0.5 and 0.75 s; the fourth tick spawns
            // items and removes the chest.
            if (usedFrames == sprites.Length) { //ending animation
                //spawn items
                for (int i = 0; i < itemsInside.Length; i++) {
                    GameObject itemObj = Instantiate(itemsInside[i].constantRefs.worldPrefab, transform.position, Quaternion.identity);
                    // Each spawned world object is told which ItemSO it carries, so one prefab can
                    // stand for many items.
                    itemObj.GetComponent<ItemWorld>().itemSO = itemsInside[i];
                }

                
                //remove opener
                enabled = false;
                Destroy(gameObject);
                return;
            }
            sr.sprite = sprites[usedFrames];
        }
    }

    public void UnlockChest() {
        oppening = true;

        EventInstance openSFX = RuntimeManager.CreateInstance(openSFXEvent);
        openSFX.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
        openSFX.start();
        openSFX.release();
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.green;
        // Marks a small sphere 1.5 units in front of the chest and 1 unit up.
        Gizmos.DrawWireSphere(transform.position + transform.forward * 1.5f + Vector3.up, 0.2f);
    }
}
