/*
 * Keeps this object alive across scene loads once SendLoadMassage is called.
 */
using UnityEngine;

public class GameLoadMassanger : MonoBehaviour
{
    public void SendLoadMassage()
    {
        DontDestroyOnLoad(gameObject);
    }
}
