// The example plays the part of Unity's player over the stand-in engine: it registers the two scenes,
// loads one, runs frames of 1/60 s and feeds the player's commands from standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public const float FrameTime = 1 / 60f;

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? int.Parse(args[0]) : 0, "save.txt");
        string line;
        while ((line = Console.ReadLine()) != null) Run(line);
    }

    /// <summary>Sets the screen and the save file (with none, the save stays in memory), registers the scenes and opens one.</summary>
    public static void Start(int scene, string saveFile)
    {
        Screen.SetResolution(1280, 720, false);
        if (saveFile != null) Host.SaveFile(saveFile);
        Host.AddScene("Menu", MenuScene.Build);
        Host.AddScene("Battle", BattleScene.Build);
        Host.LoadScene(scene);
    }

    /// <summary>Carries out one command, then runs a frame so that the scripts see it.</summary>
    public static void Run(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "click": Click(w[1], w.Length > 2 ? int.Parse(w[2]) : (int?)null); break;
            case "drag":
                if (!Host.Drag(Find(w[1]), Find(w[2]), new Vector3(F(3), F(4)))) Console.WriteLine(w[1] + " cannot be dragged");
                break;
            case "press": Host.Press(new Vector3(F(1), F(2))); break;
            case "release": Host.Release(new Vector3(F(1), F(2))); Host.Frame(FrameTime); break;
            case "key": Host.Key(Enum.Parse<KeyCode>(w[1])); break;
            case "wait": Wait(F(1)); break;
            case "show": if (w.Length > 1) Show(Find(w[1])); else Show(); break;
            default: Console.WriteLine("unknown command: " + w[0]); return;
        }
        Host.Frame(FrameTime);
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Host.Frame(FrameTime);
    }

    /// <summary>A button press: calls the method on the active script of the scene that has it.</summary>
    public static void Click(string method, int? number)
    {
        foreach (var script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            var m = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                number.HasValue ? new[] { typeof(int) } : Type.EmptyTypes);
            if (m == null || m.DeclaringType.Assembly == typeof(MonoBehaviour).Assembly) continue;
            try { m.Invoke(script, number.HasValue ? new object[] { number.Value } : null); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
            return;
        }
        Console.WriteLine("no script has " + method);
    }

    /// <summary>The object of that name, an active one first.</summary>
    public static GameObject Find(string name) =>
        Host.Objects.Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();

    static void Show()
    {
        foreach (var t in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>()) Console.WriteLine(t.name + ": " + t.text);
    }

    static void Show(GameObject g)
    {
        if (g == null) { Console.WriteLine("no such object"); return; }
        Console.WriteLine($"{g.name}: active {g.activeInHierarchy}, position {g.transform.position}");
        foreach (var c in g.GetComponents<Component>().Where(c => c is not Transform))
        {
            var values = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => (f.Name, v: f.GetValue(c)))
                .Concat(c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
                    .Where(p => p.GetIndexParameters().Length == 0).Select(p => (p.Name, v: p.GetValue(c))))
                .Where(p => p.v is ValueType || p.v is string || p.v is UnityEngine.Object)
                .Select(p => p.Name + "=" + (p.v is UnityEngine.Object o ? (o ? o.name : "null") : p.v));
            Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", values));
        }
    }
}
