/*
 * Keeps the linked object hidden until any collider enters this trigger; the editor gizmo outlines
 * the trigger area.
 */
using UnityEngine;

public class FrantaV2Trigger : MonoBehaviour
{
    [SerializeField] private GameObject franta;

    private void Start()
    {
        franta.SetActive(false);
    }

    private void OnTriggerEnter(Collider other)
    {
        franta.SetActive(true);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireCube(transform.position + (Vector3.up * 2), Vector3.one * 4);
    }
}
