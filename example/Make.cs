// Helpers that build scene objects as Unity's scene files hold them; the art is blank sprites named for what they show.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class Make
{
    /// <summary>
    /// SetParent comes first, so x and y are set relative to the parent; with no parent, they are
    /// world coordinates.
    /// </summary>
    public static GameObject Obj(string name, GameObject parent = null, bool active = true, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        if (parent) g.transform.SetParent(parent.transform);
        g.transform.localPosition = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component =>
        Obj(name, parent, active).AddComponent<T>();

    public static Text Text(string name, GameObject parent, string text = "")
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Image Image(string name, GameObject parent, string sprite = null, bool active = true)
    {
        var i = Add<Image>(name, parent, active);
        // A null sprite name leaves the image blank. Otherwise each call makes a new Sprite, so
        // two images given one name share no Sprite object.
        i.sprite = sprite == null ? null : Sprite(sprite);
        return i;
    }

    /// <summary>
    /// Names run from name0 to name(count - 1).
    /// </summary>
    public static Image[] Images(string name, int count, GameObject parent, string sprite) =>
        Enumerable.Range(0, count).Select(i => Image(name + i, parent, sprite)).ToArray();

    public static GameObject[] Objs(string name, int count, GameObject parent, bool active = true) =>
        Enumerable.Range(0, count).Select(i => Obj(name + i, parent, active)).ToArray();

    public static Sprite Sprite(string name) => new Sprite { name = name };
    public static Sprite[] Sprites(params string[] names) => names.Select(Sprite).ToArray();
    public static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip { name = n }).ToArray();

    public static Camera Camera()
    {
        var cam = Add<Camera>("Main Camera");
        // The MainCamera tag is what Camera.main looks for.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    public static Audio Audio()
    {
        var a = Add<Audio>("Audio");
        a.source = Add<AudioSource>("Sound", a.gameObject);
        a.source2 = Add<AudioSource>("Music", a.gameObject);
        // The pairs are ordered lose then win, and battle music then road map music.
        a.finishClip = Clips("lose", "win");
        a.bgAudio = Clips("battle music", "road map music");
        a.swordClip = Clips("sword hit 1", "sword hit 2", "sword hit 3", "sword hit 4");
        a.archerClip = Clips("bow");
        a.deadClip = Clips("death 1", "death 2", "death 3", "death 4");
        a.witchClip = Clips("heal", "enemy heal");
        return a;
    }

    /// <summary>Gives each empty public renderer or part field of a script a child of that name, as its prefab holds it.</summary>
    public static void Parts(MonoBehaviour script)
    {
        // Only public instance fields are read, inherited ones included.
        foreach (var f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // A field that already holds a value, or is marked HideInInspector, is left alone, so
            // callers set the references they want kept before calling Parts. Fields of other
            // types are never touched.
            if (f.GetValue(script) != null || f.IsDefined(typeof(HideInInspector))) continue;
            // The new child takes exactly the field's name and sits at the script object's origin.
            if (f.FieldType == typeof(SpriteRenderer)) f.SetValue(script, Add<SpriteRenderer>(f.Name, script.gameObject));
            else if (f.FieldType == typeof(GameObject)) f.SetValue(script, Obj(f.Name, script.gameObject));
        }
    }
}
