/*
 * Shows floating combat pop-ups for hit, bleed, heal, miss, wait and up to three status icons.
 * Each Play method activates its object at a random offset around a shared start point and resets
 * its timer. Update advances the timer of every active pop-up and calls Animate, which rises it
 * toward a target above the start and hides it once the eased progress reaches 1. Start must run
 * first, since it records the shared start position from hitObj.
 */
using TMPro;
using UnityEngine;

public class CombatEffectAnimation : MonoBehaviour
{
    /// <summary>
    /// The three status slots let up to three status icons float at once; PlayStat fills the first
    /// free slot.
    /// </summary>
    [SerializeField] private Transform[] statObjs = new Transform[3]; 
    [SerializeField] private SpriteRenderer[] statSrs = new SpriteRenderer[3];
    [SerializeField] private Sprite[] statSprites;
    [Space]
    [SerializeField] private float distance = 0.5f;
    [SerializeField] private float animSpeed = 0.2f;
    /// <summary>
    /// Raises normalized time to this power, so a pop-up starts slowly and then speeds up.
    /// </summary>
    [SerializeField] private float exponent = 3f;
    [Space]
    
    [SerializeField] private float spawnDis = 0.3f; 

    [Space]
    [SerializeField] private Transform hitObj;
    [SerializeField] private TextMeshProUGUI hitText;
    [SerializeField] private Transform bleedObj;
    [SerializeField] private TextMeshProUGUI bleedText;
    [SerializeField] private Transform healObj;
    [SerializeField] private TextMeshProUGUI healText;
    [SerializeField] private Transform missObj;
    [SerializeField] private Transform waitObj;

    private Vector3 startPos;
    private Vector3 targetPos;
    private Vector3[] statOffsets = new Vector3[3];
    private Vector3 hitOffset;
    private Vector3 bleedOffset;
    private Vector3 healOffset;
    private Vector3 missOffset;
    private Vector3 waitOffset;
   
    private float[] statTs = new float[3];
    private float hitT;
    private float bleedT;
    private float healT;
    private float missT;
    private float waitT;

    private void Start() {
        // All pop-ups share hitObj's local position as their base, so they should share a parent
        // space.
        startPos = hitObj.localPosition;

        hitObj.gameObject.SetActive(false); 
        bleedObj.gameObject.SetActive(false); 
        healObj.gameObject.SetActive(false);
        statObjs[0].gameObject.SetActive(false);
        statObjs[1].gameObject.SetActive(false);
        statObjs[2].gameObject.SetActive(false);
        missObj.gameObject.SetActive(false);
        waitObj.gameObject.SetActive(false);
    }
    private void Update() {
        if (hitObj.gameObject.activeSelf) {
            hitT += Time.deltaTime;
            Animate(hitT, hitObj, hitOffset);
        }
        if (bleedObj.gameObject.activeSelf) {
            bleedT += Time.deltaTime;
            Animate(bleedT, bleedObj, bleedOffset);
        }
        if (healObj.gameObject.activeSelf) {
            healT += Time.deltaTime;
            Animate(healT, healObj, healOffset);
        }
        for (int i = 0; i < 3; i++) {
            if (statObjs[i].gameObject.activeSelf) {
                statTs[i] += Time.deltaTime;
                Animate(statTs[i], statObjs[i], statOffsets[i]);
            }
        }
        if (missObj.gameObject.activeSelf) {
            missT += Time.deltaTime;
            Animate(missT, missObj, missOffset);
        }
        if (waitObj.gameObject.activeSelf) {
            waitT += Time.deltaTime;
            Animate(waitT, waitObj, waitOffset);
        }
    }

    private void Animate(float animT, Transform obj, Vector3 offset) { 
        // Every pop-up targets the same point, distance units above the shared start, plus its own
        // offset.
        targetPos = startPos + Vector3.up * distance; 
        // animT is a copy, so this extra frame only affects this evaluation; the stored timer is
        // unchanged.
        animT += Time.deltaTime;

        // With animSpeed 0.2 and exponent 3, animT 0.1 gives 0.5 cubed = 0.125; t reaches 1 at 0.2
        // s.
        float t = Mathf.Pow(animT / animSpeed, exponent);
        obj.localPosition = Vector3.Lerp(startPos, targetPos, t) + offset;
    
        if (t >= 1f) { //ending
            // Only hitT is reset here; the other timers are reset when their pop-up is played
            // again.
            if (obj == hitObj) hitT = 0f;
            obj.gameObject.SetActive(false);
        }
    }

    private Vector3 GetRndPos() {
        // Rotates the component's up direction by a random angle about z and scales it by a random
        // length from 0 to spawnDis.
        return Quaternion.Euler(0f,0f,Random.Range(0f,360f)) * transform.up * Random.Range(0f,spawnDis);
    }

    /// <summary>
    /// Calling this while a hit is showing restarts it at a new offset with the new text.
    /// </summary>
    public void PlayHit(string amount) {
        hitObj.gameObject.SetActive(true);
        hitText.text = amount;
        hitOffset = GetRndPos();
        hitObj.localPosition = startPos + hitOffset;
        hitT = 0f;
    }
 
    public void PlayBleed(string amount) { 
        bleedObj.gameObject.SetActive(true);
        bleedText.text = amount;
        bleedOffset = GetRndPos();
        bleedObj.localPosition = startPos + bleedOffset;
        bleedT = 0f;
    }
    
    public void PlayHeal(string amount) {
        healObj.gameObject.SetActive(true);
        healText.text = amount;
        healOffset = GetRndPos();
        healObj.localPosition = startPos + healOffset;
        healT = 0f;
    }
    
    public void PlayStat(StatusNames status) {
        for (int i = 0; i < 3; i++) {
            if (!statObjs[i].gameObject.activeSelf) {
                statObjs[i].gameObject.SetActive(true);
                // The status enum's integer value indexes statSprites, so its order must match the
                // sprite array.
                statSrs[i].sprite = statSprites[(int)status];
                statOffsets[i] = GetRndPos();
                statObjs[i].localPosition = startPos + statOffsets[i];
                statTs[i] = 0f;
                // Returns after the first free slot; if all three are busy the status is not
                // shown.
                return;
            }
        }
    }

    /// <summary>
    /// Miss and wait have no text; only their position and timer are reset.
    /// </summary>
    public void PlayMiss() {
        missObj.gameObject.SetActive(true);
        missOffset = GetRndPos();
        missObj.localPosition = startPos + missOffset;
        missT = 0f;
    }
    public void PlayWait() {
        waitObj.gameObject.SetActive(true);
        waitOffset = GetRndPos();
        waitObj.localPosition = startPos + waitOffset;
        waitT = 0f;
    }
}
