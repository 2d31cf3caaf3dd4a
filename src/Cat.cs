/*
 * Drives the cat companion's visibility, blink/yap/eat sprite animation and chain sound effects.
 * Awake hides the cat and its three chain renderers until the bag is picked up, then ShowCat
 * reveals them and unsubscribes itself. Cat-feeding events from ItemHoldingControler start an
 * eating phase that Update animates. ThrowCat hides the cat again, and HitCat pushes its
 * Rigidbody2D sideways.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class Cat : MonoBehaviour
{
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private float blinkInterval = 2.3f;
    [SerializeField] private float blinkTime = 0.03f;
    [SerializeField] private float yapInterval = 0.2f;
    [SerializeField] private float eatTime = 0.8f;
    [Space]
    [SerializeField] private SpriteRenderer sr;
    [SerializeField] private SpriteRenderer[] chainsr;
    [SerializeField] private Sprite normalSprite;
    [SerializeField] private Sprite blinkSprite;
    [SerializeField] private Sprite yapSprite;

    public EventReference chain_Event;

    public bool yapping;
    public bool eating;
    public bool closedEyes;

    /// <summary>
    /// Time since the last sprite toggle; it is compared against whichever interval the current
    /// state selects.
    /// </summary>
    private float intervalT;
    private float eatTimeT;

    /// <summary>
    /// Flips on each tick, so every other tick shows the normal sprite between yap or blink frames.
    /// </summary>
    private bool inPose;

    private void Awake() {
        BagController bagController = FindObjectOfType<BagController>();
        
        // Awake assumes a BagController and an ItemHoldingControler exist in the scene.
        if (!bagController.pickedUp) {
            sr.enabled = false;
            chainsr[0].enabled = false;
            chainsr[1].enabled = false;
            chainsr[2].enabled = false;
            bagController.OnBagPickup += ShowCat;
        }

        ItemHoldingControler ihc = FindObjectOfType<ItemHoldingControler>();
        ihc.OnCatGood += ProcessGood;
        ihc.OnCatBad += ProcessBad;

    }

    /// <summary>
    /// Restarting eatTimeT here makes a repeat feeding extend the eating phase from zero again.
    /// </summary>
    private void ProcessGood(object sender, System.EventArgs e) {
        eating = true;
        eatTimeT = 0f;
    }

    private void ProcessBad(object sender, System.EventArgs e) {

    }

    private void ShowCat(object sender, System.EventArgs e) {
        sr.enabled = true;
        chainsr[0].enabled = true;
        chainsr[1].enabled = true;
        chainsr[2].enabled = true;

        // Unsubscribing keeps a later OnBagPickup from showing the cat again after ThrowCat hid
        // it.
        FindObjectOfType<BagController>().OnBagPickup -= ShowCat; 
    }

    public void ThrowCat() {
        sr.enabled = false;
        chainsr[0].enabled = false;
        chainsr[1].enabled = false;
        chainsr[2].enabled = false;

        EventInstance chainSound = RuntimeManager.CreateInstance(chain_Event);
        chainSound.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        chainSound.start();
        chainSound.release();
    }

    /// <summary>
    /// dir scales a 2000-unit force along world x; its sign picks the direction. The chain sound
    /// only plays while the cat is visible.
    /// </summary>
    public void HitCat(float dir) {
        rb.AddForce(Vector2.right * dir * 2000f);
        if (sr.enabled) {
            EventInstance chainSound = RuntimeManager.CreateInstance(chain_Event);
            chainSound.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
            chainSound.start();
            chainSound.release();
        }
    }

    private void Update() {
        intervalT += Time.deltaTime;
        eatTimeT += Time.deltaTime;

        // Idle ticks every blinkInterval; yapping or eating tick every yapInterval; a closed eye
        // reopens after blinkTime.
        float interval = blinkInterval;
        if (yapping || eating)
            interval = yapInterval;
        else if (closedEyes)
            interval = blinkTime;

        if (intervalT >= interval) {
            intervalT = 0f;
            inPose = !inPose; 
            
            Sprite sprite = normalSprite;

            // Idle trace with 2.3 s: at 2.3 s inPose turns true and the sprite stays normal; at
            // 4.6 s it turns false and the cat blinks; 0.03 s later the eye reopens. The result is
            // one brief blink every 4.6 s. Yapping instead alternates yap and normal sprites every
            // 0.2 s.
            if ((yapping || eating) && !inPose) {
                sprite = yapSprite;
            }
            else if (!closedEyes && !inPose) {
                closedEyes = true;
                sprite = blinkSprite;
            }
            else
                closedEyes = false;


            // Eating ends only on a tick after eatTime has passed, so with 0.2 s ticks and 0.8 s
            // it stops on the first tick past 0.8 s.
            if (eatTimeT > eatTime && eating) {
                eating = false;
                sprite = normalSprite;
            }
            
            sr.sprite = sprite;
        }
    }
}
