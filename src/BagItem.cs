/*
 * Holds the item types this object adds to the bag.
 */
using UnityEngine;

public class BagItem : MonoBehaviour
{
    public ItemSO[] itemsToAdd;
}
