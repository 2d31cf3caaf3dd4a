/*
 * Each frame, casts a ray from the mouse into the StatusEffects layer, up to 5 units away. On a
 * hit, it moves the description panel to the hit point and shows it in place of the HP panel. The
 * text is picked by matching the name of the hovered Image's sprite against statSprites, and
 * LanguageHelper selects the language. When CombatManager.stopped is set or nothing is hit, the HP
 * panel returns and the description is hidden.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StatusTooltip : MonoBehaviour
{
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject descriptionObj;
    [SerializeField] private GameObject hpObj;
    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private Sprite[] statSprites;
    /// <summary>
    /// Entries pair with statSprites by index, so this array needs an entry for every sprite index.
    /// </summary>
    [SerializeField] private StatusTooltipText[] tooltipTexts;

    // Update is called once per frame
    void Update()
    {
        Vector3 mousePos = Input.mousePosition;
        mousePos.z = 10;
        mousePos = cam.ScreenToWorldPoint(mousePos);
        Vector3 mousePos2 = new Vector3((Input.mousePosition.x * (800 / UnityEngine.Screen.width)),(Input.mousePosition.y * (600 / UnityEngine.Screen.height)));
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
       
        if (!CombatManager.stopped && Physics.Raycast(ray, out RaycastHit hit, 5, LayerMask.GetMask("StatusEffects")))
        {
            descriptionObj.SetActive(true);
            descriptionObj.transform.position = hit.point;
            // The hit collider's object must carry an Image, whose sprite identifies the status.
            Sprite hoveredSprite = hit.collider.gameObject.GetComponent<Image>().sprite;
            // If no sprite name matches, the index stays 0 and the first entry's text is shown.
            int foundIndex = 0;
            for (int i = 0; i < statSprites.Length; i++)
            {
                if(statSprites[i].name == hoveredSprite.name){
                    foundIndex = i;
                    break;
                }
            }

            //Popis kterej se ukazuje pod kurzorem
            
            nameText.text = LanguageHelper.Select(tooltipTexts[foundIndex].statName, tooltipTexts[foundIndex].statNameEN);
            descriptionText.text = LanguageHelper.Select(tooltipTexts[foundIndex].statDescription, tooltipTexts[foundIndex].statDescriptionEN);
            hpObj.SetActive(false);
        }
        else
        {
            hpObj.SetActive(true);
            descriptionObj.SetActive(false);
        }
    }
}

/// <summary>
/// Holds the tooltip name and description in both languages. LanguageHelper.Select picks between
/// the plain field and its EN counterpart.
/// </summary>
[System.Serializable]
public class StatusTooltipText
{
    public string statName;
    public string statNameEN;
    [TextArea] public string statDescription;
    [TextArea] public string statDescriptionEN;
}
