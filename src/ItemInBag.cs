/*
 * Animates an item floating inside the bag. It orbits the bag's local origin at a swinging radius
 * and spins slowly. It also pulses in scale, tint and sorting order so it seems to drift back and
 * forth in depth. Setting stop, as the holding controller does, freezes the motion and resets the
 * tint to white.
 */
using UnityEngine;

public class ItemInBag : MonoBehaviour
{
    public ItemSO itemSO;
    public SpriteRenderer sr, highlightSR;
    public GameObject shadow;
    private int rotDir = 1;
    private float speed = 15;
    private float localRot, localRotSpeed = 15, timeOffset, moveOffset;
    private int localRotDir;
    [Space]
    [HideInInspector] public bool stop;
    private Vector2 swingRange;
    private Vector3 dir;
    private float inTime;

    void Start()
    {
        sr.sprite = itemSO.sprite;
        // The integer range gives 0 or 1, which turns into -1 or 1, a random orbit direction.
        rotDir = Random.Range(0, 2) * 2 - 1;
        timeOffset = Random.Range(0f, 60f);
        moveOffset = Random.Range(0f, 60f);

        Vector3 localPos = transform.localPosition;
        localPos.z = 0;
        // The orbit direction comes from the start position, so an item placed exactly at the
        // origin gets a zero direction and does not orbit.
        dir = localPos.normalized;

        localRot = Random.Range(0, 360);
        localRotDir = Random.Range(0, 2) * 2 - 1;

        var leftChance = Random.Range(0f, 2f);
        var rangeMove = Random.Range(0, 1) * (2 - leftChance);
        swingRange = new Vector2(1 - leftChance - rangeMove, 1 - rangeMove);
    }

    void Update()
    {
        // The highlight stays one sorting order behind the sprite even while stopped.
        highlightSR.sortingOrder = sr.sortingOrder - 1;

        if (stop)
        {
            sr.color = Color.white;
            return;
        }

        inTime += Time.deltaTime;

        dir = Quaternion.Euler(0, 0, speed * Time.deltaTime * rotDir) * dir;
       
        // The radius swings between half of swingRange.x and half of swingRange.y, following a
        // cosine.
        transform.localPosition = dir * Mathf.Lerp(swingRange.x, swingRange.y, Mathf.Cos(inTime + moveOffset) * 0.5f + 0.5f) * 0.5f;

        var flicker = Mathf.Sin(inTime + timeOffset) * 0.5f + 0.5f;

        float scale = 1 - flicker * 0.4f;
        transform.localScale = new Vector3(scale, scale, 1);

        sr.color = Color.Lerp(Color.white, Color.black, flicker * 0.6f);
        // At full flicker the item is at scale 0.6, 60% of the way to black and sorted back to
        // -78, so it looks farther away.
        sr.sortingOrder = Mathf.RoundToInt(Mathf.Lerp(0, -78, flicker));
        highlightSR.sortingOrder = sr.sortingOrder - 1;
        localRot += localRotSpeed * localRotDir * Time.deltaTime;
        transform.localRotation = Quaternion.Euler(0, 0, localRot);
    }

    public void Highlight(bool state)
    {
        highlightSR.gameObject.SetActive(state);
    }
}
