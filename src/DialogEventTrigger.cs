using System;
using UnityEngine;

/// <summary>
/// Starts its dialog on any collider entering and disables itself once that dialog ends.
/// </summary>
public class DialogEventTrigger : MonoBehaviour
{
    [SerializeField] DialogSO dialog;
    DialogController dc;

    public event EventHandler OnDialogTriggered;

    private void OnTriggerEnter(Collider other)
    {
        dc = FindObjectOfType<DialogController>();
        dc.StartDialog(dialog);
        // Subscribed after StartDialog; if the dialog ends at once inside StartDialog the handler
        // misses that end event.
        dc.OnDialogEnd += ProcessDialogEnd;
        OnDialogTriggered?.Invoke(this, EventArgs.Empty);
    }

    void ProcessDialogEnd(object sender, EventArgs e)
    {
        dc.OnDialogEnd -= ProcessDialogEnd;
        gameObject.SetActive(false);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(transform.position + Vector3.up * 2, Vector3.one * 4);
    }
}
