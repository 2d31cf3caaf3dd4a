using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FMODUnity;
using UnityEngine;

/// <summary>
/// What a scene file gives Unity: objects with their components and serialized fields, set in a
/// line each. Private serialized fields are set by reflection, as a scene loader does.
/// </summary>
public static class Build
{
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// <summary>A blank placeholder sprite named after what it shows.</summary>
    public static Sprite Sp(string name) => sprites.TryGetValue(name, out var s) ? s : sprites[name] = new Sprite { name = name };
    public static Sprite[] Sps(string name, int count) => Enumerable.Range(0, count).Select(i => Sp(name + "_" + i)).ToArray();

    public static int Layer(string name) => System.Numerics.BitOperations.Log2((uint)LayerMask.GetMask(name));

    public static GameObject Obj(string name, Transform parent = null, Vector3 at = default, string layer = "Default", bool active = true)
    {
        var go = new GameObject(name) { layer = Layer(layer) };
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = at;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>Each FMOD event gets a path named after its field, like event:/combat_Win_Event.</summary>
    public static T Add<T>(this GameObject go, params (string field, object value)[] fields) where T : Component
    {
        var c = go.AddComponent<T>();
        foreach (var f in Fields(typeof(T)).Where(f => f.FieldType == typeof(EventReference)))
            f.SetValue(c, new EventReference { Path = "event:/" + f.Name });
        return c.Set(fields);
    }

    public static T Set<T>(this T target, params (string field, object value)[] fields)
    {
        foreach (var (name, value) in fields)
        {
            var f = Fields(target.GetType()).First(x => x.Name == name);
            f.SetValue(target, value is string s && f.FieldType.IsEnum ? Enum.Parse(f.FieldType, s) : value);
        }
        return target;
    }

    static IEnumerable<FieldInfo> Fields(Type t)
    {
        for (; t != null; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                yield return f;
    }

    public static BoxCollider Box(this GameObject go, Vector3 size, Vector3 center = default, bool trigger = false) =>
        go.Add<BoxCollider>(("size", size), ("center", center), ("isTrigger", trigger));

    public static TMPro.TextMeshProUGUI Text(this GameObject go, string text) => go.Add<TMPro.TextMeshProUGUI>(("text", text));
    public static UnityEngine.UI.Image Img(this GameObject go, string sprite) => go.Add<UnityEngine.UI.Image>(("sprite", Sp(sprite)));
    public static SpriteRenderer Spr(this GameObject go, string sprite) => go.Add<SpriteRenderer>(("sprite", sprite == null ? null : Sp(sprite)));

    /// <summary>Where the pixel (x, y) of the 800x600 screen lies, d units in front of a camera with a 60 degree view.</summary>
    public static Vector3 At(float x, float y, float d = 2)
    {
        float t = (float)Math.Tan(Math.PI / 6) * d;
        return new Vector3((x / 400 - 1) * t * 4 / 3, (y / 300 - 1) * t, d);
    }

    /// <summary>A box of size w x h pixels at distance d, facing the camera.</summary>
    public static Vector3 Px(float w, float h, float d = 2) => new Vector3(w, h, 1) * (float)(Math.Tan(Math.PI / 6) * d / 300);

    public static DialogSO Dialog(string name, params (Speaker who, string cz, string en)[] parts)
    {
        var d = ScriptableObject.CreateInstance<DialogSO>();
        d.name = name;
        d.dialogParts = parts.Select(p => new DialogPart { speaker = p.who, text = p.cz }).ToArray();
        d.dialogPartsEN = parts.Select(p => new DialogPart { speaker = p.who, text = p.en }).ToArray();
        return d;
    }

    public static ItemCombatEffect Fx(float dmg, StatusNames status = StatusNames.None, float heal = 0, float healProp = 0, int duration = 0) =>
        new ItemCombatEffect { dmg = dmg, statusToAdd = status, heal = heal, healProp = healProp, statusDuration = duration };
}
