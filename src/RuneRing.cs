/*
 * Runs a spinning ring of runes and bag items that the player clicks to choose spell ingredients,
 * and casts the chosen spell. Each frame Update turns and lays out the ring, grows the hovered
 * entry, and turns clicks into rune toggles or item pickups. With three or more ingredients, Space
 * passes spellIngredients to Spells.TryToCast and then to CombatManager.CastSpell. AddIngredient
 * and RemoveIngredient keep spellIngredients in step with rune selections and play FMOD feedback
 * based on Spells.OnRightPath. OnEnable finds the ItemHoldingControler that Update, CloseRing and
 * OnDisable rely on, and disabling the ring hands back bag items and clears the selection.
 */
using System.Collections.Generic;
using UnityEngine;
using FMOD.Studio;
using FMODUnity;

public class RuneRing : MonoBehaviour
{
    public EventReference selectRuneCorrectEvent;
    public EventReference selectRuneWrongEvent;
    /// <summary>
    /// Created once in Start and released in OnDestroy, this one instance is restarted for every
    /// wrong pick, whereas each correct pick creates and releases a new instance.
    /// </summary>
    EventInstance selectRuneWrong;

    public EventReference spellReadySFXEvent;
    EventInstance spellReadySFX;
    public EventReference hover_Rune_Event;
    public EventReference deselect_Rune_Event;
    public EventReference open_Rune_Ring_Event;


    [Space]
    [SerializeField] private List<Transform> items = new List<Transform>();
    [SerializeField] private Transform emptyItem;
    Spells spells = new Spells();

    [Space]
    [SerializeField] private float distance = 1.3f;
    [SerializeField] private float rotSpeed = 30f;
    [SerializeField] private Transform ringParent;

    [Space]
    [SerializeField] private float scaleSpeed = 1f;
    [SerializeField] private float scaleMax = 1.2f;

    [SerializeField] private PlayerController player;
    [SerializeField] private CombatManager cm;
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject readySpellObj; 
    [SerializeField] private GameObject itemTerget;

    /// <summary>
    /// Ingredients in the order picked, though Spells compares them as a set. AddIngredient fills
    /// it, RemoveIngredient shrinks it and CloseRing empties it.
    /// </summary>
    [HideInInspector] public List<SpellIngredient> spellIngredients = new List<SpellIngredient>();
    ItemHoldingControler holdControler;


    /// <summary>
    /// Set when an item is dropped onto the ring and cleared on mouse release, so the press that
    /// placed an item cannot also toggle a rune or pick an item up.
    /// </summary>
    bool justAddedItem;
    Transform hoveredRune;
    /// <summary>
    /// The rune toggled most recently during the current press; it stops a held button from
    /// flipping the same rune every frame, while a drag still toggles each new rune once.
    /// </summary>
    RuneItem lastChangedRune;
    /// <summary>
    /// Driven by CombatManager hold and drop events; while true, hovering plays no sound and no
    /// entry grows.
    /// </summary>
    bool highlighted;

    void Start()
    {
        cm.OnCombatItemHold += HighlightOn;
        cm.OnCombatItemDrop += HighlightOff;
        selectRuneWrong = RuntimeManager.CreateInstance(selectRuneWrongEvent);

        spellReadySFX = RuntimeManager.CreateInstance(spellReadySFXEvent);
        readySpellObj.SetActive(false);
    }

    void OnDestroy()
    {
        selectRuneWrong.release();
        spellReadySFX.release();
    }

