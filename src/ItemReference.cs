/*
 * Converts bag items to indexes into the itemReferences array and back again, so that item lists
 * can be stored as integers.
 */
using UnityEngine;

public class ItemReference : MonoBehaviour
{
    [SerializeField] private ItemSO[] itemReferences;

    public int[] GetItemIndexList()
    {
        var items = FindObjectsOfType<ItemInBag>();
        int[] itemIndexes = new int[items.Length];

        for (int i = 0; i < items.Length; i++)
        {
            var item = items[i];
            for (int j = 0; j < itemReferences.Length; j++)
            {
                if (item.itemSO == itemReferences[j])
                {
                    // An item whose ItemSO is not in the array keeps the default index 0, so it
                    // maps back to the first reference.
                    itemIndexes[i] = j;
                    break;
                }
            }
        }
        return itemIndexes;
    }

    public ItemSO[] GetItemList(int[] itemIndexes)
    {
        ItemSO[] outItems = new ItemSO[itemIndexes.Length];
        for (int i = 0; i < outItems.Length; i++)
        {
            // Each index must be within itemReferences, or the lookup throws.
            outItems[i] = itemReferences[itemIndexes[i]];
        }

        return outItems;
    }
}
