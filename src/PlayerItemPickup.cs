/*
 * Collects world items whose collider enters this trigger, choosing by the item's ItemSO. The bag
 * item activates the bag and fills it with its contents, the book item activates the book, torn
 * pages go into the book, and anything else goes into the bag. Any attached dialog is then started
 * and the world object destroyed.
 */
using UnityEngine;
using FMODUnity;

public class PlayerItemPickup : MonoBehaviour
{

    public EventReference bagPickupEvent;
    public EventReference bookPickupEvent;

    [SerializeField] private BagController bag;
    [SerializeField] private BookControler book;
    [SerializeField] private ItemSO bagItem;
    [SerializeField] private ItemSO bookItem;

    void OnTriggerEnter(Collider other)
    {
        if (!other.GetComponent<ItemWorld>()) return;
        
        ItemWorld itemWorld = other.GetComponent<ItemWorld>();

        //bag
        if (itemWorld.itemSO == bagItem)
        {
            bag.ActivateBag();

            //play audio
            FMOD.Studio.EventInstance eventInstance = RuntimeManager.CreateInstance(bagPickupEvent);
            eventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
            eventInstance.start();
            // Releasing after start lets the sound play out and then free itself.
            eventInstance.release();

            // The BagItem on the same object lists the items placed into the newly activated bag.
            BagItem items = other.GetComponent<BagItem>();

            foreach (ItemSO item in items.itemsToAdd)
            {
                bag.AddItem(item, true);
            }
        }
        //book
        else if (itemWorld.itemSO == bookItem)
        {
            book.ActivateBook();

            //play audio
            FMOD.Studio.EventInstance eventInstance = RuntimeManager.CreateInstance(bookPickupEvent);
            eventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
            eventInstance.start();
            eventInstance.release();
        }
        //torn books
        else if (itemWorld.itemSO.tornPage)
        {
            book.AddPages(itemWorld.itemSO.tornPages);

            //play audio
            FMOD.Studio.EventInstance eventInstance = RuntimeManager.CreateInstance(bookPickupEvent);
            eventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
            eventInstance.start();
            eventInstance.release();
        }
        //normal items
        else
        {
            bag.AddItem(itemWorld.itemSO, false);
        }

        //dilaog
        DialogSO newDialog = itemWorld.itemSO.dialogToPlay;
        // Dialog runs in every branch, normal items included.
        if (newDialog != null)
        {
            DialogController dc = FindObjectOfType<DialogController>();
            dc.StartDialog(newDialog);
        }

        // The picked-up object is destroyed in every branch.
        Destroy(other.gameObject);
    }
}
