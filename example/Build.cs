// Helpers that build the scenes' objects and blank placeholder assets in code, as the editor would hold them.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
    /// <summary>
    /// Parenting passes worldPositionStays false, so position is read in the parent's space, and a
    /// null tag keeps the object's default tag.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, Vector3? position = null, string tag = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (position.HasValue) go.transform.localPosition = position.Value;
        if (tag != null) go.tag = tag;
        return go;
    }

    /// <summary>
    /// init runs after AddComponent returns. On a live, active object Awake and OnEnable have
    /// already run by then. Inside a scene build the object is not live yet, so init's values are
    /// in place before Awake.
    /// </summary>
    public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        var c = go.AddComponent<T>();
        init?.Invoke(c);
        return c;
    }

    /// <summary>A static solid or trigger box.</summary>
    public static BoxCollider Box(string name, Transform parent, Vector3 position, Vector3 size, bool trigger = false, string tag = null)
    {
        var go = Obj(name, parent, position, tag);
        // The position goes on the new object and the size on its collider, whose centre stays at
        // the object's origin.
        return Add<BoxCollider>(go, b => { b.size = size; b.isTrigger = trigger; });
    }

    /// <summary>
    /// Mono at 44100 Hz, with length times 44100 samples, truncated to int: the default 0.5 gives
    /// 22050 samples, which AudioClip.length reads back as 0.5 s.
    /// </summary>
    public static AudioClip Clip(string name, float length = 0.5f) => AudioClip.Create(name, (int)(length * 44100), 1, 44100, false);
    public static Sprite Sprite(string name) => new Sprite { name = name };
    /// <summary>
    /// The initializer runs after the constructor, so the given name replaces the shader's name
    /// that the constructor assigned.
    /// </summary>
    public static Material Material(string name) => new Material(Shader.Find("Standard")) { name = name };

    /// <summary>
    /// init runs before the fill below, so only fields still null after init are replaced. A list
    /// type must have a parameterless constructor for Activator.CreateInstance.
    /// </summary>
    public static T Asset<T>(string name, Action<T> init = null) where T : ScriptableObject
    {
        var a = ScriptableObject.CreateInstance<T>();
        a.name = name;
        init?.Invoke(a);
        // As the editor saves an asset, its arrays and lists are never null: those left unset are empty.
        foreach (var f in typeof(T).GetFields())
            if (f.GetValue(a) == null && (f.FieldType.IsArray || typeof(IList).IsAssignableFrom(f.FieldType)))
                f.SetValue(a, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
        return a;
    }

    public static Text Text(string name, Transform parent, string text = "") => Add<Text>(Obj(name, parent), t => t.text = text);
    public static Image Image(string name, Transform parent, float fill = 1f) => Add<Image>(Obj(name, parent), i => i.fillAmount = fill);
    public static Animator Anim(string name, Transform parent) => Add<Animator>(Obj(name, parent));
    public static ParticleSystem Particles(string name, Transform parent) => Add<ParticleSystem>(Obj(name, parent));
    /// <summary>
    /// playOnAwake is turned off, so the source stays silent until it is played, even once it has a
    /// clip.
    /// </summary>
    public static AudioSource Source(GameObject go) => Add<AudioSource>(go, s => s.playOnAwake = false);

    /// <summary>
    /// onClick calls its listeners in the order they were added, so the click sound the scenes pass
    /// first plays before the button's action.
    /// </summary>
    public static Button Button(string name, Transform parent, params UnityAction[] onClick)
    {
        var b = Add<Button>(Obj(name, parent));
        foreach (var a in onClick) b.onClick.AddListener(a);
        return b;
    }

    /// <summary>
    /// value is set before onChange is attached, so the starting value never reaches onChange.
    /// minValue keeps every slider value above zero.
    /// </summary>
    public static Slider Slider(string name, Transform parent, float value, UnityAction<float> onChange)
    {
        var s = Add<Slider>(Obj(name, parent));
        s.minValue = 0.0001f;
        s.value = value;
        if (onChange != null) s.onValueChanged.AddListener(onChange);
        return s;
    }

    /// <summary>Builds a prefab asset: it does not run until instantiated.</summary>
    public static GameObject Prefab(string name, Action<GameObject> build)
    {
        GameObject go = null;
        // The build runs under EngineHost.Build, so nothing in it wakes. EngineHost.Prefab then
        // marks go and all its children as a prefab and drops them from the scene list, so their
        // scripts only run in copies made by Instantiate.
        EngineHost.Build(() => { go = new GameObject(name); build(go); });
        return EngineHost.Prefab(go);
    }
}
