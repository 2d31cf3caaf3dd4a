using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/// <summary>
/// Shows two facing pages per spread: spread n uses bookPages[2n] on the left and [2n+1] on the
/// right, so bookPages.Length must be even and at least 2.
/// </summary>
public class BookControler : MonoBehaviour
{
    public EventReference bookOpenEvent;
    EventInstance bookOpen;
    public EventReference bookCloseEvent;
    EventInstance bookClose;
    public EventReference bookFlipEvent;
    EventInstance bookFlip;
    
    [SerializeField] private GameObject bookObj; 
    [SerializeField] private GameObject controlsTip; 

    [Space(15f)]
    [SerializeField] private GameObject freePage; 
    [SerializeField] private SpriteRenderer pageL, pageR; 
    [SerializeField] private SpriteRenderer freePageL, freePageR; 
    [SerializeField] private SpriteRenderer lastPageL, lastPageR; 
    [SerializeField] private SpriteRenderer pageLNote, pageRNote, freePageLNote, freePageRNote, lastPageLNote, lastPageRNote; 
    [SerializeField] private int steps = 3;
    [SerializeField] private float turnSpeed = 0.1f;
    public BookPage[] bookPages;
    /// <summary>
    /// Must be at least as long as bookPages; Start copies it index by index into each page's
    /// pickedUp flag.
    /// </summary>
    [SerializeField] private bool[] pickedPages;

    [SerializeField] private int page;
    [SerializeField] private PlayerController player;
    private int maxPages; 

    private int turningDir;

    private bool turning;
    private bool opened;

    public bool pickedUp;

    private float turnT; 

    private void Start() {

        for (int i = 0; i < bookPages.Length; i++)
            bookPages[i].pickedUp = pickedPages[i];


        freePage.SetActive(false);  
        // Integer division, so 7 pages give 3 spreads and the seventh page is never shown.
        maxPages = bookPages.Length/2;  

        pageL.sprite = bookPages[page*2].GetPage(); //set new left page
        pageLNote.sprite = bookPages[page*2].GetNote();
        pageR.sprite = bookPages[page*2 + 1].GetPage(); //set new right page
        pageRNote.sprite = bookPages[page*2 + 1].GetNote();

        bookObj.SetActive(pickedUp);
        controlsTip.SetActive(pickedUp);
        
        // Fills the edge previews with the nearest collected page on each side, or clears them.
        SetLastPages();
    }

    private void Update() {
        if (turning) {
            Turn();
        }

        // lookDir 2 counts as looking at the book; open and close sounds play once per change of
        // that state.
        if (player.lookDir == 2 && !opened)
            Open();

        if (player.lookDir != 2 && opened)
            Close();

        if (player.lookDir != 2) //not looking at book
            return;

        // Only reached while looking at the book, so keys do nothing otherwise; A steps back a
        // spread and D steps forward.
        if (Input.GetKeyDown(KeyCode.A) && page != 0) { //turn one way, 1.page is first
            TryToTurn(1);
        }
        else if (Input.GetKeyDown(KeyCode.D) && page != maxPages-1) { //turn the other way, last page is last
            TryToTurn(-1);
        }
    }

    private void Open() {
        opened = true;

        bookOpen = RuntimeManager.CreateInstance(bookOpenEvent);
        bookOpen.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        bookOpen.start();
        bookOpen.release();
    }

    private void Close() {
        opened = false;

        bookClose = RuntimeManager.CreateInstance(bookCloseEvent);
        bookClose.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        bookClose.start();
        bookClose.release();
    }

    /// <summary>
    /// dir 1 turns back and -1 turns forward; anything else, or a turn past either end, returns
    /// early with no sound. Also called by BookScroll clicks.
    /// </summary>
    public void TryToTurn(int dir) {
        if (CombatManager.stopped) {
            return;
        }

        // Turning back: the static left shows the new spread's left page while the free page
        // carries old-left on one face and new-right on the other, so the turn reveals the target
        // spread.
        if (dir == 1 && page != 0) { //detecting if page changed
            turningDir = 1;
            turning = true;

            // Runs before page changes, so the edge previews match the spread being left during
            // the animation.
            SetLastPages();

            //setting pages
            freePage.SetActive(true);
            pageL.sprite = bookPages[(page-1)*2].GetPage(); //set new left page
            pageLNote.sprite = bookPages[(page-1)*2].GetNote();
            freePageR.sprite = bookPages[(page-1)*2 + 1].GetPage(); //set new right page
            freePageRNote.sprite = bookPages[(page-1)*2 + 1].GetNote();
            freePageL.sprite = bookPages[page*2].GetPage(); //set old left page
            freePageLNote.sprite = bookPages[page*2].GetNote();
            pageR.sprite = bookPages[page*2 + 1].GetPage(); //set old right page
            pageRNote.sprite = bookPages[page*2 + 1].GetNote();
            
            page--;
            turnT = 0f;
        }
        else if (dir == -1 && page != maxPages-1) { //same but for the other way
            turningDir = -1;
            turning = true;

            SetLastPages();

            freePage.SetActive(true);
            pageL.sprite = bookPages[page*2].GetPage(); //set old left page
            pageLNote.sprite = bookPages[page*2].GetNote();
            freePageR.sprite = bookPages[page*2 + 1].GetPage(); //set old right page
            freePageRNote.sprite = bookPages[page*2 + 1].GetNote();
            freePageL.sprite = bookPages[(page+1)*2].GetPage(); //set new left page
            freePageLNote.sprite = bookPages[(page+1)*2].GetNote();
            pageR.sprite = bookPages[(page+1)*2 + 1].GetPage(); //set new right page
            pageRNote.sprite = bookPages[(page+1)*2 + 1].GetNote();
            
            page++;
            turnT = 0f;
        }
        else {
            // No sound when nothing turned.
            return;
        }

        bookFlip = RuntimeManager.CreateInstance(bookFlipEvent);
        bookFlip.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        bookFlip.start();
        bookFlip.release();
    }

