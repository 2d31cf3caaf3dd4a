/*
 * Turns this object about the vertical axis to face away from the player's direction, snapping to
 * one of four world axes.
 */
using UnityEngine;

public class Bilboard : MonoBehaviour
{
    private Transform target;
    private void Start()
    {
        target = FindObjectOfType<PlayerController>().transform;
    }

    private void Update()
    {
        Vector3 dir = (target.position - transform.position).normalized;
        dir.y = 0;
        // Only the larger horizontal component is kept. For example, (0.6, y, 0.3) becomes (1, 0,
        // 0), so forward becomes (-1, 0, 0).
        if(Mathf.Abs(dir.x) > Mathf.Abs(dir.z))
        {
            dir.z = 0;
        }
        else
        {
            dir.x = 0;
        }
        dir.Normalize();
        if(dir != Vector3.zero)
            transform.forward = -dir;
    }
}
