/*
 * Runs the on-screen dialog. StartDialog picks a DialogSO's parts by the saved language, opens the
 * box on the first part and raises OnDialogStart. Each Space or left click in Update then advances
 * one part. The press after the last part hides the box, resets state and raises OnDialogEnd.
 * ShowDialogPart sets the speaker label, frame sprite and cat.yapping, and FMOD one-shots mark the
 * start, each step and the end.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using FMODUnity;
using System;

public class DialogController : MonoBehaviour
{
    public EventReference start_Dialog_Event;
    public EventReference end_Dialog_Event;
    public EventReference next_Dialog_Event;
 
    [Space]
    [SerializeField] CombatManager cm;
    Cat cat;

    [Space]
    [SerializeField] AnimateOnEnable dialogObj;
    [SerializeField] Image frame;
    [SerializeField] TextMeshProUGUI catNameText;
    [SerializeField] TextMeshProUGUI enemyNameText;
    [SerializeField] TextMeshProUGUI playerNameText;
    [SerializeField] TextMeshProUGUI dialogText;

    [Space]
    [SerializeField] Sprite playerFrame;
    [SerializeField] Sprite enemyFrame;
    [SerializeField] Sprite catFrame;

    // cannot interact with dialog if sheated into it
    public DialogPart[] dialog;
    public DialogSO dialogSO;
    /// <summary>
    /// Index of the next part to show. A value of 0 means the box is not yet open, and a value
    /// equal to dialog.Length means the next press closes it.
    /// </summary>
    [HideInInspector] public int partIndex = 0;

    // can interact ONLY with dialog
    public bool inDialog = false;

    // check if dialog is freshly started, or if buffer has not been reset since
    bool dialogJustStarted = true;

    DialogPart dialogPart;


    public event EventHandler OnDialogStart;
    public event EventHandler OnDialogEnd;

    string language;

    // Start is called before the first frame update
    void Start()
    {
        cat = FindObjectOfType<Cat>();
        HideDialogObj();
    }

    // Update is called once per frame
    void Update()
    {
        // Input is ignored while dialogJustStarted is set, so the key or click that triggered
        // StartDialog cannot also skip the first part; the flag is cleared right after this check
        // each frame.
        if ((Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Mouse0)) 
            && inDialog && !CombatManager.stopped && !dialogJustStarted)
        {
            ProgressDialog();
        }

        // reset dialogJust Started
        dialogJustStarted = false;
    }




    private void ProgressDialog()
    {
        // The first call opens the box and later calls play the next-part sound; both then fall
        // through to show dialog[partIndex].
        if (partIndex == 0)
        {
            ShowDialogObj();
        }
        else if (partIndex >= dialog.Length)
        {
            // State is reset before OnDialogEnd is raised, so handlers already see inDialog false
            // and partIndex 0.
            HideDialogObj();
            partIndex = 0;
            inDialog = false;
            dialogPart = null;
            OnDialogEnd?.Invoke(this, EventArgs.Empty);
            PlayOneShot(end_Dialog_Event);
            return;
        }
        else
        {
            PlayOneShot(next_Dialog_Event);
        }

        ShowDialogPart();
        partIndex++;
    }

    public void StartDialog(DialogSO dialogToShow)
    {
        language = PlayerPrefs.GetString("language");
        dialogJustStarted = true;
        dialogSO = dialogToShow;

        // Any language other than "en" uses the Czech parts, as LanguageHelper does.
        if ((dialogToShow.dialogParts.Length == 0 && language != "en") ||
            (dialogToShow.dialogPartsEN.Length == 0 && language == "en"))
        {
            // An empty part list for the chosen language ends at once, without setting inDialog,
            // playing the start sound or raising OnDialogStart.
            OnDialogEnd?.Invoke(this, EventArgs.Empty);
            return;
        }

        PlayOneShot(start_Dialog_Event);
        partIndex = 0;

        if (language == "en")
        {
            dialog = dialogToShow.dialogPartsEN;
        }
        else
        {
            dialog = dialogToShow.dialogParts;
        }
        inDialog = true;
        // Shows part 0 and leaves partIndex at 1; OnDialogStart is raised only after the box is
        // already visible.
        ProgressDialog();
        OnDialogStart?.Invoke(this, EventArgs.Empty);
    }

    void ShowDialogPart()
    {
        dialogPart = dialog[partIndex];

        string nameString = "name";
        // All labels and the yapping flag are reset first so only the current speaker's stays on;
        // a speaker outside the three cases shows no label and keeps the previous frame.
        catNameText.enabled = false;
        enemyNameText.enabled = false;
        playerNameText.enabled = false;
        cat.yapping = false;

        switch (dialogPart.speaker)
        {
            case Speaker.player:
                playerNameText.enabled = true;
                frame.sprite = playerFrame;
                break;
            case Speaker.cat:
                cat.yapping = true;
                catNameText.enabled = true;
                catNameText.text = LanguageHelper.Select("Kočka:", "Cat");
                frame.sprite = catFrame;
                break;
            case Speaker.enemy:
                enemyNameText.enabled = true;
                if (cm.enemy != null)
                {
                    nameString = LanguageHelper.Select(cm.enemy.enemyName, cm.enemy.enemyNameEN) + ":";
                }
                else
                {
                    nameString = "";
                }
                enemyNameText.text = nameString;
                frame.sprite = enemyFrame;
                break;
        }

        dialogText.text = dialogPart.text;
    }

    void ShowDialogObj()
    {
        dialogObj.gameObject.SetActive(true);
    }

    void HideDialogObj()
    {
        cat.yapping = false;
        dialogObj.Hide();
    }

    void PlayOneShot(EventReference eventReference)
    {
        // Each one-shot gets a fresh instance placed at this object; releasing right after start
        // lets the sound play out and then be freed.
        var instance = RuntimeManager.CreateInstance(eventReference);
        instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        instance.start();
        instance.release();
    }
}
