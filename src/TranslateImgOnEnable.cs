/*
 * Keeps an Image's sprite matched to the current language. The sprite is set on enable and set
 * again on every TranslateManager change notification while the component is enabled. In the
 * editor, OnValidate warns when the English sprite is missing and fills the primary sprite from
 * the Image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TranslateImgOnEnable : MonoBehaviour
{
    [SerializeField] private Image imgSource;
    [SerializeField] private Sprite sprite;
    [SerializeField] private Sprite spriteEN;
    

    private void OnEnable()
    {
        Translate();
        // Depends on TranslateManager.Instance being set in its Awake. Unsubscribing in OnDisable
        // stops handlers from stacking when the object is re-enabled.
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
        imgSource.sprite = LanguageHelper.SelectIMG(sprite, spriteEN);
    }

    private void OnValidate()
    {
        if (spriteEN == null)
        {
            Debug.LogWarning(transform.name + " is missing a translation", this);
        }
        
        if (sprite == null && imgSource != null)
        {
            // Defaults the primary sprite to whatever the Image shows, but only while it is unset.
            sprite = imgSource.sprite;
        }
    }

    /// <summary>
    /// The new pair is applied at once.
    /// </summary>
    public void SetNewSprites(Sprite _sprite, Sprite _spriteEn)
    {
        sprite = _sprite;
        spriteEN = _spriteEn;
        Translate();
    }
}
