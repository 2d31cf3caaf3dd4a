/*
 * Rebuilds two rich-text panels every frame. The player panel shows position, hp, stat
 * multipliers, statuses and runes. The fight panel shows dialog progress, enemy stats and combat
 * stage and turn. Start finds the scene objects once, Update builds each string from scratch with
 * <br> breaks, and small helpers handle the formatting.
 */
using UnityEngine;
using TMPro;

public class DebugCanvas : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI playerText;
    [SerializeField] TextMeshProUGUI fightText;
    PlayerController pc;
    PlayerCombatController pcc;
    CombatManager cm;
    DialogController dc;
    /// <summary>
    /// Assigned in the inspector; when it is left empty, the runes section is simply omitted.
    /// </summary>
    [SerializeField] RuneRing rr;

    string playerStats;
    string fightStats;



    // Start is called before the first frame update
    void Start()
    {
        // Each reference is looked up once, and Update dereferences all four without null checks,
        // so each one must exist in the scene when Start runs.
        pc = FindObjectOfType<PlayerController>();
        pcc = FindObjectOfType<PlayerCombatController>();
        cm = FindObjectOfType<CombatManager>();
        dc = FindObjectOfType<DialogController>();
    }

    // Update is called once per frame
    void Update()
    {
        // PLayer Stats
        playerStats = "PLAYER STATS: <br><br>";

        // position and rotation
        playerStats += "POSITION: " + "<br>";
        playerStats += "   world: " + pc.transform.position.ToString() + "<br>";
        playerStats += "   game: " + pc.targetPos.ToString() + "<br>";
        playerStats += "   rotation: " + pc.targetRotation.ToString() + "<br><br>";


        // HP and DMG mults
        playerStats += "COMBAT: " + "<br>";
        // DisplayStats begins with its own <br>, so each multiplier lands on an indented line
        // directly under hp.
        playerStats += "   hp: " + GetHP(pcc.hp) + DisplayStats(pcc.sm) + "<br><br>";

        // Statuses
        playerStats += "STATUSES:" + GetStatuses(pcc.sm);

        // Rune Ring
        if (rr != null)
        {
            playerStats += "<br><br> RUNES: ";
            foreach (SpellIngredient ingr in rr.spellIngredients)
            {
                playerStats += "<br>   " + ingr.ToString();
            }
        }

        // display player stats
        playerText.text = playerStats;
        // Fight Stats

        fightStats = "FIGHT STATS: <br><br>";
        fightStats += "State: " + GetFightState() + "<br><br>";

        // dialog stuff
        if (dc.inDialog)
        {
            fightStats += "DIALOG: " + "<br>";
            fightStats += "   name: " + dc.dialogSO.name + "<br>";
            // ProgressDialog advances partIndex after showing a part, so this reads 1/n while the
            // first part is on screen.
            fightStats += "   part: " + dc.partIndex + "/" + dc.dialog.Length + "<br>";
            fightStats += "<br>";
        }

        // Enemy Stats
        if (cm.enemy != null)
        {
            // HP and DMG mults
            fightStats += "ENEMY: " + "<br>";
            fightStats += "   name: " + cm.enemy.enemyName + "<br>";
            // Reads like 12/40, with 12 in green; at 0 or below the number turns red.
            fightStats += "   hp: " + GetHP(cm.enemy.hp) + "/" + cm.enemy.maxHP + DisplayStats(cm.enemy.sm) + "<br>";
            fightStats += "   last attack: " + "<br><br>";

            // Statuses
            fightStats += "ENEMY STATUSES:" + GetStatuses(cm.enemy.sm) + "<br><br>";

            fightStats += "FIGHT: " + "<br>";
            fightStats += "   stage: " + cm.combatStage + "<br>";
            fightStats += "   turn: " + cm.combatTurn + "<br>";
            fightStats += "<br>";
        }

        fightText.text = fightStats;
    }



    string GetHP(float hp)
    {
        // Zero is shown red; only strictly positive hp is green.
        if (hp > 0)
        {
            return "<color=green>" + hp + "</color>";
        }
        else
        {
            return "<color=red>" + hp + "</color>";
        }
    }

    string GetStatuses(StatusManager sm)
    {
        string stats = "";

        // Each status adds its own indented line as name | duration; an empty list returns an
        // empty string, leaving just the heading.
        foreach (StatusEffect status in sm.statuses)
        {
            stats += "<br>   " + status.statusName + " | " + status.duration;
        }

        return stats;
    }

    string GetFightState()
    {
        // dialog stuff
        if (dc.inDialog)
        {
            return "Dialog";
        }
        else if (cm.enemy != null)
        {
            return "Fight";
        }
        else
        {
            return "Free";
        }
    }

    string DisplayStats(StatusManager sm)
    {
        string stat = "";

        stat += "<br>   hitCHance: " + sm.hitChance;
        stat += "<br>   healMult: " + sm.healMult;
        stat += "<br>   resistance: " + sm.resistance;
        stat += "<br>   dirResistance: " + sm.dirResistance;
        stat += "<br>   statRes: " + sm.statResistance;
        stat += "<br>   attackMult: " + sm.attackMult;
        stat += "<br>   endTurnDmg: " + sm.endTurnDmg;

        return stat;
    }


    
}
