/*
 * Highlights the key that the parent Door needs in the bag while something is inside this trigger.
 * The highlight is removed on exit, on disable and when the door unlocks, after which the trigger
 * deactivates itself.
 */
using System;
using UnityEngine;

public class DoorTrigger : MonoBehaviour
{
    Door door;
    [SerializeField] ItemSO[] keys;

    private void Start()
    {
        door = GetComponentInParent<Door>();
        door.OnDoorUnlocked += ProcessUnlockedDoors;
    }

    private void ProcessUnlockedDoors(object sender, EventArgs e)
    {
        // keys is indexed from the first key type, so its first entry must match ItemType.key1.
        FindObjectOfType<BagController>().StopHighlightItem(keys[door.kyeNeeded - ItemType.key1]);
        gameObject.SetActive(false);
    }

    private void OnTriggerEnter(Collider other)
    {
        FindObjectOfType<BagController>().HighlightItem(keys[door.kyeNeeded - ItemType.key1]);
    }

    private void OnTriggerExit(Collider other)
    {
        FindObjectOfType<BagController>().StopHighlightItem(keys[door.kyeNeeded - ItemType.key1]);
    }

    private void OnDisable()
    {
        // Skipped when the component is disabled before Start has found the door, or when no
        // BagController is present.
        if (door == null || FindObjectOfType<BagController>() == null)
        {
            return;
        }
        FindObjectOfType<BagController>().StopHighlightItem(keys[door.kyeNeeded - ItemType.key1]);
        Debug.Log("Hide key");
    }
}
