/*
 * Exposes the scene's manager statically and broadcasts language changes to every subscribed
 * handler.
 */
using System;
using UnityEngine;

public class TranslateManager : MonoBehaviour
{
    public EventHandler OnTranslateChange;
    public static TranslateManager Instance;

    private void Awake()
    {
        // If several instances run Awake, the last one wins.
        Instance = this;
    }

    public void CallTranslateChange()
    {
        OnTranslateChange?.Invoke(this, EventArgs.Empty);
    }
}
