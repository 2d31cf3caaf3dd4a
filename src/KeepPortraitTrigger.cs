/*
 * Any collider entering sets the tutorial keep-portrait flag; any collider leaving disables this
 * component.
 */
using UnityEngine;

public class KeepPortraitTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        TutorialScript.keepPortrait = true;
    }
    void OnTriggerExit(Collider other)
    {
        this.enabled = false;
    }
}
