/*
 * Drives the sprite cursor and the item the player is holding. HoldItem parents a bag item to this
 * object. Update keeps that item on the mouse ray at holdingDistance. On left click it
 * sphere-casts for an ItemTarget to send the item to a door, a ring, the bag, the enemy, the
 * player or the cat. A right click, or a left click that hits no target, returns the item to the
 * bag. Events report pick-ups and put-downs of items and keys, and the cat's reaction.
 */
using System;
using UnityEngine;

public class ItemHoldingControler : MonoBehaviour
{
    [SerializeField] private float holdingDistance = 1;
    [SerializeField] private Camera cam;
    [SerializeField] private SpriteRenderer cursoSR;
    public BagController bag;
    private PlayerController player;
    private CombatManager cm;
    private DialogController dialogController;
    [HideInInspector] public ItemInBag item;

    [Header("Cursor")]
    [SerializeField] private Sprite cursorOpen;
    [SerializeField] private Sprite cursorPoint;
    [SerializeField] private Sprite cursorHold;
    [SerializeField] private Sprite cursorDrop;

    /// <summary>
    /// OnItemHold and OnItemDrop fire for every item; the key events fire only for types other than
    /// weapon and spellPart.
    /// </summary>
    public event EventHandler OnItemHold;
    public event EventHandler OnItemDrop;
    public event EventHandler OnKeyHold;
    public event EventHandler OnKeyDrop;

    public event EventHandler OnCatGood;
    public event EventHandler OnCatBad;

    /// <summary>
    /// Set by HoldItem and cleared at the end of Update, so the first Update after a pick-up
    /// ignores clicks instead of dropping the item at once.
    /// </summary>
    private bool justGotItem;

    void Start()
    {
        player = FindObjectOfType<PlayerController>();
        cm = FindObjectOfType<CombatManager>();
        dialogController = FindObjectOfType<DialogController>();
        Cursor.visible = false;
    }

    /// <summary>
    /// Returns true, which hides the cursor sprite, only when no dialog is open, no enemy is set,
    /// lookDir is 1, nothing is held and combat is not stopped. Any one of these shows the sprite
    /// again.
    /// </summary>
    private bool HideCursor()
    {
        if (dialogController.inDialog || cm.enemy != null || player.lookDir != 1 || item != null || CombatManager.stopped)
        {
            return false;
        }
        return true;
    }

