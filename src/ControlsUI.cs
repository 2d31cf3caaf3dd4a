/*
 * Shows or hides the Q and E control hints as the player's look is locked and unlocked. On unlock
 * each hint appears only if its item has been picked up: the bag for Q and the book for E.
 */
using System;
using UnityEngine;

public class ControlsUI : MonoBehaviour
{
    [SerializeField]
    private AnimateOnEnable buttonQ;
    [SerializeField]
    private AnimateOnEnable buttonE;

    private PlayerController player;

    private void OnEnable()
    {
        // The player is looked up again on every enable, and OnDisable unsubscribes from that same
        // instance.
        player = FindObjectOfType<PlayerController>();
        player.OnLookLock += ProcessLookLock;
        player.OnLookUnlock += ProcessLookUnlock;
    }

    private void OnDisable()
    {
        player.OnLookLock -= ProcessLookLock;
        player.OnLookUnlock -= ProcessLookUnlock;
    }

    private void ProcessLookLock(object sender, EventArgs e)
    {
        buttonQ.Hide();
        buttonE.Hide();
    }

    private void ProcessLookUnlock(object sender, EventArgs e)
    {
        if (player.bag.pickedUp)
        {
            buttonQ.gameObject.SetActive(true);
        }
        if (player.book.pickedUp)
        {
            buttonE.gameObject.SetActive(true);
        }
    }
}