    /// <summary>
    /// Runs from Update while turning is set, for turnSpeed seconds.
    /// </summary>
    private void Turn() { //turning animation
        //turning timer
        turnT += Time.deltaTime;
        // Quantises progress into steps frames; with steps 3 and turnSpeed 0.1, turnT 0.05 gives
        // floor(1.5)/3 = 0.33.
        float t = Mathf.Floor(turnT/turnSpeed * steps) / steps;

        // The rotation below is still applied on this last frame, though the free page is already
        // hidden.
        if (turnT >= turnSpeed) { //animation ended
            turnT = 0f;
            turning = false;


            freePage.SetActive(false);
            pageL.sprite = bookPages[page*2].GetPage(); //set new left page
            pageLNote.sprite = bookPages[page*2].GetNote();
            pageR.sprite = bookPages[page*2 + 1].GetPage(); //set new right page
            pageRNote.sprite = bookPages[page*2 + 1].GetNote();

            SetLastPages();
        }

        //rotation of the page
        float animAngle = Mathf.Lerp(180f, 0, t);
        if (turningDir == -1) {
            animAngle = Mathf.Lerp(0f, 180, t);
        }

        Quaternion newRot = Quaternion.Euler(0f, animAngle, 0f);
    
        freePage.transform.localRotation = newRot; 
    }

    public void ActivateBook() {
        pickedUp = true;
        bookObj.SetActive(true);
        controlsTip.SetActive(true);

        pageL.sprite = bookPages[page*2].GetPage(); //set new left page
        pageLNote.sprite = bookPages[page*2].GetNote();
        pageR.sprite = bookPages[page*2 + 1].GetPage(); //set new right page
        pageRNote.sprite = bookPages[page*2 + 1].GetNote();
    }

    /// <summary>
    /// Indices address bookPages directly, not spreads; each must be below both array lengths.
    /// </summary>
    public void AddPages(int[] pagesToAdd) {
       
        foreach (int i in pagesToAdd) {
            pickedPages[i] = true;
            bookPages[i].pickedUp = true;
        }

        // Redraws the current spread at once so newly collected pages replace torn ones.
        pageL.sprite = bookPages[page*2].GetPage(); //set new left page
        pageLNote.sprite = bookPages[page*2].GetNote();
        pageR.sprite = bookPages[page*2 + 1].GetPage(); //set new right page
        pageRNote.sprite = bookPages[page*2 + 1].GetNote();
    }

    /// <summary>
    /// Searches the left side from the page just before this spread's left page, stepping over
    /// right-hand pages; the right side starts at the next spread's right page. Nothing found clears
    /// the edge page and its note.
    /// </summary>
    private void SetLastPages() {

        bool breaking = false;
        //set last left
        for (int i = page*2-2; i >= 0; i-=2) {
            if (bookPages[i].pickedUp) {
                lastPageL.sprite = bookPages[i].GetPage();
                lastPageLNote.sprite = bookPages[i].GetNote();
                breaking = true;
                break;
            }
        }
        if (!breaking) {
            lastPageL.sprite = null;
            lastPageLNote.sprite = null;
        }
        
        breaking = false;
        //set last right
        for (int i = page*2+3; i < bookPages.Length; i+=2) {
            if (bookPages[i].pickedUp) {
                lastPageR.sprite = bookPages[i].GetPage();
                lastPageRNote.sprite = bookPages[i].GetNote();
                breaking = true; 
                break;
            }
        }
        if (!breaking) {
            lastPageR.sprite = null;
            lastPageRNote.sprite = null;
        }
            
    }

    /// <summary>
    /// spellIndex is used as a page index; out-of-range values are ignored, and a note is written
    /// only once and only on a collected page.
    /// </summary>
    public void CheckToWriteNote(int spellIndex) {
        if (spellIndex >= bookPages.Length)
            return;

        BookPage bp = bookPages[spellIndex];
        if (bp.pickedUp && !bp.noted) {
            bp.noted = true;
            pageL.sprite = bookPages[page*2].GetPage(); //set new left page
            pageLNote.sprite = bookPages[page*2].GetNote();
            pageR.sprite = bookPages[page*2 + 1].GetPage(); //set new right page
            pageRNote.sprite = bookPages[page*2 + 1].GetNote();
        }
    }
}
