/*
 * Cycles a SpriteRenderer through a sprite list, advancing one frame every interval seconds and
 * wrapping to the first frame after the last.
 */
using UnityEngine;

public class AnimPlayer : MonoBehaviour
{
    [SerializeField]
    private float interval = 0.4f;

    [SerializeField]
    private Sprite[] sprites;
    private int index;

    [SerializeField]
    private SpriteRenderer sr;

    private void Start()
    {
        // Replaces any renderer assigned in the inspector with the one on this object.
        sr = GetComponent<SpriteRenderer>();
    }

    private float intervalT;
    private void Update()
    {
        intervalT += Time.deltaTime;
        if (intervalT >= interval)
        {
            intervalT = 0f;
            index++;
            if (index >= sprites.Length)
                index = 0;
            sr.sprite = sprites[index];
        }
    }
}
