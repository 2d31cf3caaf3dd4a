/*
 * Holds the spell recipes, checks ingredient selections against them and runs the matched spell's
 * effect on the combat. OnRightPath tells the ring whether a partial selection still fits some
 * recipe and whether it is complete. TryToCast finds the exact recipe, stores the CombatManager
 * and calls the matching Spell method, which damages, heals or adds statuses and mostly advances
 * the combat. Selections are compared as sets, and a repeated ingredient makes both checks fail.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

//ENUM of available ingredients
public enum SpellIngredient
{
    /// <summary>
    /// empty is the default value 0 and appears in no recipe, so any selection containing it fails
    /// OnRightPath.
    /// </summary>
    empty,
    //Chemistry Spells
    [SerializeField] a,
    [SerializeField] b,
    [SerializeField] c,
    //Drugs Spells
    [SerializeField] rottenFood,
    [SerializeField] pivko,
    [SerializeField] pills,
    [SerializeField] oil,
    //Other stuff 
    [SerializeField] d,
    [SerializeField] e,
    [SerializeField] f,
    [SerializeField] g,
    [SerializeField] frogLeg,
    [SerializeField] mold,
    [SerializeField] lipstick,
    [SerializeField] vodka,
    [SerializeField] franta,
    [SerializeField] h,
    [SerializeField] pads,
};

public class Spells
{
    /// <summary>
    /// Recipes are read by index: recipe i runs Spell(i+1) and reports spellIndex i.
    /// </summary>
    SpellRecipes sr = new SpellRecipes();

    /// <summary>
    /// Set on each TryToCast call and read by the Spell methods and CheckHit, so those only work
    /// after TryToCast.
    /// </summary>
    CombatManager cm;

    //Method that tries to cast the spell matching the given ingredients
    public bool TryToCast(List<SpellIngredient> ings, CombatManager _cm, out int spellIndex, out bool sucessfullHit)
    {
        cm = _cm;
        // Recipes are tried in array order and the first full match wins; with no match,
        // spellIndex is 100 and the hit flag is false.
        if (CheckIngredients(sr.casts[0], ings)) { sucessfullHit = Spell1(); spellIndex = 0; return true; }
        if (CheckIngredients(sr.casts[1], ings)) { sucessfullHit = Spell2(); spellIndex = 1; return true; }
        if (CheckIngredients(sr.casts[2], ings)) { sucessfullHit = Spell3(); spellIndex = 2; return true; }
        if (CheckIngredients(sr.casts[3], ings)) { sucessfullHit = Spell4(); spellIndex = 3; return true; }
        if (CheckIngredients(sr.casts[4], ings)) { sucessfullHit = Spell5(); spellIndex = 4; return true; }
        if (CheckIngredients(sr.casts[5], ings)) { sucessfullHit = Spell6(); spellIndex = 5; return true; }
        if (CheckIngredients(sr.casts[6], ings)) { sucessfullHit = Spell7(); spellIndex = 6; return true; }
        if (CheckIngredients(sr.casts[7], ings)) { sucessfullHit = Spell8(); spellIndex = 7; return true; }
        if (CheckIngredients(sr.casts[8], ings)) { sucessfullHit = Spell9(); spellIndex = 8; return true; }
        if (CheckIngredients(sr.casts[9], ings)) { sucessfullHit = Spell10(); spellIndex = 9; return true; }

        sucessfullHit = false;
        spellIndex = 100;
        return false;
    }

    //Method that check if given combination is on the right path 
    public bool OnRightPath(List<SpellIngredient> ings, out bool spellReady)
    {
        spellReady = false;
        if (ings.Count > ings.Distinct().Count()) { return false; }

        // Passes when one recipe contains every selected ingredient, and readiness comes from the
        // first such recipe in array order. For example, a, b fits recipe 0 but is not ready,
        // while a, b, c, vodka fails recipe 0 on vodka and is ready at recipe 7. An empty list
        // never enters the inner loop and returns false.
        for (int i = 0; i < sr.casts.Length; i++)
        {
            for (int j = 0; j < ings.Count; j++)
            {
                if (!sr.casts[i].Contains(ings[j])) { break; }
                if (j == ings.Count - 1)
                {
                    if (ings.Count == sr.casts[i].Length) { spellReady = true; }
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Exact set match: equal count, no repeats and every required ingredient present, so d, c, b,
    /// a matches recipe 0 in any order.
    /// </summary>
    bool CheckIngredients(SpellIngredient[] requiredIngs, List<SpellIngredient> selectedIngs)
    {
        if (selectedIngs.Count > selectedIngs.Distinct().Count()) { return false; }

        if (requiredIngs.Length != selectedIngs.Count) { return false; }

        for (int i = 0; i < requiredIngs.Length; i++)
        {
            if (!selectedIngs.Contains(requiredIngs[i])) { return false; }
        }
        return true;
    }

    #region Spell Effects 
    bool Spell1()
    {
        // A miss deals no damage but still advances the combat, and reports false.
        if (!CheckHit()) { cm.ProgressCombat(); return false; }
        float dmg = cm.player.dmgSpell1;
        cm.DealDamageToEnemy(dmg, DMGType.Direct);
        cm.ProgressCombat();
        return true;
    }

    bool Spell2()
    {
        if (!CheckHit()) { cm.ProgressCombat(); return false; }
        float dmg = cm.player.dmgSpell2;
        float mod = 5;
        cm.DealDamageToEnemy(dmg, DMGType.Flat);
        // The caster takes a fifth of the damage dealt, e.g. 10 to the enemy costs the player 2.
        cm.DealDamageToPlayer(dmg / mod, DMGType.Flat);
        cm.ProgressCombat();
        return true;
    }

    bool Spell3()
    {
        
        // No hit roll here; like every spell after Spell2, this one always reports a hit.
        float dmg = 5f;
        float healMod = 0.2f;
        cm.HealEnemy(dmg, healMod);
        cm.HealPlayer(dmg, healMod);
        cm.ProgressCombat();
        return true;
    }

    bool Spell4()
    {
        // Unlike the other spells, this one calls StartHealGag instead of ProgressCombat.
        cm.HealEnemy(0f, 1f);
        cm.StartHealGag();
        return true;
    }

    bool Spell5()
    {
        cm.AddStatToEnemy(new StunStatus(3));
        cm.ProgressCombat();
        return true;
    }

    bool Spell6()
    {
        // When CheckHornEffect reports true the enemy is defeated outright; otherwise a Horns
        // status of duration 99 is added.
        if (cm.enemy.CheckHornEffect()) { cm.DefeatEnemy(); return true; }

        cm.AddStatToEnemy(new HornsStatus(99));
        cm.ProgressCombat();
        return true;
    }

    bool Spell7()
    {
        cm.AddStatToEnemy(new CrisisStatus(7));
        cm.ProgressCombat();
        return true;
    }

    bool Spell8()
    {
        cm.HealPlayer(0f, 1f);
        cm.AddStatToPlayer(new OkStatus(5));
        cm.ProgressCombat();
        return true;
    }

    bool Spell9()
    {
        float extendMult = 4f;
        cm.enemy.sm.ExtendEffects(extendMult);
        cm.player.sm.ExtendEffects(extendMult);
        cm.ProgressCombat();
        return true;
    }

    bool Spell10()
    {
        cm.AddStatToPlayer(new ShieldStatus(4));
        cm.ProgressCombat();
        return true;
    }

    #endregion

    bool CheckHit()
    {
        // Random.Range over floats gives 0 to 1, so a hitChance of 1 or more always hits; a
        // hitChance of 0.8 hits about four rolls in five.
        bool hit = Random.Range(0f, 1f) <= cm.player.sm.hitChance;
        if (!hit) { cm.ProcessSpellMiss(); return false; }

        return true;
    }
}

//Class containing ingredient combinations for crafting a spell
public class SpellRecipes 
{
    /// <summary>
    /// casts is an instance field built from the static arrays below; static fields are initialized
    /// before any instance, so the arrays already exist, and each entry is the same array object as
    /// its static field.
    /// </summary>
    public SpellIngredient[][] casts = new SpellIngredient[][]
    {
        cast1Ings, cast2Ings, cast3Ings, cast4Ings, cast5Ings, cast6Ings, cast7Ings, cast8Ings, cast9Ings, cast10Ings,
    };
    public static SpellIngredient[] cast1Ings = new SpellIngredient[4] { SpellIngredient.a, SpellIngredient.b, SpellIngredient.c , SpellIngredient.d };
    public static SpellIngredient[] cast2Ings = new SpellIngredient[5] { SpellIngredient.d, SpellIngredient.e, SpellIngredient.f, SpellIngredient.rottenFood, SpellIngredient.mold };
    public static SpellIngredient[] cast3Ings = new SpellIngredient[4] { SpellIngredient.b, SpellIngredient.d, SpellIngredient.f, SpellIngredient.pivko };
    public static SpellIngredient[] cast4Ings = new SpellIngredient[4] { SpellIngredient.a, SpellIngredient.b, SpellIngredient.g, SpellIngredient.h };
    public static SpellIngredient[] cast5Ings = new SpellIngredient[4] { SpellIngredient.f, SpellIngredient.g, SpellIngredient.h, SpellIngredient.pills };
    public static SpellIngredient[] cast6Ings = new SpellIngredient[5] { SpellIngredient.c, SpellIngredient.d, SpellIngredient.h, SpellIngredient.frogLeg, SpellIngredient.franta };
    public static SpellIngredient[] cast7Ings = new SpellIngredient[4] { SpellIngredient.d, SpellIngredient.f, SpellIngredient.pivko, SpellIngredient.lipstick };
    public static SpellIngredient[] cast8Ings = new SpellIngredient[4] { SpellIngredient.a, SpellIngredient.b, SpellIngredient.c, SpellIngredient.vodka };
    public static SpellIngredient[] cast9Ings = new SpellIngredient[4] { SpellIngredient.c, SpellIngredient.g, SpellIngredient.h, SpellIngredient.oil};
    public static SpellIngredient[] cast10Ings = new SpellIngredient[4] { SpellIngredient.d, SpellIngredient.e, SpellIngredient.f, SpellIngredient.pads };
}
