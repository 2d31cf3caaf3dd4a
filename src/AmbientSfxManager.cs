/*
 * Plays one ambience event at this object's position and drives the global FMOD parameter
 * "RoomSize" from whether a Default-layer collider lies within 9 units straight above the player.
 * Start sets the ramp value t to an end state, so the first frame does not fade. Update then moves
 * t toward 0 or transitionTime at one unit per second.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

public class AmbientSfxManager : MonoBehaviour
{
    public EventReference ambient_Event;
    private EventInstance ambient_Instance;
    
    private Transform player;

    [SerializeField]
    private float t;
    [SerializeField]
    private bool inSmallRoom;

    [SerializeField]
    private float transitionTime = 0.4f;

    private void Start()
    {
        ambient_Instance = RuntimeManager.CreateInstance(ambient_Event);
        ambient_Instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        ambient_Instance.start();

        player = FindObjectOfType<PlayerController>().transform;

        Ray ray = new Ray(player.position, Vector3.up);
        inSmallRoom = Physics.Raycast(ray, 9, LayerMask.GetMask("Default"));
        if (inSmallRoom)
        {
            t = 1;
        }
        else
        {
            t = 0;
        }
    }

    private void Update()
    {
        Ray ray = new Ray(player.position, Vector3.up);
        inSmallRoom = Physics.Raycast(ray, 9, LayerMask.GetMask("Default"));
        if (inSmallRoom)
        {
            t += Time.deltaTime;
        }
        else
        {
            t -= Time.deltaTime;
        }
        // t stays within 0..transitionTime, so the parameter runs 0..1. With 0.4, a player
        // stepping under a ceiling reaches 1 after 0.4 s. Start's t = 1 is clamped here to 0.4,
        // which also gives 1.
        t = Mathf.Clamp(t, 0f, transitionTime);
        RuntimeManager.StudioSystem.setParameterByName("RoomSize", t/transitionTime);
    }

    public void StopAmbient()
    {
        ambient_Instance.stop(STOP_MODE.ALLOWFADEOUT);
    }

    private void OnDestroy()
    {
        ambient_Instance.release();
    }
}
