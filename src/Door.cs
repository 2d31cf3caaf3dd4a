/*
 * A two-winged door opened by UnlockDoor. Progress flags can stop the unlock or hand it to
 * TutorialScript or GameEnd. Once opening starts, Update swings the wings over openTime seconds,
 * then removes the barrier and disables itself. A successful unlock also raises OnDoorUnlocked,
 * disables the item target and collider, plays an FMOD sound and hides the trigger.
 */
using System;
using UnityEngine;
using FMODUnity;

public class Door : MonoBehaviour
{
    [SerializeField] float openTime = 1.2f;
    float openAngle = 65;
    public EventReference openSFXEvent;


    [SerializeField] Transform leftWing;
    [SerializeField] Transform rightWing;
    [SerializeField] GameObject barrier;
    [SerializeField] GameObject trigger;
    ItemHoldingControler holdController;

    bool oppening;

    public ItemType kyeNeeded = ItemType.key1;
    public DialogSO wrongKeyDialog;

    public EventHandler OnDoorUnlocked;

    float openT = 0;

    private void Start()
    {
        holdController = FindObjectOfType<ItemHoldingControler>();
        holdController.OnItemHold += HighlightOn;
        holdController.OnItemDrop += HighlightOff;
    }

    private void HighlightOn(object sender, EventArgs e)
    {
        ItemType holdingKey = holdController.item.itemSO.itemType;
    }

    private void HighlightOff(object sender, EventArgs e)
    {
        ItemType holdingKey = holdController.item.itemSO.itemType;
    }

    // Update is called once per frame
    void Update()
    {
        if (oppening)
        {
            OpenDoor();
        }
    }

    void OpenDoor()
    {
        openT += Time.deltaTime;

        // The barrier stays until the swing is complete; enabled = false stops further Updates,
        // but this call still sets the final pose below.
        if (openT >= openTime)
        {
            barrier.SetActive(false);
            enabled = false;
        }

        // With openTime 1.2, after 0.6 s t is 0.5 and the wings stand at +32.5 and -32.5 degrees;
        // clamping holds them at 65 once openT overshoots.
        float t = Mathf.Clamp01(openT / openTime);
        leftWing.localRotation = Quaternion.Euler(0, openAngle * t, 0);
        rightWing.localRotation = Quaternion.Euler(0, -openAngle * t, 0);

    }

    public void UnlockDoor()
    {
        // Each gate returns before any state changes, so a refused unlock leaves the door as it
        // was and can be tried again later.
        if (!GameEnd.finishedMainDialog)
        {
            return;
        }

        if (!TutorialScript.drankBeer)
        {
            FindObjectOfType<TutorialScript>().PlayPivkoDoor();
            return;
        }

        if (GameEnd.atGameEnd)
        {
            FindObjectOfType<GameEnd>().PivkoDoor();
            return;
        }

        OnDoorUnlocked?.Invoke(this, EventArgs.Empty);
        oppening = true;
        GetComponent<ItemTerget>().enabled = false;
        GetComponent<Collider>().enabled = false;

        var instance = RuntimeManager.CreateInstance(openSFXEvent);
        instance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
        instance.start();
        instance.release();

        trigger.SetActive(false);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position - transform.right*1.5f + Vector3.up, 0.2f);
    }
}
