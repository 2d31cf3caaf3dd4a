/*
 * Shows a name picked at random from spellNames each time the object is enabled.
 */
using UnityEngine;
using TMPro;

public class SpellIndicator : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI text;
    [SerializeField] string[] spellNames;

    void OnEnable()
    {
        text.text = spellNames[Random.Range(0, spellNames.Length)];
    }
}
