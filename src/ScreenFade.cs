/*
 * Fades an Image's alpha in or out and raises OnFadeFinish when a fade ends; Instance points to
 * the last ScreenFade to run Awake. fadeT runs between 0 and fadeSpeed, so with 0.24 a fade lasts
 * 0.24 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFade : MonoBehaviour
{
    public static ScreenFade Instance;

    [SerializeField]
    private Image fadeImage;

    private float fadeT;
    private float fadeDir;
    private bool fading;

    [SerializeField]
    private float fadeSpeed = 0.24f;

    [SerializeField]
    private bool fadeOnStart;

    public System.EventHandler OnFadeFinish;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        if (fadeOnStart)
            FadeAway();
        else
            fadeImage.enabled = false;
    }

    private void Update()
    {
        if (!fading)
            return;
        fadeT += Time.deltaTime * fadeDir;
        fadeT = Mathf.Clamp01(fadeT);
        Color c = fadeImage.color;
        // Alpha is fadeT / fadeSpeed. Halfway through a 0.24 s fade, fadeT 0.12 gives alpha 0.5.
        c.a = fadeT / fadeSpeed;
        fadeImage.color = c;

        if(fadeT / fadeSpeed >= 1f)
        {
            fading = false;
            OnFadeFinish?.Invoke(this, System.EventArgs.Empty);
        }
        else if (fadeT/fadeSpeed <= 0f)
        {
            fading = false;
            // After fading away the Image is disabled so it stops drawing, while a fade in leaves
            // it enabled at full alpha.
            fadeImage.enabled = false;
            OnFadeFinish?.Invoke(this, System.EventArgs.Empty);
        }
    }

    public void FadeAway()
    {
        fading = true;
        fadeT = fadeSpeed;
        fadeDir = -1f;
        fadeImage.enabled = true;
        Color c = fadeImage.color;
        c.a = 1f;
        fadeImage.color = c;
    }

    public void FadeIn()
    {
        fading = true;
        fadeT = 0f;
        fadeDir = 1f;
        fadeImage.enabled = true;
        Color c = fadeImage.color;
        c.a = 0f;
        fadeImage.color = c;
    }
}
