/*
 * Shows a StatusManager's active statuses as icons with their remaining durations, redrawing
 * whenever the manager raises OnStatusesChanged.
 */
using UnityEngine;
using TMPro;

public class StatusDisplayManager : MonoBehaviour
{
    [HideInInspector] public StatusManager sm;
    [SerializeField] GameObject[] statusObjs;
    TextMeshProUGUI[] durationTxts;

    void Start()
    {
        durationTxts = new TextMeshProUGUI[statusObjs.Length];
        for (int i = 0; i < statusObjs.Length; i++)
        {
            durationTxts[i] = statusObjs[i].GetComponentInChildren<TextMeshProUGUI>();
        }

        for (int i = 0; i < statusObjs.Length; i++)
        {
            statusObjs[i].SetActive(false);
        }
    }

    public void SetSM(StatusManager _sm)
    {
        // Unhooks the previous manager first, so an old one cannot keep redrawing this display.
        if (sm != null) { sm.OnStatusesChanged -= DisplayStatuses; }
        sm = _sm;
        sm.OnStatusesChanged += DisplayStatuses;
    }

    void DisplayStatuses(object sender, System.EventArgs e)
    {
        foreach (GameObject child in statusObjs)
        {
            child.SetActive(false);
        }

        for (int i = 0; i < sm.statuses.Count; i++)
        {
            // The status enum value is the icon index, so statusObjs must follow the StatusNames
            // order; for example, Stun shows statusObjs[6].
            int index = (int)sm.statuses[i].statusName;
            statusObjs[index].SetActive(true);
            durationTxts[index].text = sm.statuses[i].duration.ToString();
        }
    }
}
