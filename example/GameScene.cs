// What every game scene holds: the camera object `Game` with the game's component, its AudioSource
// and the common UI (score, time bar, pause, help, end screen, ready-go), as the editor would.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>The common game scene; own: the game has its own pause UI (01-04), built by CuScene.</summary>
    static T GameScene<T>(string name, float size, bool own = false) where T : Game, new()
    {
        // World-space buttons scale with the camera. A size of 16 gives u = 1, and 01-04's size 5
        // gives u = 0.3125, so StarButton sits at -10u, which is -10 or -3.125.
        float u = size / 16;
        GameObject cam = Obj("Game", null, 0, 0, -10);
        cam.AddComponent<Camera>().orthographicSize = size;
        // The game component, its AudioSource and the camera all share the one object named
        // "Game".
        T game = cam.AddComponent<T>();
        game.m_audio = cam.AddComponent<AudioSource>();
        // Loads the per-scene background music, for example "llk/bgm" or "01/bgm".
        game.m_audio.clip = Clip(name + "/bgm");
        game.ready_audio = Clip("ready");
        game.go_audio = Clip("go");
        game.number = Art("digit", 10);

        game.playUI = Canvas("playUI");
        Transform play = game.playUI.transform;
        // Six score digits step leftwards from x 250 to 50 in steps of 40. Each starts on the
        // "digit/0" sprite, which is the same cached object as frame 0 of Art("digit", 10).
        game.score_num = Enumerable.Range(0, 6).Select(i => Img("score" + i, play, Art("digit/0"), 250 - 40 * i, 520).gameObject).ToArray();
        game.timevalue = Img("timevalue", play, Art("ui/timebar"), 0, 480).gameObject;
        if (!own)
            WorldButton<PauseButton>("PauseButton", play, 7.5f * u, 14.5f * u, u).game = game;

        game.pauseUI = Canvas("pauseUI");
        Transform pause = game.pauseUI.transform;
        Img("pausepanel", pause, Art("ui/pausepanel"));
        if (!own)
        {
            WorldButton<UnPauseButton>("UnPauseButton", pause, 0, 3 * u, u).game = game;
            WorldButton<ExitButton>("ExitButton", pause, 0, -3 * u, u).game = game;
            // The replay button exists only when own is false, so games 01-04 have no `click
            // replay`.
            Button("replay", pause, game.Replay).transform.localPosition = new Vector3(0, -300, 0);
        }
        // While pauseUI is inactive, its buttons are outside Pressable and not listed by `show`.
        game.pauseUI.SetActive(false);

        game.helpUI = Canvas("helpUI");
        Img("help", game.helpUI.transform, Art(name + "/help"));
        // helpUI is left active, so the help screen and its star button are showing when the scene
        // starts.
        StarButton star = WorldButton<StarButton>("StarButton", game.helpUI.transform, 0, -10 * u, u);
        star.game = game;
        star.help = game.helpUI;

        game.endUI = Canvas("endUI");
        Transform end = game.endUI.transform;
        // With this raycaster disabled, canvas buttons under endUI never reach Pressable. The exit
        // below is a world button on a collider, which this does not affect.
        game.endUI.GetComponent<GraphicRaycaster>().enabled = false;
        Img("endpanel", end, Art("ui/endpanel"));
        EndScore score = game.endUI.AddComponent<EndScore>();
        score.number_res = game.number;
        // Ten end digits form two rows of five, at x 200, 160, 120, 80 and 40, with y 100 for i <
        // 5 and 0 otherwise.
        score.number_sprite = Enumerable.Range(0, 10).Select(i => Img("end" + i, end, Art("digit/0"), 200 - 40 * (i % 5), i < 5 ? 100 : 0).gameObject).ToArray();
        score.coin_sprite = new GameObject[0];
        score.m_audio = game.m_audio;
        score.coin_audio = Clip("coin");
        score.menubutton = Obj("menubutton", end);
        // In 01-04 it sits right of where the animals fall (01's: x -0.5, radius 0.9) and left of the stacks.
        WorldButton<ExitButton>("ExitButton", score.menubutton.transform, own ? 4 * u : 0, -6 * u, u).game = game;
        // menubutton and endUI both start hidden.
        score.menubutton.SetActive(false);
        game.endUI.SetActive(false);

        // The "ui" canvas has no raycaster, so nothing placed on it is pressable.
        Transform ui = Canvas("ui", null, false).transform;
        game.ready = Img("ready", ui, Art("ui/ready")).gameObject;
        game.go = Img("go", ui, Art("ui/go")).gameObject;
        game.timeup = Img("timeup", ui, Art("ui/timeup")).gameObject;
        game.gameover = Img("gameover", ui, Art("ui/gameover")).gameObject;
        game.errorUI = Img("errorUI", ui, Art("ui/error")).gameObject;
        foreach (GameObject go in new[] { game.ready, game.go, game.timeup, game.gameover, game.errorUI })
            go.SetActive(false);
        game.playarea = Obj("playarea");
        return game;
    }

    /// <summary>A button that takes OnMouse messages: a sprite with a CircleCollider2D.</summary>
    static T WorldButton<T>(string name, Transform parent, float x, float y, float scale) where T : MonoBehaviour, new()
    {
        // The button's name is also its art key, "ui/" + name. The button sits at z -1, and its
        // world radius is 1 × scale, which equals u.
        SpriteRenderer sr = Spr(name, parent, Art("ui/" + name), x, y, -1);
        sr.transform.localScale = new Vector3(scale, scale, 1);
        sr.gameObject.AddComponent<CircleCollider2D>().radius = 1;
        return sr.gameObject.AddComponent<T>();
    }

    static CombeUI Combo(Transform parent)
    {
        // The combo display sits 350 canvas units up its parent. o_one is centred, and t_one and
        // t_two are offset ±20 for two-digit counts. All three start with no sprite.
        CombeUI combo = Obj("combeUI", parent, 0, 350).AddComponent<CombeUI>();
        combo.num = Art("digit", 10);
        combo.o_one = Img("o_one", combo.transform, null);
        combo.t_one = Img("t_one", combo.transform, null, 20);
        combo.t_two = Img("t_two", combo.transform, null, -20);
        return combo;
    }
}