    void TargetOn(object sender, System.EventArgs e)
    {
        itemTerget.SetActive(true);
    }
    void TargetOff(object sender, System.EventArgs e)
    {
        itemTerget.SetActive(false);
    }
    float rotT;
    void Update()
    {
        // rotSpeed is degrees per second about local z; at 30 the ring makes one turn every 12
        // seconds.
        ringParent.Rotate(0, 0, rotSpeed * Time.deltaTime);

        // Layout runs before the early returns below, so the ring keeps animating while input is
        // ignored.
        RearrangeItems();
        PointItems();

        if (player.lookDir != 1) return;
        if (CombatManager.stopped) return;

        Vector3 mp = Input.mousePosition;
        mp.z = -10f;
        mp = cam.ScreenToWorldPoint(mp);
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        bool hitting = Physics.Raycast(ray, out hit, 5f, LayerMask.GetMask("InventoryItem"));

        if (hitting && !highlighted)
        {
            // The hover sound plays only when the cursor reaches a different entry, not on every
            // frame it stays there.
            if (hoveredRune != hit.collider.transform) { PlayOneShot(hover_Rune_Event); }
            hoveredRune = hit.collider.transform;
        }
        else hoveredRune = null;

        ScaleItems(hoveredRune);

        // A fresh press handles both runes and bag items; a held button (the branch below) only
        // toggles runes, which allows drag-to-select without pulling items out.
        if (hitting && Input.GetKeyDown(KeyCode.Mouse0) && !justAddedItem)
        {
            GameObject hitObj = hit.collider.gameObject;

            if (hitObj.GetComponent<RuneItem>() && lastChangedRune != hitObj.GetComponent<RuneItem>())
            {
                RuneItem hitItem = hitObj.GetComponent<RuneItem>();

                hitItem.ChangeState();
                // ChangeState flips the rune; the ingredient is then added if the rune ended up
                // selected, or removed only if it is actually in the list.
                if (hitItem.selected) { AddIngredient(hitItem.spellIng); }
                else if (spellIngredients.Contains(hitItem.spellIng)) { RemoveIngredient(hitItem.spellIng); }

                lastChangedRune = hitItem;
            }
            else
            if (hitObj.GetComponent<ItemInBag>())
            {
                ItemInBag hitItem = hitObj.GetComponent<ItemInBag>();
                // Lifting an item out drops its ingredient, gives the item to the holding
                // controller and removes it from items, so RearrangeItems closes the gap.
                if (spellIngredients.Contains(hitItem.itemSO.spellIng)) { RemoveIngredient(hitItem.itemSO.spellIng); }
                hitItem.shadow.SetActive(false);
                holdControler.HoldItem(hitItem);
                items.Remove(hitObj.transform);
            }
        }
        else if (Input.GetKey(KeyCode.Mouse0) && !justAddedItem)
        {
            if (hitting)
            {
                GameObject hitObj = hit.collider.gameObject;

                if (hitObj.GetComponent<RuneItem>() && lastChangedRune != hitObj.GetComponent<RuneItem>())
                {
                    RuneItem hitItem = hitObj.GetComponent<RuneItem>();

                    hitItem.ChangeState();
                    if (hitItem.selected) { AddIngredient(hitItem.spellIng); }
                    else if (spellIngredients.Contains(hitItem.spellIng)) { RemoveIngredient(hitItem.spellIng); }

                    lastChangedRune = hitItem;
                }
            }
            else lastChangedRune = null;
        }
        else lastChangedRune = null;

        if (Input.GetKeyUp(KeyCode.Mouse0)) { justAddedItem = false; }

        // Recipes hold four or five ingredients, so TryToCast cannot match fewer anyway. A failed
        // match casts nothing and keeps the selection.
        if (spellIngredients.Count >= 3 && Input.GetKeyDown(KeyCode.Space))
        {
            int casted = 0;
            bool spellHit;
            bool allRight = spells.TryToCast(spellIngredients, cm, out casted, out spellHit);
            if (allRight) { cm.CastSpell(casted, spellHit); }
        }

        if (highlighted)
        {
            bool hitTarget = false;
            if (Physics.Raycast(ray, out hit, 5f, LayerMask.GetMask("ItemTarget")))
            {
                hitTarget = hit.collider.gameObject.transform.IsChildOf(ringParent);
            }
            if (!hitTarget) return;
            Plane rayPlane = new Plane(ringParent.transform.forward, ringParent.transform.position);
            float enter = 0.0f;
            rayPlane.Raycast(ray, out enter);
            Vector3 hitPoint = ray.GetPoint(enter) - ringParent.position;

            float hitAngle = Vector3.SignedAngle(ringParent.up, hitPoint, ringParent.forward);
            if (hitAngle < 0) { hitAngle += 360; }

            for (int i = 0; i < items.Count; i++)
            {
                float itemAngle = Vector3.SignedAngle(ringParent.up, items[i].position - ringParent.position, ringParent.forward);
                if (itemAngle < 0) { itemAngle += 360; }

                if (itemAngle > hitAngle)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Grows the hovered entry and shrinks all others by scaleSpeed per second, then clamps the x
    /// scale to 1..scaleMax and applies it to all axes; with scaleSpeed 1 and scaleMax 1.2, a
    /// hovered entry reaches full size in 0.2 seconds.
    /// </summary>
    void ScaleItems(Transform selected)
    {
        foreach (Transform child in items)
        {
            if (child == selected)
            {
                child.localScale += Vector3.one * scaleSpeed * Time.deltaTime;
            }
            else
            {
                child.localScale -= Vector3.one * scaleSpeed * Time.deltaTime;
            }
            child.localScale = Mathf.Clamp(child.localScale.x, 1, scaleMax) * Vector3.one;
        }
    }
    /// <summary>
    /// Parents each entry to the ring and moves it 10 percent of the remaining way toward its slot
    /// each frame; with four items the slots sit at 0, 90, 180 and 270 degrees, distance units from
    /// the centre.
    /// </summary>
    void RearrangeItems()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].parent = ringParent;
            Vector3 targetPos = Quaternion.Euler(0, 0, Mathf.Lerp(0f, 360f, i / (float)items.Count)) * Vector3.up * distance;
            items[i].localPosition = Vector3.Lerp(items[i].localPosition, targetPos, 0.1f);
        }
    }
    /// <summary>
    /// Sets each entry's orientation again every frame, so entries face the ring's forward instead
    /// of turning with the ring's spin.
    /// </summary>
    void PointItems()
    {
        foreach (Transform child in items)
        {
            child.up = Vector3.up;
            child.forward = ringParent.forward;
        }
    }

