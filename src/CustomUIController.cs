/*
 * Drives the CustomButton components with the mouse. Each frame it casts a ray from the camera
 * through the cursor, up to 10 units against the CustomUI layer, and marks the hit button as
 * hovered and the previous one as not hovered. On a left click it plays a sound and calls the
 * button's ProcessOnClick.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//Script general UI się to ovládá
public class CustomUIController : MonoBehaviour
{
    public EventReference hover_Event;
    public EventReference click_Event;

    [SerializeField]
    private Camera cam;
    LayerMask mask;
    CustomButton button;
    private void Start()
    {
        mask = LayerMask.GetMask("CustomUI");
    }

    private void Update()
    {
        if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 10, mask) && hit.collider.gameObject.GetComponent<CustomButton>())
        {
            // The hover sound plays only when the hovered button changes, including from no button
            // to one, and muted buttons stay silent.
            if (button != hit.collider.gameObject.GetComponent<CustomButton>())
            {
                if (!hit.collider.gameObject.GetComponent<CustomButton>().mute)
                {
                    PlayOneShot(hover_Event);
                }
            }
            if (button)
            {
                button.hovered = false;
            }
            button = hit.collider.gameObject.GetComponent<CustomButton>();
            button.hovered = true;
        }
        else if (button)
        {
            // The cursor is no longer over any button, so the last one is unhovered and forgotten.
            button.hovered = false;
            button = null;
        }

        // The click goes to the button hovered this frame; the disabled check happens inside
        // ProcessOnClick.
        if (button && Input.GetKeyDown(KeyCode.Mouse0))
        {
            if (!button.mute)
            {
                PlayOneShot(click_Event);
            }
            button.ProcessOnClick();
        }
    }

    private void PlayOneShot(EventReference eventReference)
    {
        var instance = RuntimeManager.CreateInstance(eventReference);
        instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        instance.start();
        instance.release();
    }
}
