/*
 * Acts as a button that CustomUIController drives by setting hovered and calling ProcessOnClick.
 * Each frame the hover state either scales the button or swaps its sprite. A click runs one of a
 * fixed set of actions, several of which fade the screen and then load a scene by build index, and
 * then raises OnButtonPressed.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CustomButton : MonoBehaviour
{
    public bool hover = true;

    [SerializeField]
    private ButtonFunction function;
    public bool hovered, mute;
    public bool disabled;
    [SerializeField]
    private Sprite hoveredSprite;
    private Sprite normalSprite;
    [SerializeField]
    private float hoverScale = 1.2f;

    private Image image;

    public EventHandler OnButtonPressed;

    [Serializable]
    private enum ButtonFunction
    {
        Continue,
        RestartGame,
        RestartCheckpoint,
        LoadGame,
        Exit,
        MainMenu,
        SwitchLanguage,
        ClickQ,
        ClickE,
        OpenRing,
        LoadSavedGame
    }

    private int sceneToLoad;

    private void OnEnable()
    {
        // Resetting the scale means a button disabled while enlarged comes back at normal size.
        transform.localScale = Vector3.one;
    }

    private void Start()
    {
        if (GetComponent<Image>())
        {
            image = GetComponent<Image>();
            normalSprite = image.sprite;
        }
    }

    /// <summary>
    /// With no hovered sprite the scale moves 2 per second toward hoverScale or back to 1. At 60
    /// fps that is about 0.033 per frame, so going from 1 to 1.2 takes about six frames. Clamping
    /// on x keeps the scale uniform.
    /// </summary>
    private void Update()
    {
        if (disabled)
        {
            return;
        }

        if (!hover)
        {
            return;
        }

        if (hoveredSprite == null)
        {
            float mult = -1;
            if (hovered)
            {
                mult = 1;
            }

            transform.localScale += Vector3.one * 2 * Time.deltaTime * mult;
            transform.localScale = Mathf.Clamp(transform.localScale.x, 1, hoverScale) * Vector3.one;
        }
        else
        {
            if (image != null)
            {
                if (hovered)
                {
                    image.sprite = hoveredSprite;
                }
                else
                {
                    image.sprite = normalSprite;
                }
            }
        }
    }

    /// <summary>
    /// A disabled button does nothing and raises no event.
    /// </summary>
    public void ProcessOnClick()
    {
        if (disabled)
        {
            return;
        }

        switch (function)
        {
            case ButtonFunction.Continue:
                FindObjectOfType<NothingTimer>().Continue();
                break;
            case ButtonFunction.RestartGame:
                // The handler is subscribed before the fade starts; LoadSceneAfterFade
                // unsubscribes itself and then loads sceneToLoad.
                ScreenFade.Instance.OnFadeFinish += LoadSceneAfterFade;
                sceneToLoad = SceneManager.GetActiveScene().buildIndex;
                ScreenFade.Instance.FadeIn();
                break;
            case ButtonFunction.RestartCheckpoint:
                FindObjectOfType<CheckPointManager>().LoadLastCheckpoit();
                FindObjectOfType<NothingTimer>().Continue();
                break;
            case ButtonFunction.LoadGame:
                ScreenFade.Instance.OnFadeFinish += LoadSceneAfterFade;
                sceneToLoad = 1;
                ScreenFade.Instance.FadeIn();
                break;
            case ButtonFunction.Exit:
                Application.Quit();
                break;
            case ButtonFunction.MainMenu:
                sceneToLoad = 0;
                ScreenFade.Instance.OnFadeFinish += LoadSceneAfterFade;
                ScreenFade.Instance.FadeIn();
                break;
            case ButtonFunction.SwitchLanguage:
                SwitchLanguage();
                break;
            case ButtonFunction.ClickQ:
                FindObjectOfType<PlayerController>().ClickedQ();
                break;
            case ButtonFunction.ClickE:
                FindObjectOfType<PlayerController>().ClickedE();
                break;
            case ButtonFunction.OpenRing:
                FindAnyObjectByType<CombatManager>().SwitchRing();
                break;
            case ButtonFunction.LoadSavedGame:
                FindAnyObjectByType<GameLoadMassanger>().SendLoadMassage();
                sceneToLoad = 1;
                ScreenFade.Instance.OnFadeFinish += LoadSceneAfterFade;
                ScreenFade.Instance.FadeIn();
                break;
        }

        OnButtonPressed?.Invoke(this, EventArgs.Empty);
    }

    private void LoadSceneAfterFade(object sender, EventArgs e)
    {
        ScreenFade.Instance.OnFadeFinish -= LoadSceneAfterFade;
        SceneManager.LoadScene(sceneToLoad);
    }

    /// <summary>
    /// Toggles the stored language between cz and en. With no stored key it first writes cz and
    /// then flips it, so the first press gives en; any other stored value is reset to cz.
    /// Translations are refreshed afterwards.
    /// </summary>
    private void SwitchLanguage()
    {
        if (!PlayerPrefs.HasKey("language"))
        {
            PlayerPrefs.SetString("language", "cz");
        }

        string lang = PlayerPrefs.GetString("language");
        switch (lang)
        {
            case "cz":
                PlayerPrefs.SetString("language", "en");
                break;
            case "en":
                PlayerPrefs.SetString("language", "cz");
                break;
            default:
                PlayerPrefs.SetString("language", "cz");
                break;
        }

        TranslateManager.Instance.CallTranslateChange();
    }

    /// <summary>
    /// Stops hover effects and clicks for this instance; nothing in this class sets disabled back
    /// to false.
    /// </summary>
    public void Disable()
    {
        disabled = true;
    }
}
