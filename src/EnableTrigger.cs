/*
 * Hides obj at start and shows it when something enters the trigger.
 */
using UnityEngine;

public class EnableTrigger : MonoBehaviour
{
    [SerializeField] GameObject obj;

    void Start()
    {
        obj.SetActive(false);
    }

    private void OnTriggerEnter(Collider other)
    {
        obj.SetActive(true);
        enabled = false;
    }
}
