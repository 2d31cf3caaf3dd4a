/*
 * Asset data for one dialog: two lists of lines, one used for English and one for every other
 * language, with each line tagged by its speaker.
 */
using UnityEngine;

[System.Serializable]
public class DialogPart
{
    public Speaker speaker;
    [TextArea]
    public string text;
}

[CreateAssetMenu(fileName ="Dialog", menuName = "ScriptableObjects/Dialog")]
public class DialogSO : ScriptableObject
{
    public DialogPart[] dialogParts;
    public DialogPart[] dialogPartsEN;
}

//ENUM of who says a dialog part
public enum Speaker
{
    player,
    cat,
    enemy
}
