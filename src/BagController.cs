/*
 * Runs the bag view. It opens and closes the bag with sounds as player.lookDir enters or leaves 0,
 * and raycasts the mouse through bagCam to hover items that are direct children of bagCenter. It
 * shows the hovered item's localized text, and a left click passes that item to
 * itemHoldingControler. AddItem and AddItemAt spawn item prefabs under bagCenter and set
 * justPlaced, so the next Update skips hover and click handling. HighlightItem and
 * StopHighlightItem keep a list of item types whose spawned copies are highlighted. The loop sound
 * is cut while CombatManager.stopped is true.
 */
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using FMOD.Studio;
using TMPro;

public class BagController : MonoBehaviour
{
    public EventReference bagOpenEvent;
    private EventInstance bagOpen;

    public EventReference bagCloseEvent;
    private EventInstance bagClose;

    public EventReference bagloopEvent;
    private EventInstance bagloop;

    public EventReference item_Pickup_Event;
    public EventReference item_Hover_Event;
    public EventReference item_Select_Event;
    public EventReference item_Drop_Event;

    [Space]
    [SerializeField]
    private float bagSize = 5;

    /// <summary>
    /// May hold the same type more than once; StopHighlightItem removes every copy.
    /// </summary>
    private List<ItemSO> itemsToHighlight = new List<ItemSO>();

    [SerializeField]
    private Camera bagCam;
    [SerializeField]
    private ItemHoldingControler itemHoldingControler;

    private PlayerController player;
    private CombatManager cm;

    [SerializeField]
    private Transform bagCenter;
    [SerializeField]
    private GameObject bagParent;
    [SerializeField]
    private GameObject controlsTip;

    [Space]
    [SerializeField]
    private GameObject descriptionObj;
    [SerializeField]
    private TextMeshProUGUI nameText;
    [SerializeField]
    private TextMeshProUGUI descriptionText;

    public event System.EventHandler OnBagPickup;

    private void Start()
    {
        descriptionObj.SetActive(false);
        player = FindObjectOfType<PlayerController>();
        bagOpen = RuntimeManager.CreateInstance(bagOpenEvent);
        bagClose = RuntimeManager.CreateInstance(bagCloseEvent);
        bagloop = RuntimeManager.CreateInstance(bagloopEvent);
        cm = FindObjectOfType<CombatManager>();

        // The bag and its control tip start visible only if pickedUp was already set, for example
        // in the inspector.
        controlsTip.SetActive(pickedUp);
        bagParent.SetActive(pickedUp);
    }

    /// <summary>
    /// Releases the three long-lived instances; one-shots are released right after they start in
    /// PlayOneShot.
    /// </summary>
    private void OnDestroy()
    {
        bagOpen.release();
        bagClose.release();
        bagloop.release();
    }

    /// <summary>
    /// Item under the cursor, raised forward and flagged with stop; null when nothing is hovered.
    /// </summary>
    private ItemInBag selectedItem;

    /// <summary>
    /// Set on each spawn so that the following frame does not hover or pick up straight away.
    /// </summary>
    private bool justPlaced;
    public bool pickedUp;

    /// <summary>
    /// Lets the open and close sounds fire once per change of lookDir rather than every frame.
    /// </summary>
    private bool opened;
    private ItemInBag hoveredItem;
    /// <summary>
    /// Ensures bagloop is started or stopped only when its state changes.
    /// </summary>
    private bool loopPlaying;

    private void Update()
    {
        if(player.lookDir == 0 && !opened)
        {
            OpenBag();
        }
        if(player.lookDir != 0 && opened)
        {
            CloseBag();
        }

        // Hover and click are skipped while an item is held, right after a placement, or while
        // looking away. justPlaced is cleared here, so that skip lasts one frame.
        if (itemHoldingControler.item || justPlaced ||player.lookDir != 0)
        {
            justPlaced = false;
            return;
        }

        Vector3 screenPos = Input.mousePosition;
        screenPos.z = -10;
        screenPos = bagCam.ScreenToWorldPoint(screenPos);

        Ray ray = bagCam.ScreenPointToRay(Input.mousePosition);

        // The loop is cut instantly while combat is stopped, and it restarts as soon as play
        // resumes.
        if (CombatManager.stopped && loopPlaying)
        {
            bagloop.stop(STOP_MODE.IMMEDIATE);
            loopPlaying = false;
        }
        else if(!CombatManager.stopped && !loopPlaying)
        {
            bagloop.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
            bagloop.start();
            loopPlaying = true;
        }

        // A hover needs running play and a hit within 5 units on the InventoryItem layer. The hit
        // must carry ItemInBag and be a direct child of bagCenter.
        if (!CombatManager.stopped && Physics.Raycast(ray, out RaycastHit hit, 5, LayerMask.GetMask("InventoryItem"))
            && hit.collider.gameObject.GetComponent<ItemInBag>()
            && hit.collider.transform.parent == bagCenter)
        {
            ItemInBag item = hit.collider.gameObject.GetComponent<ItemInBag>();
            if(selectedItem == null)
            {
                selectedItem = item;
            }
            else if(item != selectedItem)
            {
                selectedItem.stop = false;
                selectedItem.sr.sortingOrder = 0;
                selectedItem = item;
            }
            // Sorting order 5 and local z -0.02 draw the hovered item above the others; its scale
            // is reset to one.
            selectedItem.stop = true;
            selectedItem.sr.sortingOrder = 5;
            Vector3 p = selectedItem.transform.localPosition;
            p.z = -0.02f;
            selectedItem.transform.localPosition = p;
            selectedItem.transform.localScale = Vector3.one;
            showDescription(item);
        }
        else if(selectedItem != null)
        {
            selectedItem.stop = false;
            selectedItem.sr.sortingOrder = 0;
            selectedItem = null;
            descriptionObj.SetActive(false);
        }
        else
        {
            hoveredItem = null;
        }

        // A click hands the hovered item to itemHoldingControler with the select sound and drops
        // the selection.
        if(Input.GetKeyDown(KeyCode.Mouse0) && selectedItem && !justPlaced)
        {
            PlayOneShot(item_Select_Event);
            descriptionObj.SetActive(false);
            itemHoldingControler.HoldItem(selectedItem);
            selectedItem = null;
        }

        justPlaced = false;
    }