    /// <summary>
    /// Appends the item at the end of the ring and adds its ingredient; justAddedItem stops this
    /// same press from being handled as a ring click.
    /// </summary>
    public void AddItem(ItemSO itemSO)
    {
        justAddedItem = true;

        ItemInBag newItem = Instantiate(itemSO.constantRefs.uiPrefab).GetComponent<ItemInBag>();
        newItem.itemSO = itemSO;
        newItem.stop = true;

        items.Add(newItem.transform);
        AddIngredient(newItem.itemSO.spellIng);
    }

    public void AddItemAt(ItemSO itemSO, Vector3 hitPoint)
    {
        justAddedItem = true;

        ItemInBag newItem = Instantiate(itemSO.constantRefs.uiPrefab, hitPoint, Quaternion.identity).GetComponent<ItemInBag>();
        newItem.itemSO = itemSO;
        newItem.stop = true;

        Vector3 fp = hitPoint - ringParent.position;
        // Both this angle and the item angles are measured from ringParent.up, which turns with
        // the ring, so they compare positions on the ring rather than on screen.
        float hitAngle = Vector3.SignedAngle(ringParent.up, fp, ringParent.forward);
        if (hitAngle < 0) { hitAngle += 360; }

        // The new item goes before the first entry lying further round than the drop point. With
        // entries at 0, 90, 180 and 270 and a drop at 135, index 2 is chosen; a drop past every
        // entry, say at 300, leaves index 0, which is the next slot round the circle.
        int sibIndex = 0;
        for (int i = 0; i < items.Count; i++)
        {
            float itemAngle = Vector3.SignedAngle(ringParent.up, items[i].position - ringParent.position, ringParent.forward);
            if (itemAngle < 0) { itemAngle += 360; }

            if (itemAngle > hitAngle)
            {
                sibIndex = i;
                break;
            }
        }
        newItem.shadow.SetActive(true);
        items.Insert(sibIndex, newItem.transform);

        AddIngredient(newItem.itemSO.spellIng);
    }


