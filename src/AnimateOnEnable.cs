/*
 * Slides an object between a hidden spot (start local position plus hideOffset) and its start
 * position, taking moveSpeed seconds for a full slide. OnEnable snaps it to the hidden spot and,
 * unless stopAtStart is set, starts the slide in. Hide reverses the slide, and the object
 * deactivates itself once moveT drops below zero.
 */
using UnityEngine;

public class AnimateOnEnable : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed = 1f;
    [SerializeField]
    private Vector3 hideOffset;
    [SerializeField]
    private bool stopAtStart;

    private Vector3 startPos;

    public System.EventHandler OnHide;

    private void Awake()
    {
        startPos = transform.localPosition;
    }

    private float moveT;
    private bool show;
    private void Update()
    {
        if (show)
        {
            moveT += Time.deltaTime / moveSpeed;
        }
        else
        {
            moveT -= Time.deltaTime / moveSpeed;
            if(moveT < 0)
                gameObject.SetActive(false);
        }
        moveT = Mathf.Clamp01(moveT);
        transform.localPosition = Vector3.Lerp(startPos + hideOffset, startPos, moveT);
    }

    private void OnEnable()
    {
        if (!stopAtStart)
            show = true;
        moveT = 0f;
        transform.localPosition = Vector3.Lerp(startPos + hideOffset, startPos, moveT);
    }

    public void Hide()
    {
        show = false;
    }
}
