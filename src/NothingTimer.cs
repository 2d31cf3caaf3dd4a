/*
 * Stops the game when Escape is pressed or after waitTime seconds without input. It shows the
 * pause or wait screen, drops any held item and sets CombatManager.stopped. Continue clears both
 * states and restarts combat.
 */
using UnityEngine;

public class NothingTimer : MonoBehaviour
{
    [SerializeField] private float waitTime = 5f;
    private float timer;
    private bool waiting;
    private bool paused;

    [SerializeField] private GameObject waitScreen;
    [SerializeField] private GameObject pauseScreen;

    void Start()
    
    {

        waitScreen.SetActive(false);

    }
    // Update is called once per frame
    void Update()
    {
        // At the game end neither pausing nor the idle count runs.
        if (GameEnd.atGameEnd)
        {

            return;
        }
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape while paused or waiting resumes instead.
            if(waiting || paused)
            {
                Continue();
            }
            else
            {
                paused = true;
                pauseScreen.SetActive(true);
                FindObjectOfType<ItemHoldingControler>().DropItem();
                CombatManager.stopped = true;
            }
        }


        
        timer += Time.deltaTime;

        // Any key or mouse button, Escape included, resets the idle count.
        if(Input.anyKeyDown)
        {
            timer = 0f;
        }

        // With waitTime 5, five seconds without input opens the wait screen once; the waiting
        // check stops it from reopening every frame while the timer keeps running.
        if(timer >= waitTime && !waiting && !paused)
        {
            waiting = true;
            waitScreen.SetActive(true);
            FindObjectOfType<ItemHoldingControler>().DropItem();
            CombatManager.stopped = true;
        }
    }

    public void Continue()
    {
        waiting = false;
        paused = false;
        waitScreen.SetActive(false);
        pauseScreen.SetActive(false);
        CombatManager.stopped = false;
    }
}
