/*
 * Spins the object around z at speed degrees per second when frequency is 0. Otherwise, every
 * frequency seconds, it snaps to a sine tilt of frequency*0.5*speed at most, which is 9 degrees
 * with the defaults.
 */
using UnityEngine;


public class RotateAnim : MonoBehaviour
{
    [SerializeField] private float frequency = 0.2f;
    [SerializeField] private float speed = 90;
    private float animT = 0;

    void Start()
    {
        // A random start phase staggers when several copies update.
        animT = Random.Range(0f, frequency);
    }

    // Update is called once per frame
    void Update()
    {
        if (frequency == 0)
        {
            transform.Rotate(0, 0, speed * Time.deltaTime);
            return;
        }

        animT += Time.deltaTime;
        if(animT >= frequency)
        {
            Quaternion rot = Quaternion.Euler(0, 0,frequency * Mathf.Sin(Time.time * 1) * 0.5f * speed);
            transform.localRotation = rot;
            animT = 0;
        }
    }
}
