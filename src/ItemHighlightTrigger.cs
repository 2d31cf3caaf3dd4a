/*
 * Highlights an item in the bag when something enters this trigger. On exit it stops the highlight
 * and disables itself, so the trigger works only once.
 */
using UnityEngine;

public class ItemHighlightTrigger : MonoBehaviour
{
    [SerializeField] private ItemSO itemToHighlight;

    private void OnTriggerEnter(Collider other)
    {
        // Trigger messages reach disabled components too.
        if (!enabled) return;
        FindObjectOfType<BagController>().HighlightItem(itemToHighlight);
    }

    private void OnTriggerExit(Collider other)
    {
        FindObjectOfType<BagController>().StopHighlightItem(itemToHighlight);
        enabled = false;
    }   
}
