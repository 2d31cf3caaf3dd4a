/*
 * Steps through a fixed sequence of credit panels, one per Space press or left click, after
 * StartCredits shows the first one.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
    [SerializeField]
    private GameObject mainObj;
    [SerializeField]
    private GameObject[] creditObjs;
    [SerializeField]
    private GameObject mezernik;
    [SerializeField]
    private GameObject border;

    /// <summary>
    /// 0 means the credits have not started, so Update ignores input until StartCredits moves the
    /// step to 1.
    /// </summary>
    private int step;

    public void StartCredits()
    {
        mainObj.SetActive(true);
        ProgressCredits();
    }

    private void Update()
    {
        if (step == 0)
        {
            return;
        }

        if (UnityEngine.Input.GetKeyDown(KeyCode.Space) || UnityEngine.Input.GetKeyDown(KeyCode.Mouse0))
        {
            ProgressCredits();
        }
    }

    /// <summary>
    /// Each step shows only creditObjs[step - 1]; step 5 also turns off mezernik and step 11 turns
    /// off border. This needs at least 12 entries, and past step 12 nothing changes, so the last
    /// panel stays up.
    /// </summary>
    private void ProgressCredits()
    {
        step++;

        if (step >= 1 && step <= 4)
        {
            OffObjs();
            creditObjs[step - 1].SetActive(true);
        }
        else if (step == 5)
        {
            OffObjs();
            mezernik.SetActive(false);
            creditObjs[step - 1].SetActive(true);
        }
        else if (step >= 6 && step <= 10)
        {
            OffObjs();
            creditObjs[step - 1].SetActive(true);
        }
        else if (step == 11)
        {
            OffObjs();
            creditObjs[step - 1].SetActive(true);
            border.SetActive(false);
        }
        else if (step == 12)
        {
            OffObjs();
            creditObjs[step - 1].SetActive(true);
        }
    }

    private void OffObjs()
    {
        foreach (var item in creditObjs)
        {
            item.SetActive(false);
        }
    }
}
