/*
 * Shows a button label in Czech or English according to the stored language preference. The label
 * is set at start and again each time the linked custom button raises its pressed event.
 */
using TMPro;
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI buttonText;
    [SerializeField] private string czText;
    [SerializeField] private string enText;
    [SerializeField] private CustomButton button;

    // Start is called before the first frame update
    void Start()
    {
        SetText();
    }

    /// <summary>
    /// Unsubscribing here mirrors OnEnable, so a disabled object no longer reacts to presses.
    /// </summary>
    private void OnDisable()
    {
        button.OnButtonPressed -= CallSetText;
    }
    
    private void OnEnable()
    {
        button.OnButtonPressed += CallSetText;
    }

    private void CallSetText(object sender, System.EventArgs e)
    {
        SetText();
    }

    private void SetText()
    {
        // With no stored preference Czech is written as the default, so later reads of the key
        // also return cz.
        if(!PlayerPrefs.HasKey("language"))
        {
            PlayerPrefs.SetString("language", "cz");
        }
        switch (PlayerPrefs.GetString("language"))
        {
            case "cz":
                buttonText.text = czText;
                break;
            case "en":
                buttonText.text = enText;
                break;
            // Any unrecognised value falls back to the Czech label.
            default:
                buttonText.text = czText;
                break;
        }
    }
}
