/*
 * Starts its dialog when any collider enters the trigger and raises OnDialogTriggered. It
 * deactivates its own object once that dialog ends.
 */
using System;
using UnityEngine;

public class DialogEventTrigger : MonoBehaviour
{
    [SerializeField] DialogSO dialog;
    DialogController dc;

    public event EventHandler OnDialogTriggered;

    private void OnTriggerEnter(Collider other)
    {
        dc = FindObjectOfType<DialogController>();
        // Subscribed before StartDialog, which ends a dialog with no parts at once.
        dc.OnDialogEnd += ProcessDialogEnd;
        dc.StartDialog(dialog);
        OnDialogTriggered?.Invoke(this, EventArgs.Empty);
    }

    void ProcessDialogEnd(object sender, EventArgs e)
    {
        // Unsubscribes first so the handler runs only once, then deactivates the object.
        dc.OnDialogEnd -= ProcessDialogEnd;
        gameObject.SetActive(false);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(transform.position + Vector3.up * 2, Vector3.one * 4);
    }
}
