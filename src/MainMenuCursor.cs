/*
 * Replaces the system cursor with a sprite that floats a fixed distance along the mouse ray and
 * switches to a pointing sprite over certain layers. Each frame the hardware cursor is hidden, a
 * ray is cast from the camera through the mouse position, and SetCursor places the sprite's parent
 * and picks its sprite.
 */
using UnityEngine;

public class MainMenuCursor : MonoBehaviour
{
    [SerializeField] private Camera cam;
    [SerializeField] private SpriteRenderer cursoSR;

    [Header("Cursor")]
    [SerializeField] private Sprite cursorOpen;
    [SerializeField] private Sprite cursorPoint;
    [SerializeField] private Sprite cursorHold;
    [SerializeField] private Sprite cursorDrop;

    [SerializeField] private float holdingDistance = 1f;

	public event System.EventHandler OnItemHold;
	public event System.EventHandler OnItemDrop;

	public event System.EventHandler OnKeyHold;
	public event System.EventHandler OnKeyDrop;
	
	public event System.EventHandler OnCatGood;
	public event System.EventHandler OnCatBad;
    
    void Start()
	{
		Cursor.visible = false;
	}

    void Update()
    {
        cursoSR.enabled = true;

        //always hide default mouse visuals
        Cursor.visible = false;

        //get the raycast
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);

        //run function
        SetCursor(ray);

        //draw the raycaster
        Debug.DrawRay(ray.origin, ray.direction * 20f);        
    }
    
    void SetCursor(Ray ray)
    {
        Cursor.visible = false;

        Vector3 raycastDirection = ray.direction.normalized;

        // The ray starts at the camera, but the offset starts at this transform; with
        // holdingDistance 1 the cursor sits one unit from it along the ray direction.
        Vector3 cursorPos = transform.position + (raycastDirection * holdingDistance);

        // The parent is moved, not the renderer itself, so child offsets are kept.
        cursoSR.transform.parent.position = cursorPos;

        RaycastHit hit;
        LayerMask mask = LayerMask.GetMask("ItemTarget", "Bonus shit", "InventoryItem","RaycastBlocker", "CustomUI");

        //get sprite and other stuff
        var gotHit = Physics.Raycast(ray, out hit, 15f, mask);
        // The raycast stops at the first collider in the mask within 15 units. Only a hit on layer
        // 8, 7 or 14 gives the pointing sprite; any other masked hit still blocks the ray and
        // leaves the open sprite.
        Sprite sprite = gotHit && (hit.collider.gameObject.layer == 8 || hit.collider.gameObject.layer == 7 || hit.collider.gameObject.layer == 14)
                        ? cursorPoint 
                        : cursorOpen;
    
        //apply sprite
        cursoSR.sprite = sprite;


    }
}
