/*
 * Marks a collider so that HealthTooltip knows whether to show player or enemy hit points.
 */
using UnityEngine;

public class HpTooltipTarget : MonoBehaviour
{
    public enum HPType { player, enemy };

    public HPType hPType;
}
