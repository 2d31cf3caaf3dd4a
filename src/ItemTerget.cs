using UnityEngine;

/// <summary>
/// The target type says which of the two references below is meant to be used.
/// </summary>
public class ItemTerget : MonoBehaviour
{
    public ItemTargetType targetType;
    [Space]
    public Door doorRef;
    public RuneRing ringRef;
}

//ENUM of places an item can be used on
public enum ItemTargetType
{
    door,
    ring,
    enemy,
    character,
    bag,
    cat
}
