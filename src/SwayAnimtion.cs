/*
 * Wobbles the object around its start local position with smooth Perlin noise on x and y, each
 * axis within plus or minus its range and at its own speed. A random per-instance offset keeps
 * copies out of step, and the 12356 shift keeps x and y apart.
 */
using UnityEngine;

public class SwayAnimtion : MonoBehaviour
{
    [SerializeField]
    private float rangeX = 0.5f;
    [SerializeField]
    private float rangeY = 0.5f;
    [SerializeField]
    private float speedX = 1f;
    [SerializeField]
    private float speedY = 1f;

    private float offset;
    private Vector3 startPos;

    private void Start()
    {
        offset = Random.Range(-5000f, 5000f);
        startPos = transform.localPosition;
    }

    private void Update()
    {
        Vector3 pos = Vector3.zero;
        // PerlinNoise1D's output of about 0..1 is mapped to -1..1 by the *2-1, then scaled by the
        // range.
        pos.x = Mathf.PerlinNoise1D(offset + speedX * Time.time) * 2 - 1 ;
        pos.x *= rangeX;
        pos.y = Mathf.PerlinNoise1D(offset + 12356f + speedY * Time.time) * 2 - 1;
        pos.y *= rangeY;
        pos += startPos;
        transform.localPosition = pos;
    }
}
