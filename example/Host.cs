// The host's commands and the helpers that the scenes are built with. The art is blank placeholder
// sprites named after their asset path and frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>
    /// One canvas button record: the name matched by `click`, its object, and the callback it runs.
    /// </summary>
    class UIButton
    {
        public string name;
        public GameObject go;
        public Action onClick;
    }

    /// <summary>
    /// The list grows with every Button call and is cleared in Setup. Pressable drops entries whose
    /// objects are no longer among the engine's objects.
    /// </summary>
    static readonly List<UIButton> buttons = new List<UIButton>();
    /// <summary>
    /// Caches sprites by path, so one path always gives the same Sprite. The width and height from
    /// the first call stick: after Art("01/animal", 5, 5), a plain Art("01/animal") still returns
    /// the 5×5 sprite.
    /// </summary>
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
    static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    /// <summary>Registers the scenes in build order and the assets that Resources loads.</summary>
    public static void Setup()
    {
        Engine.Reset();
        buttons.Clear();
        // The order of these calls gives the build index: start is 0, menu is 1, llk to bulb are
        // 2-5, 01-04 are 6-9, and empty is 10.
        Engine.AddScene("start", StartScene);
        Engine.AddScene("menu", MenuScene);
        Engine.AddScene("llk", LlkScene);
        Engine.AddScene("pye", PyeScene);
        Engine.AddScene("ppl", PplScene);
        Engine.AddScene("bulb", BulbScene);
        Engine.AddScene("01", Cu01Scene);
        Engine.AddScene("02", Cu02Scene);
        Engine.AddScene("03", Cu03Scene);
        Engine.AddScene("04", Cu04Scene);
        Engine.AddScene("empty", EmptyScene);
        GameAssets();
    }

    public static void Command(string line)
    {
        // Empty entries are removed, so repeated spaces are harmless, and a blank line does
        // nothing.
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return;
        // Arguments are parsed with the invariant culture, so "0.5" works in any locale. A missing
        // or non-numeric argument throws, and nothing in Command catches it.
        Func<int, float> num = i => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "wait":
                Engine.Run(num(1));
                break;
            case "key":
                // The key name must match a KeyCode member exactly. Each input command is followed
                // by one Frame so the event is processed.
                Engine.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
                Engine.Frame();
                break;
            case "down":
                Engine.MouseDown(num(1), num(2));
                Engine.Frame();
                break;
            case "move":
                Engine.MouseMove(num(1), num(2));
                Engine.Frame();
                break;
            case "up":
                Engine.MouseUp(num(1), num(2));
                Engine.Frame();
                break;
            case "tap":
                // A tap is down then up at the same point, each with its own frame, so it takes
                // two frames in all.
                Command("down " + w[1] + " " + w[2]);
                Command("up " + w[1] + " " + w[2]);
                break;
            case "click":
                // The button lookup runs inside the frame, against the pressable set at that
                // moment. If several pressable buttons share the name, the first one in list order
                // wins.
                Engine.Frame(() =>
                {
                    UIButton b = Pressable().FirstOrDefault(x => x.name == w[1]);
                    if (b == null)
                        Engine.Out.WriteLine("error no button " + w[1]);
                    else
                        b.onClick();
                });
                break;
            case "show":
                Show();
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Engine.Out.WriteLine("error unknown command " + w[0]);
                break;
        }
    }

    static void Show()
    {
        // For every active object with a visible SpriteRenderer, prints its name, sprite, world
        // position, screen position (when a camera exists) and Animator values. Visible Images get
        // their name, sprite and world position only. After that come the pressable button names.
        Camera cam = Camera.main;
        foreach (GameObject go in Engine.Objects())
        {
            if (!go.activeInHierarchy)
                continue;
            Vector3 p = go.transform.position;
            string at = string.Format(CultureInfo.InvariantCulture, "world ({0:F2}, {1:F2})", p.x, p.y);
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            // An alpha of 0 counts as hidden, so the menu's transparent chooser images are left
            // out.
            if (sr != null && sr.enabled && sr.sprite != null && sr.color.a > 0)
            {
                string line = go.name + " " + sr.sprite.name + " " + at;
                if (cam != null)
                {
                    Vector3 s = cam.WorldToScreenPoint(p);
                    line += string.Format(CultureInfo.InvariantCulture, " screen ({0:F0}, {1:F0})", s.x, s.y);
                }
                Animator an = go.GetComponent<Animator>();
                if (an != null)
                    foreach (KeyValuePair<string, int> v in Engine.Values(an))
                        line += " " + v.Key + "=" + v.Value;
                Engine.Out.WriteLine(line);
            }
            Image im = go.GetComponent<Image>();
            if (im != null && im.enabled && im.sprite != null && im.color.a > 0)
                Engine.Out.WriteLine(go.name + " " + im.sprite.name + " " + at);
        }
        foreach (UIButton b in Pressable())
            Engine.Out.WriteLine("button " + b.name);
    }

    /// <summary>The UI buttons that a press reaches now: active, on a canvas whose raycaster is on.</summary>
    static IEnumerable<UIButton> Pressable()
    {
        // Prunes button records whose objects are gone from the engine's objects.
        HashSet<GameObject> scene = new HashSet<GameObject>(Engine.Objects());
        buttons.RemoveAll(b => !scene.Contains(b.go));
        // Iterates over a copy because this sequence is lazy: the list can change between the
        // yields a caller consumes.
        foreach (UIButton b in buttons.ToArray())
        {
            if (!b.go.activeInHierarchy)
                continue;
            Transform t = b.go.transform;
            // Climbs from the button itself to the nearest Canvas, and that canvas alone decides.
            // A canvas without a raycaster, a disabled raycaster, or no canvas at all makes the
            // button unpressable, even if a higher canvas has one.
            while (t != null && t.GetComponent<Canvas>() == null)
                t = t.parent;
            GraphicRaycaster gr = t == null ? null : t.GetComponent<GraphicRaycaster>();
            if (gr != null && gr.enabled)
                yield return b;
        }
    }

    // Scene-building helpers, as the editor's hierarchy would hold them.

    public static Sprite Art(string path, float width = 1, float height = 1)
    {
        Sprite s;
        if (!sprites.TryGetValue(path, out s))
            sprites[path] = s = new Sprite { name = path, size = new Vector2(width, height) };
        return s;
    }

    public static Sprite[] Art(string path, int frames)
    {
        // Frame i has the path path + "/" + i at size 1×1. For example, Art("digit", 10) yields
        // "digit/0" to "digit/9", which are the same objects as separate Art("digit/3") calls.
        return Enumerable.Range(0, frames).Select(i => Art(path + "/" + i)).ToArray();
    }

    public static AudioClip Clip(string name)
    {
        AudioClip c;
        // Caches clips by name, and the name is what AudioSource prints in its `sound` line.
        if (!clips.TryGetValue(name, out c))
            clips[name] = c = new AudioClip { name = name };
        return c;
    }

    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        // The parent is set before localPosition, so x, y and z are relative to the parent.
        if (parent != null)
            go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static Image Img(string name, Transform parent, Sprite sprite, float x = 0, float y = 0)
    {
        Image im = Obj(name, parent, x, y).AddComponent<Image>();
        im.sprite = sprite;
        return im;
    }

    public static SpriteRenderer Spr(string name, Transform parent, Sprite sprite, float x = 0, float y = 0, float z = 0)
    {
        SpriteRenderer sr = Obj(name, parent, x, y, z).AddComponent<SpriteRenderer>();
        sr.sprite = sprite;
        return sr;
    }

    public static GameObject Canvas(string name, Transform parent = null, bool raycaster = true)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Canvas>();
        if (raycaster)
            go.AddComponent<GraphicRaycaster>();
        return go;
    }

    /// <summary>A UI button, as a uGUI Button with its onClick; `click NAME` presses it.</summary>
    public static Image Button(string name, Transform parent, Action onClick, string objectName = null)
    {
        // The object name can differ from the button name: the menu's pages each hold an object
        // "pic", while `click` uses "pic0" to "pic5". The art always comes from "ui/" + the button
        // name.
        Image im = Img(objectName ?? name, parent, Art("ui/" + name));
        buttons.Add(new UIButton { name = name, go = im.gameObject, onClick = onClick });
        return im;
    }
}