    private void OpenBag()
    {
        opened = true;
        bagOpen.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        bagOpen.start();
        bagloop.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        bagloop.start();
        loopPlaying = true;
    }

    private void CloseBag()
    {
        opened = false;
        bagClose.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        bagClose.start();
        bagloop.stop(STOP_MODE.ALLOWFADEOUT);
        loopPlaying = false;
    }

    private void showDescription(ItemInBag item)
    {
        // The hover sound plays only when the item differs from the last one described.
        if(item != hoveredItem)
        {
            PlayOneShot(item_Hover_Event);
        }
        hoveredItem = item;
        descriptionObj.SetActive(true);
        // Texts are chosen between the item's two language variants by LanguageHelper.Select.
        nameText.text = LanguageHelper.Select(item.itemSO.itemName, item.itemSO.itemNameEN);
        descriptionText.text = LanguageHelper.Select(item.itemSO.description, item.itemSO.descriptionEN);
        descriptionObj.transform.position = item.transform.position;
    }

    public void AddItem(ItemSO itemSO, bool silent = false)
    {
        if(!silent)
            PlayOneShot(item_Pickup_Event);

        // The random direction is bagCenter's up turned by a random angle about its local z,
        // scaled by a length of 0..bagSize. For example, 90° and 2 give a point 2 units along
        // bagCenter's local -x.
        Vector3 rndV = bagCenter.rotation * Quaternion.Euler(0, 0, Random.Range(0f, 360f)) * Vector3.up;
        rndV.Normalize();
        Vector3 offset = rndV * Random.Range(0, bagSize);

        Vector3 pos = bagCenter.position + offset;
        GameObject go = Instantiate(itemSO.constantRefs.uiPrefab, pos, bagCenter.rotation, bagCenter);
        go.GetComponent<ItemInBag>().itemSO = itemSO;
        justPlaced = true;
        // Matching is by ItemSO reference; one match is enough to highlight the new copy.
        foreach (ItemSO s in itemsToHighlight)
        {
            if(itemSO == s)
            {
                go.GetComponent<ItemInBag>().Highlight(true);
                break;
            }
        }
    }

    public void AddItemAt(ItemSO itemSO, Vector3 hitPos)
    {
        PlayOneShot(item_Drop_Event);

        Vector3 localPos = bagCenter.worldToLocalMatrix * hitPos;
        localPos.z = 0;

        // Unlike AddItem, the item is spawned exactly at the given world point.
        GameObject go = Instantiate(itemSO.constantRefs.uiPrefab, hitPos, bagCenter.rotation, bagCenter);
        go.GetComponent<ItemInBag>().itemSO = itemSO;
        justPlaced = true;
        foreach (ItemSO s in itemsToHighlight)
        {
            if (itemSO == s)
            {
                go.GetComponent<ItemInBag>().Highlight(true);
                break;
            }
        }
    }

    public void ActivateBag()
    {
        pickedUp = true;
        bagParent.SetActive(true);
        controlsTip.SetActive(true);
        OnBagPickup?.Invoke(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// lookDir 2 hides the bag visuals; any other value shows them, regardless of pickedUp.
    /// </summary>
    public void HideVisuals(int lookDir)
    {
        if(lookDir == 2)
        {
            bagParent.SetActive(false);
        }
        else
        {
            bagParent.SetActive(true);
        }        
    }

    /// <summary>
    /// The type is added even if already listed. Of the items already in the bag, only the first
    /// match among all children of this object is highlighted; later copies are highlighted when
    /// spawned.
    /// </summary>
    public void HighlightItem(ItemSO itemToHighlight)
    {
        itemsToHighlight.Add(itemToHighlight);
        ItemInBag[] itemsInbag = GetComponentsInChildren<ItemInBag>();
        foreach (ItemInBag item in itemsInbag)
        {
            if (item.itemSO == itemToHighlight)
            {
                item.Highlight(true);
                break;
            }
        }
    }

    /// <summary>
    /// Every matching item is unhighlighted, and the loop removes every duplicate list entry.
    /// </summary>
    public void StopHighlightItem(ItemSO itemToHighlight)
    {
        ItemInBag[] itemsInbag = GetComponentsInChildren<ItemInBag>();
        foreach (ItemInBag item in itemsInbag)
        {
            if (item.itemSO == itemToHighlight)
            {
                item.Highlight(false);
            }
        }

        while(itemsToHighlight.Contains(itemToHighlight))
        {
            itemsToHighlight.Remove(itemToHighlight);
        }
    }

    /// <summary>
    /// Releasing straight after start lets FMOD free the instance once it finishes playing.
    /// </summary>
    private void PlayOneShot(EventReference eventReference)
    {
        EventInstance instance = RuntimeManager.CreateInstance(eventReference);
        instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        instance.start();
        instance.release();
    }
}