    void Update()
    {
        if (HideCursor())
        {
            cursoSR.enabled = false;
            return;
        }
        else
        {
            cursoSR.enabled = true;
        }

        // Hidden again every frame so only the sprite cursor is visible.
        Cursor.visible = false;

        Ray ray = cam.ScreenPointToRay(Input.mousePosition);

        SetCursor(ray);

        // The cursor sprite is still updated when nothing is held or combat is stopped; only item
        // handling stops here.
        if (!item || CombatManager.stopped)
        {
            return;
        }

        Vector3 endDir = ray.direction.normalized;

        // Same placement as the cursor in SetCursor, so the held item sits where the cursor sprite
        // is.
        Vector3 targetPos = transform.position + endDir * holdingDistance;
        item.transform.position = targetPos;

        if (Input.GetKeyDown(KeyCode.Mouse0) && !justGotItem)
        {
            // Key items raise OnKeyDrop before the target is resolved, whatever the click hits.
            if (item.itemSO.itemType != ItemType.weapon && item.itemSO.itemType != ItemType.spellPart)
            {
                OnKeyDrop?.Invoke(this, EventArgs.Empty);
            }

            // If no ItemTarget lies within 5 units along a 0.1-radius cast, the item simply goes
            // back to the bag.
            if (!Physics.SphereCast(ray, 0.1f, out RaycastHit hit, 5f, LayerMask.GetMask("ItemTarget")))
            {
                bag.AddItem(item.itemSO, false);
                Destroy(item.gameObject);
                OnItemDrop?.Invoke(this, EventArgs.Empty);
                item = null;
            }
            else
            {
                Debug.DrawLine(ray.origin, hit.point, Color.cyan, 10);

                // Every collider on the ItemTarget layer must carry ItemTerget; its targetType
                // picks the outcome below.
                var itemTarget = hit.collider.gameObject.GetComponent<ItemTerget>();

                switch (itemTarget.targetType)
                {
                    case ItemTargetType.door:
                        // A matching key type unlocks the door, and a wrong one plays the door's
                        // wrong-key dialog if one is set. Either way the item returns to the bag,
                        // so keys are never used up here.
                        if (itemTarget.doorRef.kyeNeeded == item.itemSO.itemType)
                        {
                            itemTarget.doorRef.UnlockDoor();
                        }
                        else if (itemTarget.doorRef.wrongKeyDialog != null)
                        {
                            dialogController.StartDialog(itemTarget.doorRef.wrongKeyDialog);
                        }
                        bag.AddItem(item.itemSO, false);
                        Destroy(item.gameObject);
                        break;

                    case ItemTargetType.ring:
                        // The ring receives the ItemSO at the hit point, and the held object is
                        // destroyed.
                        itemTarget.ringRef.AddItemAt(item.itemSO, hit.point);
                        Destroy(item.gameObject);
                        break;

                    case ItemTargetType.enemy:
                        // UseOnEnemy and UseOnPlayer remove the held object themselves through
                        // ProcessDiscardedItem or DropItem.
                        UseOnEnemy();
                        break;

                    case ItemTargetType.character:
                        UseOnPlayer();
                        break;

                    case ItemTargetType.bag:
                        bag.AddItemAt(item.itemSO, hit.point); //ITEM TARGER LAYER SE RUZI, JE NA STEJNE VRTSTVE JAKO INVENTORYITEM
                        Destroy(item.gameObject);
                        break;

                    case ItemTargetType.cat:
                        // Only the frogLeg ingredient counts as good and is used up; any other
                        // item raises OnCatBad and returns to the bag.
                        if (item.itemSO.spellIng == SpellIngredient.frogLeg)
                        {
                            OnCatGood?.Invoke(this, EventArgs.Empty);
                            Destroy(item.gameObject);
                        }
                        else
                        {
                            OnCatBad?.Invoke(this, EventArgs.Empty);
                            bag.AddItem(item.itemSO, false);
                            Destroy(item.gameObject);
                        }
                        break;
                }

                // Shared by every target case. item is cleared only after the switch because the
                // handlers above still read it.
                OnItemDrop?.Invoke(this, EventArgs.Empty);
                item = null;
            }
        }
        else if (Input.GetKeyDown(KeyCode.Mouse1) && !justGotItem)
        {
            // A right click always returns the item to the bag, applying the same key-drop event
            // rule as a left click.
            if (item.itemSO.itemType != ItemType.weapon && item.itemSO.itemType != ItemType.spellPart)
            {
                OnKeyDrop?.Invoke(this, EventArgs.Empty);
            }
            OnItemDrop?.Invoke(this, EventArgs.Empty);
            //primej drop kom do flasky
            bag.AddItem(item.itemSO, false);
            Destroy(item.gameObject);
            item = null;
        }

        // Cleared after the click checks, so only the Update right after HoldItem skips them.
        justGotItem = false;
    }

    /// <summary>
    /// Moves the cursor sprite's parent onto the ray and picks a sprite. While holding, it shows
    /// the drop sprite over layer 11 and the hold sprite elsewhere. With empty hands, it shows the
    /// point sprite over layers 7, 8 or 14 and the open sprite elsewhere.
    /// </summary>
    private void SetCursor(Ray ray)
    {
        Cursor.visible = false;
        Vector3 endDir = ray.direction.normalized;
        Vector3 targetPos = transform.position + endDir * holdingDistance;
        cursoSR.transform.parent.position = targetPos;

        var holding = item != null;
        var mask = LayerMask.GetMask("ItemTarget", "Bonus shit", "InventoryItem", "RaycastBlocker", "CustomUI");
        
        if (holding)
        {
            // While an item is held, the InventoryItem layer is left out, so items in the bag
            // neither block the ray nor count as hits.
            mask = LayerMask.GetMask("ItemTarget", "Bonus shit", "RaycastBlocker", "CustomUI");
        }

        bool curHit = Physics.Raycast(ray, out RaycastHit cursoHit, 5f, mask);
        bool pointHit = curHit && (cursoHit.collider.gameObject.layer == 8 || cursoHit.collider.gameObject.layer == 7 || cursoHit.collider.gameObject.layer == 14);
        bool dropping = curHit && cursoHit.collider.gameObject.layer == 11;

        Sprite cursor;

        if (holding)
        {
            if (dropping)
            {
                cursor = cursorDrop;
            }
            else
            {
                cursor = cursorHold;
            }
        }
        else if (pointHit)
        {
            cursor = cursorPoint;     
        }
        else
        {
            cursor = cursorOpen;
        }

        cursoSR.sprite = cursor;
    }

