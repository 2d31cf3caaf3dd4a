using System;
using UnityEngine;

/// <summary>
/// Highlights the key this door needs in the bag while the player stands inside the trigger.
/// </summary>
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
        // keys is indexed by the ItemType value minus two, so its first entry must match the
        // ItemType whose value is 2.
        FindObjectOfType<BagController>().StopHighlightItem(keys[(int)door.kyeNeeded - 2]);
        gameObject.SetActive(false);
    }

    private void OnTriggerEnter(Collider other)
    {
        FindObjectOfType<BagController>().HighlightItem(keys[(int)door.kyeNeeded - 2]);
    }

    private void OnTriggerExit(Collider other)
    {
        FindObjectOfType<BagController>().StopHighlightItem(keys[(int)door.kyeNeeded - 2]);
    }

    /// <summary>
    /// Also guards against the door or bag already being gone when the scene unloads.
    /// </summary>
    private void OnDisable()
    {
        if (door == null || FindObjectOfType<BagController>() == null)
        {
            return;
        }
        FindObjectOfType<BagController>().StopHighlightItem(keys[(int)door.kyeNeeded - 2]);
        Debug.Log("Hide key");
    }
}
