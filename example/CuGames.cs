// Scenes 6-9, the games 01 to 04, and scene 10 `empty`, the level select.
using System;
using System.Linq;
using UnityEngine;
using cu_game01;
using cu_game02;
using cu_game03;
using cu_game04;

public static partial class Host
{
    /// <summary>A game of 01-04: the common scene, `pause` in the play UI, `continue` and `menu` in the pause UI.</summary>
    static T CuScene<T>(string name, Action<T> pause, Action<T> resume, Action<T> menu) where T : Game, new()
    {
        // The size 5 makes GameScene's unit u = 5/16 = 0.3125. The true own flag makes it skip its
        // own pause, unpause, exit and replay buttons, and the three canvas buttons below take
        // their place.
        T game = GameScene<T>(name, 5, true);
        // Each lambda captures this scene's `game`, so `click pause`, `click continue` and `click
        // menu` reach the game that is loaded now. The positions are canvas units under playUI and
        // pauseUI. While pauseUI is inactive, its two buttons are not pressable.
        Button("pause", game.playUI.transform, () => pause(game)).transform.localPosition = new Vector3(266, 515, 0);
        Button("continue", game.pauseUI.transform, () => resume(game)).transform.localPosition = new Vector3(0, -150, 0);
        Button("menu", game.pauseUI.transform, () => menu(game)).transform.localPosition = new Vector3(0, -450, 0);
        return game;
    }

    /// <summary>An animal prefab: a sprite with an Animator and a CircleCollider2D.</summary>
    static GameObject Animal(string name, float size, float scale, float radius)
    {
        // The collider radius is local, so its world size is radius times scale. For 01, 2.5 × 0.2
        // = 0.5, and the 5×5 sprite shows as 1×1. For 02-04, scale 1 with radius 0.5 gives the
        // same 0.5 and 1×1.
        GameObject animal = Engine.Prefab("animal");
        animal.AddComponent<SpriteRenderer>().sprite = Art(name + "/animal", size, size);
        animal.transform.localScale = new Vector3(scale, scale, 1);
        animal.AddComponent<Animator>();
        animal.AddComponent<CircleCollider2D>().radius = radius;
        return animal;
    }

    static GameObject Sprite(string name, string path)
    {
        GameObject go = Engine.Prefab(name);
        go.AddComponent<SpriteRenderer>().sprite = Art(path);
        return go;
    }

    static combe_01 Combe(string name)
    {
        // Spr's arguments put this combe_01 object at (0, 2) in the scene itself. It is not a
        // prefab, unlike 01's perf_combe.
        return Spr("combe", null, Art(name + "/combe"), 0, 2).gameObject.AddComponent<combe_01>();
    }

    static void Cu01Scene()
    {
        SpriteManager game = CuScene<SpriteManager>("01", g => g.Pause(), g => g.Continue(), g => g.Menu());
        game.perf_animal = Animal("01", 5, 0.2f, 2.5f);
        // A gravity scale of 0 means the animal prefab is not pulled down by gravity. Any fall it
        // makes has to come from velocity or forces set on it.
        game.perf_animal.AddComponent<Rigidbody2D>().gravityScale = 0;
        game.perf_explode = Sprite("explode", "01/explode");
        game.perf_vines = Sprite("vines", "01/vines");
        game.perf_pause = Sprite("pause", "01/pause");
        game.perf_combe = Sprite("combe", "01/combe");
        game.perf_combe.AddComponent<combe_01>();
        game.ac_bgm = Clip("01/bgm");
        // Builds five clips, "01/hey0" to "01/hey4". `falling` below follows the same pattern.
        game.ac_hey = Enumerable.Range(0, 5).Select(i => Clip("01/hey" + i)).ToArray();
        game.ac_falling = Enumerable.Range(0, 5).Select(i => Clip("01/falling" + i)).ToArray();
    }

