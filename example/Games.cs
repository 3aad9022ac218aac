// Scenes 2-5, the chooser's first four games, with the prefabs and sprites that Resources loads.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using game_blub;
using game_llk;
using game_ppl;
using game_pye;

public static partial class Host
{
    /// <summary>
    /// Registers prefabs and sprite frames under the paths used as Resources keys. Setup calls this
    /// once after adding the scenes. If a key string changes, any lookup under the old path no
    /// longer finds its asset.
    /// </summary>
    static void GameAssets()
    {
        GameObject cube = Engine.Prefab("Cube");
        cube.AddComponent<SpriteRenderer>();
        cube.AddComponent<LLK_Cube>();
        Engine.Register("LLK/Model/Cube", cube);
        GameObject mark = Engine.Prefab("Choose");
        mark.AddComponent<SpriteRenderer>().sprite = Art("LLK/Choose");
        Engine.Register("LLK/Model/Choose", mark);
        GameObject effect = Engine.Prefab("Effect");
        effect.AddComponent<SpriteRenderer>();
        effect.AddComponent<LLK_Effect>();
        Engine.Register("LLK/Model/Effect", effect);
        // The frame overload registers an array of six 1×1 sprites, "LLK/Sprite/Long/0" to
        // "LLK/Sprite/Long/5".
        Engine.Register("LLK/Sprite/Long", Art("LLK/Sprite/Long", 6));
        Engine.Register("LLK/Sprite/LinkLight", Art("LLK/Sprite/LinkLight", 4));
        Engine.Register("LLK/Effect/effect", Art("LLK/Effect/effect", 5));

        // Registers six sprite sets and six effect sets, each with four frames, for example
        // "PYE/Sprite/3/0" to "PYE/Sprite/3/3".
        for (int i = 0; i < 6; i++)
        {
            Engine.Register("PYE/Sprite/" + i, Art("PYE/Sprite/" + i, 4));
            Engine.Register("PYE/Effect/" + i, Art("PYE/Effect/" + i, 4));
        }
        // The variable is reused for a second prefab, also named "Cube" but carrying PYE_Cube and
        // registered under its own key.
        cube = Engine.Prefab("Cube");
        cube.AddComponent<SpriteRenderer>();
        cube.AddComponent<PYE_Cube>();
        Engine.Register("PYE/Model/Cube", cube);
        PYE_Choose choose = Engine.Prefab("Choose").AddComponent<PYE_Choose>();
        // The four frames are made children of the Choose object, so they belong to the object
        // registered as "PYE/Model/Choose".
        choose.choose = Enumerable.Range(0, 4).Select(i =>
        {
            GameObject frame = Engine.Prefab("choose" + i);
            frame.AddComponent<SpriteRenderer>().sprite = Art("PYE/Choose/" + i);
            frame.transform.parent = choose.transform;
            return frame;
        }).ToArray();
        Engine.Register("PYE/Model/Choose", choose.gameObject);

        cube = Engine.Prefab("PPL_Cube");
        cube.AddComponent<SpriteRenderer>();
        // The PPL cube's body is kinematic.
        cube.AddComponent<Rigidbody2D>().isKinematic = true;
        cube.AddComponent<PPL_Cube>();
        Engine.Register("PPL/Model/PPL_Cube", cube);
        effect = Engine.Prefab("PPL_Effect");
        effect.AddComponent<SpriteRenderer>();
        effect.AddComponent<PPL_Effect>();
        Engine.Register("PPL/Model/PPL_Effect", effect);

        // Registers four bulb colours with three frames each. BulbScene's Art("Bulb/sprite/" + i +
        // "/0") later returns the same cached sprite as frame 0 here.
        for (int i = 0; i < 4; i++)
            Engine.Register("Bulb/sprite/" + i, Art("Bulb/sprite/" + i, 3));
        Engine.Register("Bulb/sprite/W_Normal_Mix", Art("Bulb/sprite/W_Normal_Mix", 3));
        Engine.Register("Bulb/sprite/W_Face_Mix", Art("Bulb/sprite/W_Face_Mix", 6));
        Engine.Register("Bulb/sprite/Win_FX_Fin", Art("Bulb/sprite/Win_FX_Fin", 5));
    }

