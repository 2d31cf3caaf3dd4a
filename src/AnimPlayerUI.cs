/*
 * Cycles an inspector-assigned UI Image through a sprite list every interval seconds, wrapping at
 * the end. Index is incremented before use, so the first swap shows sprites[1].
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimPlayerUI : MonoBehaviour
{
    [SerializeField]
    private float interval = 0.4f;

    [SerializeField]
    private Sprite[] sprites;
    [SerializeField]
    private Image img;
    private int index;

    private void Start()
    {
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
            img.sprite = sprites[index];
        }
    }
}
