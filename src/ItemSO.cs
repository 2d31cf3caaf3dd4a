using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Item")]

public class ItemSO : ScriptableObject
{
    public ConstantRefs constantRefs;

    [Space]
    public string itemName;
    public string itemNameEN;
    [TextArea]
    public string description;
    [TextArea]
    public string descriptionEN;
    [Space]
    public Sprite sprite;
    [Space]
    public ItemType itemType;
    public SpellIngredient spellIng;
    public UseOutcome useOutcome;
    /// <summary>
    /// Used when useOutcome is dropItem.
    /// </summary>
    public ItemSO itemToDrop;

    public ItemCombatStats combatStats;

    public bool tornPage;
    public int[] tornPages;

    public DialogSO dialogToPlay;
}

[System.Serializable]
public class ConstantRefs
{
    public GameObject worldPrefab, uiPrefab;
}

//ENUM of item types; DoorTrigger indexes its keys from key1
public enum ItemType
{
    weapon,
    spellPart,
    key1
}

//ENUM of what happens to an item after it is used
public enum UseOutcome
{
    destroy,
    drop,
    keep,
    dropItem
}
