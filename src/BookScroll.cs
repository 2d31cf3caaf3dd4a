/*
 * Turns the book with a mouse click on this object's collider, passing side to TryToTurn (1 goes
 * back a spread, -1 forward).
 */
using UnityEngine;

public class BookScroll : MonoBehaviour
{
    [SerializeField] private Camera cam;
    [SerializeField] private BookControler book;
    [SerializeField] private int side; 

    private void Update() {

        if (Input.GetKeyDown(KeyCode.Mouse0)) {
            RaycastHit hit;
            // The ray reaches only 5 units and only hits colliders on the named layer, so other
            // objects in front block nothing.
            if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit,5f,LayerMask.GetMask("Bonus shit")))
                if (hit.collider.gameObject == gameObject) { //and hitting the object
                    book.TryToTurn(side);
                }
        }
    }
}
