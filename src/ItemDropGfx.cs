/*
 * Animates a dropped item. At start it gets a random sideways offset of up to one unit. After
 * that, it bobs on a sine wave, its shadow shrinks as it rises, and its backsplash swings.
 */
using UnityEngine;

public class ItemDropGfx : MonoBehaviour
{
    [SerializeField] private Transform backsplash;
    [SerializeField] private Transform shadow;
    [SerializeField] private float bobHeight = 0.5f, bobSpeed = 1, rotRange = 30, roSpeed = 1;
    private float bobOffset, rotOffset;
    private Vector3 startPos;

    void Start()
    {
        var variance = Random.Range(-1f, 1f) * 1;
        transform.localPosition += Vector3.right * variance;
        startPos = transform.localPosition;
        // Re-parented to the item's parent so the bob moves the item but not its shadow.
        shadow.transform.parent = transform.parent;
        bobOffset = Random.Range(0f, Mathf.PI * 2);
        rotOffset = Random.Range(0f, Mathf.PI * 2);
    }

    void Update()
    {
        transform.localPosition = startPos + Vector3.up * Mathf.Sin(Time.time * bobSpeed + bobOffset) * bobHeight;

        // Shadow scale runs from 1 at the bottom of the bob to 0.8 at the top.
        shadow.localScale = Vector3.one + (Vector3.one * (Mathf.Sin(Time.time * bobSpeed + bobOffset) * 0.5f + 0.5f)) * -0.2f;

        float angle = Mathf.Sin(Time.time * roSpeed + rotOffset) * rotRange;
        backsplash.localRotation = Quaternion.Euler(0, 0, angle);
    }
}