    /// <summary>
    /// Takes over an existing bag item. Setting stop freezes its floating animation in ItemInBag,
    /// and re-parenting it under this object lets Update move it. Sorting order 100 draws it above
    /// the other sprites.
    /// </summary>
    public void HoldItem(ItemInBag itemInBag)
    {
        justGotItem = true;
        item = itemInBag;
        item.stop = true;
        item.transform.parent = transform;
        item.transform.localScale = Vector3.one;
        item.GetComponent<SpriteRenderer>().sortingOrder = 100;
        item.gameObject.layer = 16; //layer to hide these items behind boss panel

        OnItemHold?.Invoke(this, EventArgs.Empty);
        if (item.itemSO.itemType != ItemType.weapon && item.itemSO.itemType != ItemType.spellPart)
        {
            OnKeyHold?.Invoke(this, EventArgs.Empty);
        }
    }

    private void UseOnEnemy() 
    {
        // The combat manager gets the ItemSO before the held object is discarded.
        cm.ThrowAtEnemy(item.itemSO);
        ProcessDiscardedItem(item);
    }

    /// <summary>
    /// In combat, the item is thrown at the player. Out of combat, pivko ends the game at the end
    /// area, or else triggers the tutorial drink if the beer has not been drunk yet. Anything else
    /// goes back to the bag.
    /// </summary>
    private void UseOnPlayer()
    {
        if (cm.enemy != null)
        {
            cm.ThrowAtPlayer(item.itemSO);
            ProcessDiscardedItem(item);
        }
        else if (GameEnd.atGameEnd && item.itemSO.spellIng == SpellIngredient.pivko)
        {
            ProcessDiscardedItem(item);
            FindObjectOfType<GameEnd>().EndGame();
            Debug.Log("EndGame");
        }
        else if (!TutorialScript.drankBeer && item.itemSO.spellIng == SpellIngredient.pivko)
        {
            ProcessDiscardedItem(item);
            FindObjectOfType<TutorialScript>().DrinkPivko();
        }
        else
        {
            DropItem();
        }
    }

    /// <summary>
    /// Leaves item set and raises no events; Update clears item and raises OnItemDrop after the
    /// target switch.
    /// </summary>
    public void DropItem() //KDYŽ SE ZKUSÍ ČLOVÍČEK NAPÍT MIMO BOJ
    {
        if (!item)
        {
            return;
        }

        bag.AddItem(item.itemSO, false);
        Destroy(item.gameObject);
    }

    /// <summary>
    /// With keepAll, the item returns to the bag whatever its useOutcome is. Otherwise, destroy
    /// removes it, drop adds it to the combat manager's drop list, keep returns it to the bag, and
    /// dropItem puts its itemToDrop into the bag in its place.
    /// </summary>
    public void ProcessDiscardedItem(ItemInBag itemIB, bool keepAll = false)
    {
        if (keepAll)
        {
            bag.AddItem(itemIB.itemSO, false);
            Destroy(itemIB.gameObject);
            return;
        }

        switch (itemIB.itemSO.useOutcome)
        {
            case UseOutcome.destroy:
                Destroy(itemIB.gameObject);
                break;
            case UseOutcome.drop:
                cm.AddItemToDrop(itemIB.itemSO);
                Destroy(itemIB.gameObject);
                break;
            case UseOutcome.keep:
                bag.AddItem(itemIB.itemSO, false);
                Destroy(itemIB.gameObject);
                break;
            case UseOutcome.dropItem:
                bag.AddItem(itemIB.itemSO.itemToDrop, false);
                Destroy(itemIB.gameObject);
                break;
        }
    }
}
