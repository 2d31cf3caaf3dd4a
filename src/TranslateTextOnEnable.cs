/*
 * Keeps a TextMeshPro label's text in the current language. The text is set on enable and set
 * again on every TranslateManager change notification while the component is enabled. In the
 * editor, OnValidate warns when the English text is missing and fills the primary text from the
 * label.
 */
using System;
using TMPro;
using UnityEngine;

public class TranslateTextOnEnable : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textMesh;
    [SerializeField] private string text;
    [SerializeField] private string textEN;
    

    private void OnEnable()
    {
        Translate();
        TranslateManager.Instance.OnTranslateChange += CallChangeTranslation;
    }

     private void OnDisable()
    {
        TranslateManager.Instance.OnTranslateChange -= CallChangeTranslation;
    }

    private void CallChangeTranslation(object sender, EventArgs e)
    {
        Translate();
    }

    private void Translate()
    {
        textMesh.text = LanguageHelper.Select(text, textEN);
    }

    private void OnValidate()
    {
        if (String.IsNullOrEmpty(textEN))
        {
            Debug.LogWarning(transform.name + " is missing a translation", this);
        }
        
        // Null and empty both count as unset, so the primary text is copied from the label's
        // current text.
        if (String.IsNullOrEmpty(text) && textMesh != null)
        {
            text = textMesh.text;
        }
    }
}