    static void Cu02Scene()
    {
        Game02 game = CuScene<Game02>("02", g => g.Pause(), g => g.Continue(), g => g.Menu());
        game.perf_animal = Animal("02", 1, 1, 0.5f);
        game.combeUI = Combo(game.playUI.transform);
        game.ac = new[] { Clip("02/black"), Clip("02/right") };
    }

    static void Cu03Scene()
    {
        Game03 game = CuScene<Game03>("03", g => g.Pause(), g => g.Continue(), g => g.Menu());
        game.perf_animal = Animal("03", 1, 1, 0.5f);
        game.perf_explode = Sprite("explode", "03/explode");
        game.ac_right = Enumerable.Range(0, 6).Select(i => Clip("03/right" + i)).ToArray();
    }

    static void Cu04Scene()
    {
        Game04 game = CuScene<Game04>("04", g => g.Pause(), g => g.Continue(), g => g.Menu());
        game.perf_animal = Animal("04", 1, 1, 0.5f);
        game.perf_bg_top = Sprite("bg_top", "04/bg_top");
        game.perf_tips_rect = Sprite("tips_rect", "04/tips_rect");
        game.perf_Bamboo = Sprite("Bamboo", "04/bamboo");
        game.perf_Ring = Sprite("Ring", "04/ring");
        // The frame overload of Art gives five sprites, "04/normal/0" to "04/normal/4". `bake` is
        // built the same way.
        game.normal = Art("04/normal", 5);
        game.bake = Art("04/bake", 5);
        game.ac_right = Clip("04/right");
        game.ac_move = Clip("04/move");
        game.combe = Combe("04");
    }

    static void EmptyScene()
    {
        // Uses a plain camera of orthographic size 5 rather than GameScene, so this level-select
        // scene has no Game component, bgm source or common UI.
        Obj("Main Camera", null, 0, 0, -10).AddComponent<Camera>().orthographicSize = 5;
        string[] tiles = { "Level01", "Level02", "Level03", "Level04", "Back" };
        for (int i = 0; i < tiles.Length; i++)
        {
            // The first four tiles form a 2×2 grid, with x = -1.2 + 2.4·(i%2) and y = 2 -
            // 2.4·(i/2) using integer division. That gives (-1.2, 2), (1.2, 2), (-1.2, -0.4) and
            // (1.2, -0.4). "Back" (i = 4) sits at (0, -3.5).
            SpriteRenderer tile = Spr(tiles[i], null, Art("empty/" + tiles[i]), i < 4 ? -1.2f + 2.4f * (i % 2) : 0, i < 4 ? 2 - 2.4f * (i / 2) : -3.5f);
            // Tiles are 2.4 apart and each radius is 0.9, so neighbouring circles (1.8 across)
            // never overlap, and a tap hits at most one tile.
            tile.gameObject.AddComponent<CircleCollider2D>().radius = 0.9f;
            // Every tile gets startScene, including "Back".
            tile.gameObject.AddComponent<startScene>();
        }
        cu_test.test spin = Obj("test").AddComponent<cu_test.test>();
        spin.t1 = Spr("t1", null, Art("empty/t1"), -2, 4).transform;
        spin.t2 = Spr("t2", null, Art("empty/t2"), 2, 4).transform;
        cu_ScoreShowing.ScoreShowing score = Obj("ScoreShowing").AddComponent<cu_ScoreShowing.ScoreShowing>();
        score.pic_score = Art("digit", 10);
        // Makes eight digit renderers in two rows of four under `score`. The x values are 1.2,
        // 0.9, 0.6 and 0.3 for i%4 = 0..3, with y at -4.5 for i < 4 and -4.9 otherwise. They start
        // with no sprite.
        score.number = Enumerable.Range(0, 8).Select(i => Spr("digit" + i, score.transform, null, 1.2f - 0.3f * (i % 4), i < 4 ? -4.5f : -4.9f)).ToArray();
    }
}
