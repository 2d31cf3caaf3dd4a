/*
 * Runs the ending sequence. Entering the trigger sets the static flags and starts the end dialog.
 * Update throws the cat once the dialog reaches catThrowPart. When the dialog ends, the handler
 * unsubscribes itself, highlights pivko in the bag and activates the player health target. EndGame
 * closes the eyes, and once they are closed, ambient sound stops, the credits start and the saves
 * are cleared.
 */
using System;
using UnityEngine;

public class GameEnd : MonoBehaviour
{
    [SerializeField] private DialogSO endDialog, doorPivkoDialog;
    [SerializeField] private ItemSO pivko;
    [SerializeField] private int catThrowPart;

    private DialogController dc;
    /// <summary>
    /// Static so that other scripts, such as the item holder, can check the end state without
    /// holding a reference.
    /// </summary>
    public static bool atGameEnd = false, finishedMainDialog = true;
    private bool thrownCat;

    private void OnTriggerEnter(Collider other)
    {
        atGameEnd = true;
        finishedMainDialog = false;
        TutorialScript.keepPortrait = true;

        dc = FindObjectOfType<DialogController>();
        dc.OnDialogEnd += ProcessDialogEnd;
        dc.StartDialog(endDialog);
    }

    private void Update()
    {
        // thrownCat limits the throw to one, even though the dialog stays on that part for many
        // frames.
        if (atGameEnd && !thrownCat)
        {
            if (dc.partIndex == catThrowPart)
            {
                thrownCat = true;
                FindObjectOfType<Cat>().ThrowCat();
            }
        }
    }

    private void ProcessDialogEnd(object sender, EventArgs e)
    {
        dc.OnDialogEnd -= ProcessDialogEnd;

        FindObjectOfType<BagController>().HighlightItem(pivko);
        FindObjectOfType<PlayerHealthDisplay>().ActivateTarget();
        finishedMainDialog = true;
    }

    public void EndGame()
    {
        BlinkController blk = FindObjectOfType<BlinkController>();
        blk.OnEyesClosed += ProcessClosedEyes;
        blk.CloseEyes();
    }

    public void PivkoDoor()
    {
        // Uses the dc that OnTriggerEnter set.
        dc.StartDialog(doorPivkoDialog);
    }

    private void ProcessClosedEyes(object sender, EventArgs e)
    {
        FindObjectOfType<AmbientSfxManager>().StopAmbient();
        FindObjectOfType<Credits>().StartCredits();

        SaveSystem.ClearSaves();
    }
}
