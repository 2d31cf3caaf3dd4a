/*
 * Copies the assigned item's sprite to the renderer every frame, in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ItemWorld : MonoBehaviour
{
    public ItemSO itemSO;
    [SerializeField] private SpriteRenderer sr;

    void Update()
    {
        sr.sprite = itemSO.sprite;
    }
}
