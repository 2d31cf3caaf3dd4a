using UnityEngine;

public class MainMenu : MonoBehaviour
{
    [SerializeField] private GameObject continueButton;
    [SerializeField] private Sprite noSaveSprite;
    [SerializeField] private Sprite noSaveSpriteEN;

    // Start is called before the first frame update
    void Start()
    {
        // With no save present, the continue button is disabled and swapped to the no-save art for
        // both languages.
        if(!SaveSystem.CheckForSave())
        {
            continueButton.GetComponent<CustomButton>().Disable();
            continueButton.GetComponent<TranslateImgOnEnable>().SetNewSprites(noSaveSprite, noSaveSpriteEN);
        }
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.I) && Input.GetKey(KeyCode.Tab))
        {
            Debug.Log("Save deleated");
            SaveSystem.ClearSaves();
        }
    }
}
