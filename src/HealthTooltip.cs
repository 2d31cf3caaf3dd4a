/*
 * Shows a hit-point label over the player or the enemy. It appears only while combat runs, the
 * cursor holds no item, and the mouse ray hits a collider on the HpTooltip layer within 5 units.
 * Otherwise it is hidden.
 */
using TMPro;
using UnityEngine;

public class HealthTooltip : MonoBehaviour
{
    [SerializeField] private Camera cam;
    [SerializeField] private GameObject obj;
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private CombatManager cm;

    private void Update()
    {
        if (CombatManager.stopped || cm.enemy == null)
        {
            obj.SetActive(false);
            return;
        }

        Ray ray = cam.ScreenPointToRay(Input.mousePosition);

        if (cm.holdControler.item == null && Physics.Raycast(ray, out RaycastHit hit, 5, LayerMask.GetMask("HpTooltip")))
        {
            // Every collider on that layer must carry HpTooltipTarget, whose type decides whose
            // numbers are shown.
            var ht = hit.collider.GetComponent<HpTooltipTarget>();

            if (ht.hPType == HpTooltipTarget.HPType.enemy)
            {
                obj.SetActive(true);
                text.text = cm.enemy.hp.ToString() + "/" + cm.enemy.maxHP.ToString();
            }
            else if (ht.hPType == HpTooltipTarget.HPType.player)
            {
                obj.SetActive(true);
                text.text = cm.player.hp.ToString() + "/" + cm.player.maxHP.ToString();
            }

            // The label follows the hovered object, so it sits over whichever side is pointed at.
            obj.transform.position = hit.collider.transform.position;
        }
        else
        {
            obj.SetActive(false);
        }

        
    }
}
