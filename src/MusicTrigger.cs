/*
 * When any collider enters this trigger, plays the music event once at this object's position and
 * deactivates the object, so it fires only once.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class MusicTrigger : MonoBehaviour
{
    public EventReference musicEvent;

    private void OnTriggerEnter(Collider other)
    {
        EventInstance instance = RuntimeManager.CreateInstance(musicEvent);
        instance.set3DAttributes(RuntimeUtils.To3DAttributes( transform));
        instance.start();
        instance.release();

        gameObject.SetActive(false);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        // Editor marker only: a 4-unit cube raised 2 units, so it rests on the object's position.
        Gizmos.DrawWireCube(transform.position + Vector3.up*2, Vector3.one*4);
    }
}
