/*
 * Plays footsteps from distance walked, firing a step sound each time accumulated movement reaches
 * metersPerStep. The sound is tagged with the ground material under the object. When movement
 * stops after a step, one closing step plays after about the last step interval divided by 1.2. A
 * fall sound plays when the player's OnFallEnd event fires.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class Footsteps : MonoBehaviour
{
    public EventReference footstepEvent;
    public EventReference fallEvent;

    private float distanceTreveled;
    [SerializeField]
    private float metersPerStep = 1;
    private float lastStepTime;
    private float timeBetweenStep;


    private Vector3 lastPos;

    [SerializeField]
    private bool doLastStep = true;
    private bool didLastStep;

    private void Start()
    {
        lastPos = transform.position;
        FindObjectOfType<PlayerController>().OnFallEnd += PlayFall;
    }

    private void PlayFall(object sender, System.EventArgs e)
    {
        EventInstance instance = RuntimeManager.CreateInstance(fallEvent);
        instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        instance.start();
        instance.release();
    }

    private void Update()
    {
        float distThisFrame = Vector3.Distance(lastPos, transform.position);
        // A move of more than 1 unit in one frame, such as a teleport, is not counted as walking.
        if (distThisFrame <= 1)
        {
            distanceTreveled += distThisFrame;
        }

        // This counts down the previous step interval at 1.2x speed while the position is
        // unchanged. Steps 0.5 s apart give a closing step about 0.42 s after stopping.
        if (Vector3.Distance(lastPos, transform.position) == 0 && didLastStep && doLastStep)
        {
            timeBetweenStep -= Time.deltaTime * 1.2f;
            if (timeBetweenStep <= 0 )
            {
                didLastStep = false;

                // A 1.1-unit ray cast down from 1 unit above the position must hit ground,
                // reaching 0.1 below the feet; otherwise no sound plays.
                if (!Physics.Raycast(transform.position + Vector3.up, Vector3.down, out RaycastHit hit, 1.1f)) return;

                Material material = hit.collider.GetComponent<Renderer>().material;

                EventInstance instance = RuntimeManager.CreateInstance(footstepEvent);
                // _SoundTag is integer-divided by 3 for the parameter; for example, tag 7 gives 2.
                instance.setParameterByName("GroudMaterial", material.GetInt("_SoundTag") / 3);
                instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
                instance.start();
                instance.release();
            }
        }

        if (distanceTreveled >= metersPerStep)
        {
            // The interval since the previous step is stored for the closing-step timer.
            timeBetweenStep = Time.time - lastStepTime;
            lastStepTime = Time.time;

            // Subtracting keeps the remainder: 1.3 m walked with 1 m steps leaves 0.3 m toward the
            // next step.
            distanceTreveled -= metersPerStep;

            // Updated before the ground check, so a miss does not count this frame's distance again.
            lastPos = transform.position;
            if (!Physics.Raycast(transform.position + Vector3.up, Vector3.down, out RaycastHit hit, 1.1f)) return;
            
            Material material = hit.collider.GetComponent<Renderer>().material;

            EventInstance instance = RuntimeManager.CreateInstance(footstepEvent);
            instance.setParameterByName("GroudMaterial", material.GetInt("_SoundTag") / 3);
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
            instance.start();
            instance.release();
            // This arms the closing step; it stays unarmed if the ground check above returned
            // early.
            didLastStep = true;
        }

        lastPos = transform.position;
    }
}
