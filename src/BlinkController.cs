/*
 * Plays an eye blink on a UI Image, where sprite index 0 is open and the last index is closed.
 * Awake sets CombatManager.stopped and starts opening the eyes; when that opening ends,
 * OnEyesOpened clears the pause. CloseEyes pauses play again and animates shut. Update animates
 * only while state differs from targetState. Each finished run raises OnEyesClosed or
 * OnEyesOpened, followed by OnAnimFinished.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkController : MonoBehaviour
{
    [SerializeField]
    private float interval = 0.4f;

    [SerializeField]
    private Sprite[] sprites;
    [SerializeField]
    private Image source;
    private int index;

    private int state;
    private int targetState;

    public System.EventHandler OnEyesClosed;
    public System.EventHandler OnEyesOpened;
    public System.EventHandler OnAnimFinished;

    private void Awake()
    {
        OnEyesOpened += ProcessEyesOpened;
        CombatManager.stopped = true;
        OpenEyes();
    }

    void ProcessEyesOpened(object sender, System.EventArgs e)
    {
        CombatManager.stopped = false;
    }

    private void Update()
    {
        if (state != targetState)
            Animate();
    }

    private float intervalT;
    private void Animate()
    {
        intervalT += Time.deltaTime;
        if (intervalT >= interval)
        {
            intervalT = 0f;

            // Target 0 steps down toward the open frame, and target 1 steps up toward closed.
            if (targetState == 0)
            {
                index--;
            }
            else
            {
                index++;
            }

            // Stepping past either end clamps the index and ends the run, so the end frame is held
            // one extra interval. With 4 sprites, closing shows 1, 2 and 3, then 3 again as the
            // events fire.
            if (index >= sprites.Length)
            {
                index = sprites.Length - 1;
                state = targetState;
                OnEyesClosed?.Invoke(this, System.EventArgs.Empty);
                OnAnimFinished?.Invoke(this, System.EventArgs.Empty);
            }
            else if(index < 0)
            {
                index = 0;
                state = targetState;
                OnEyesOpened?.Invoke(this, System.EventArgs.Empty);
                OnAnimFinished?.Invoke(this, System.EventArgs.Empty);
            }

            source.sprite = sprites[index];
        }
    }

    public void OpenEyes()
    {
        index = sprites.Length - 1;
        source.sprite = sprites[index];
        intervalT = 0f;
        targetState = 0;
        state = 1;
    }

    public void CloseEyes()
    {
        index = 0;
        source.sprite = sprites[index];
        intervalT = 0f;
        targetState = 1;
        state = 0;
        CombatManager.stopped = true;
    }
}