    /// <summary>
    /// Adds the ingredient even when it fits no recipe, then plays one of three sounds: the ready
    /// sound plus indicator when a recipe is complete, a rising correct sound while still on a
    /// path, or the wrong sound, which also hides the indicator.
    /// </summary>
    void AddIngredient(SpellIngredient ingredient)
    {
        spellIngredients.Add(ingredient);
        bool rdy = false;
        if (spells.OnRightPath(spellIngredients, out rdy))
        {
            if (rdy)
            {
                spellReadySFX.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
                spellReadySFX.start();
                readySpellObj.SetActive(true);
            }
            else
            {
                EventInstance newSelectRune = RuntimeManager.CreateInstance(selectRuneCorrectEvent);
                
                // SpellN rises with the count: one ingredient gives 0, two give 0.25, five give 1.
                newSelectRune.setParameterByName("SpellN", (spellIngredients.Count - 1f) / 4f, false);

                newSelectRune.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
                newSelectRune.start();
                // Releasing right after start lets FMOD free the instance once it finishes
                // playing.
                newSelectRune.release();
            }
        }
        else
        {
            selectRuneWrong.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
            selectRuneWrong.start();
            readySpellObj.SetActive(false);
        }
    }


    /// <summary>
    /// Does nothing for an ingredient not in the list; otherwise removes its first occurrence and
    /// checks again, showing the indicator only if what remains completes a recipe. An emptied list
    /// never counts as on a path.
    /// </summary>
    void RemoveIngredient(SpellIngredient ingredient)
    {
        if (!spellIngredients.Contains(ingredient)) { return; }
        PlayOneShot(deselect_Rune_Event);
        spellIngredients.Remove(ingredient);

        bool rdy = false;
        bool onRight = spells.OnRightPath(spellIngredients, out rdy);
        if (onRight && rdy)
        {
            spellReadySFX.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
            spellReadySFX.start();
            readySpellObj.SetActive(true);
        }
        else
        {
            readySpellObj.SetActive(false);
        }

    }

    void OnEnable()
    {
        // Looked up on every enable; the subscriptions made here are removed in OnDisable.
        holdControler = FindObjectOfType<ItemHoldingControler>();
        holdControler.OnItemHold += TargetOn;
        holdControler.OnItemDrop += TargetOff;

        // The hold event may have fired before the ring opened, so an item already held shows the
        // target at once.
        if (holdControler.item != null) { itemTerget.SetActive(true); }

        OpenRing();
    }

    void OnDisable()
    {
        holdControler.OnItemHold -= TargetOn;
        holdControler.OnItemDrop -= TargetOff;

        CloseRing();
    }

    public void OpenRing()
    {
        PlayOneShot(open_Rune_Ring_Event);
    }
    /// <summary>
    /// Resets every rune, hands each bag item back through ProcessDiscardedItem and drops it from
    /// items, then hides the indicator and empties the selection.
    /// </summary>
    public void CloseRing()
    {
        List<Transform> toRemove = new List<Transform>();
        readySpellObj.SetActive(false);

        foreach (Transform child in items)
        {
            if (child.GetComponent<RuneItem>()) { child.GetComponent<RuneItem>().ResetState(); }
            if (child.GetComponent<ItemInBag>())
            {
                holdControler.ProcessDiscardedItem(child.GetComponent<ItemInBag>(), true);
                toRemove.Add(child);
            }
        }
        // Removal happens in a second loop because changing a List while iterating it with foreach
        // throws.
        foreach (Transform child in toRemove)
        {
            items.Remove(child);
        }

        spellIngredients.Clear();
    }

    void HighlightOn(object sender, System.EventArgs e) { highlighted = true; }
    void HighlightOff(object sender, System.EventArgs e) { highlighted = false; }

    /// <summary>
    /// Plays a sound at the ring's position without keeping the instance, which is released right
    /// after start.
    /// </summary>
    void PlayOneShot(EventReference eventReference)
    {
        EventInstance oneShot = RuntimeManager.CreateInstance(eventReference);
        oneShot.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        oneShot.start();
        oneShot.release();
    }
}