    static void LlkScene()
    {
        // These four scenes use size 16, so u = 1 and own is false: GameScene adds its own world
        // pause, unpause, exit and replay buttons.
        LLK game = GameScene<LLK>("llk", 16);
        game.score_sound = Clip("llk/score");
        game.combeUI = Combo(game.playUI.transform);
    }

    static void PyeScene()
    {
        PYE_Game game = GameScene<PYE_Game>("pye", 16);
        game.combeUI = Combo(game.playUI.transform);
        game.choose_audio = Clip("pye/choose");
        game.true_audio = Clip("pye/true");
        game.false_audio = Clip("pye/false");
    }

    static void PplScene()
    {
        PPL_Game game = GameScene<PPL_Game>("ppl", 16);
        // PPL builds its own PPL_CombeUI with the same layout as Combo, because its field type
        // differs.
        PPL_CombeUI combo = Obj("combeUI", game.playUI.transform, 0, 350).AddComponent<PPL_CombeUI>();
        combo.num = Art("digit", 10);
        combo.o_one = Img("o_one", combo.transform, null);
        combo.t_one = Img("t_one", combo.transform, null, 20);
        combo.t_two = Img("t_two", combo.transform, null, -20);
        game.combeUI = combo;
        game.test = Spr("test", null, Art("PPL/test"), 0, -12).gameObject;
        game.shot = Clip("ppl/shot");
        game.shotdown = Clip("ppl/shotdown");
    }

    static void BulbScene()
    {
        Bulb game = GameScene<Bulb>("bulb", 16);
        game.score_sound = Clip("bulb/score");
        // Game code reaches these clips by position: 0 right, 1 wrong, 2 next.
        game.sound = new[] { Clip("bulb/right"), Clip("bulb/wrong"), Clip("bulb/next") };
        game.combe = Spr("combe", null, Art("bulb/combe"), 0, 6).gameObject.AddComponent<combe_01>();
        // This separate canvas has a raycaster. game.gameUI holds it, and while it is disabled the
        // four bulb buttons drop out of Pressable.
        GameObject canvas = Canvas("gameUI");
        Transform ui = canvas.transform;
        game.gameUI = canvas.GetComponent<GraphicRaycaster>();
        game.r_bg = new[] { Art("bulb/bg/0"), Art("bulb/bg/1") };
        game.bg = Img("bg", ui, null);
        game.catear = Img("catear", ui, Art("bulb/catear"), 0, 300).gameObject;
        game.big_sprite = Img("big_sprite", ui, null, 0, 150);
        // Creates two effect images, at x -150 and 150.
        game.effect = Enumerable.Range(0, 2).Select(i => Img("effect" + i, ui, null, -150 + 300 * i, 150)).ToArray();
        game.button = Enumerable.Range(0, 4).Select(i =>
        {
            int index = i;
            // Each button passes its own index, 0 to 3, to ChooseBulb. `click bulb2` therefore
            // calls ChooseBulb(2).
            Image b = Button("bulb" + i, ui, () => game.ChooseBulb(index));
            b.sprite = Art("Bulb/sprite/" + i + "/0");
            // The buttons are 140 apart, at x -210, -70, 70 and 210.
            b.transform.localPosition = new Vector3(-210 + 140 * i, -400, 0);
            return b;
        }).ToArray();
        // Builds seven tag sprites and seven z markers, paired by index, all starting inactive.
        game.tag_sprite = new Bulb_Sprite[7];
        game.z = new RectTransform[7];
        for (int i = 0; i < 7; i++)
        {
            Bulb_Sprite bulb = Obj("tag" + i, ui).AddComponent<Bulb_Sprite>();
            bulb.image = bulb.gameObject.AddComponent<Image>();
            bulb.rt = (RectTransform)bulb.transform;
            bulb.white = Art("bulb/white");
            bulb.light = Img("light", bulb.transform, Art("bulb/light"));
            bulb.gameObject.SetActive(false);
            game.tag_sprite[i] = bulb;
            game.z[i] = (RectTransform)Img("z" + i, ui, Art("bulb/z")).transform;
            game.z[i].gameObject.SetActive(false);
        }
    }
}
