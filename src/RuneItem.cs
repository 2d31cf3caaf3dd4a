/*
 * Toggles a rune between its original sprite and a selected sprite, keeping it at its parent's
 * origin.
 */
using UnityEngine;

public class RuneItem : MonoBehaviour
{
    private SpriteRenderer sr;
    private Sprite unselectedSprite;

    [SerializeField] private Sprite selectedSprite;

    [HideInInspector] public bool selected = false;

    public SpellIngredient spellIng;


    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();

        // The sprite present at Awake is kept as the unselected look.
        unselectedSprite = sr.sprite;

        transform.localPosition = Vector3.zero;
    }

    public void ChangeState()
    {
        selected = !selected;

        if (selected)
        {
            sr.sprite = selectedSprite;
        }
        else
        {
            sr.sprite = unselectedSprite;
        }

    }

    public void ResetState()
    {
        selected = false;
        sr.sprite = unselectedSprite;
        // Reset also snaps the rune back to its parent's origin.
        transform.localPosition = Vector3.zero;
    }
}
