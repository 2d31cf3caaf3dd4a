/*
 * Drives the tutorial's beer steps. The first dialog trigger highlights the beer item. The door
 * dialog can be started on request, and drinking plays its dialog and clears the highlight once.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour
{
    [SerializeField] private DialogEventTrigger beerDialogTrigger;
    [SerializeField] private ItemSO pivkoItem;
    [SerializeField] private DialogSO doorPivkoDialog;
    [SerializeField] private DialogSO beerDrinkDialog;
    public static bool keepPortrait = false;
    public static bool drankBeer = true;

    private void Awake()
    {
        // Awake resets the static drankBeer flag for each new instance, but keepPortrait is not
        // reset here.
        drankBeer = false;
        beerDialogTrigger.OnDialogTriggered += HighlightPivko;
    }

    private void HighlightPivko(object sender, System.EventArgs e)
    {
        // The handler unsubscribes first, so the highlight only happens on the first trigger.
        beerDialogTrigger.OnDialogTriggered -= HighlightPivko;
        FindObjectOfType<BagController>().HighlightItem(pivkoItem);
    }
    
    public void PlayPivkoDoor()
    {
        FindObjectOfType<DialogController>().StartDialog(doorPivkoDialog);
    }

    public void DrinkPivko()
    {
        // The guard limits this to once until Awake resets drankBeer.
        if (!drankBeer)
        {
            FindObjectOfType<DialogController>().StartDialog(beerDrinkDialog);
            FindObjectOfType<BagController>().StopHighlightItem(pivkoItem);
            keepPortrait = false;
            drankBeer = true;
        }
    }
}
