// Scene 1 `menu`: the game chooser, as the editor's scene would hold it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Host
{
    static void MenuScene()
    {
        GameObject cam = Obj("Main Camera", null, 0, 0, -10);
        // The menu camera uses size 16, and its AudioSource plays the menu music that SoundONOFF
        // switches.
        cam.AddComponent<Camera>().orthographicSize = 16;
        AudioSource music = cam.AddComponent<AudioSource>();
        music.clip = Clip("menu/bgm");

        // `back` has no raycaster, so a pic button counts as pressable only while the nearest
        // canvas above it is `forward` or `top`.
        Transform back = Canvas("back", null, false).transform;
        Transform forward = Canvas("forward").transform;
        Transform top = Canvas("top").transform;
        Choose choose = Obj("Choose").AddComponent<Choose>();
        choose.cback = back.GetComponent<Canvas>();
        choose.cfoward = forward.GetComponent<Canvas>();
        // These digit frames are the same cached sprites used by every game's score.
        choose.res_num = new List<Sprite>(Art("digit", 10));
        choose.res_p_on = Art("menu/point_on");
        choose.res_p_off = Art("menu/point_off");
        choose.res_info = new List<Sprite>(Art("menu/info", 6));
        choose.res_gamename = new List<Sprite>(Art("menu/gamename", 6));
        // A linear curve, mapping 0 to 0 and 1 to 1.
        choose.ac = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        choose.res_sprite = Enumerable.Range(0, 9).Select(i =>
        {
            GameObject p = Engine.Prefab("deco" + i);
            p.AddComponent<Image>().sprite = Art("menu/deco/" + i);
            return p;
        }).ToList();
        // Places three anchors at x -200, 0 and 200, with y 450.
        choose.sprite = Enumerable.Range(0, 3).Select(i => Obj("sprite" + i, top, -200 + 200 * i, 450).transform).ToList();

        choose.pages = new List<RectTransform>();
        for (int i = 0; i < 6; i++)
        {
            Transform page = Obj("page" + i, back, 0, 100).transform;
            // The copy gives each page's callback its own index, so `click pic3` calls
            // DownInPic(3).
            int index = i;
            Image pic = Button("pic" + i, page, () => choose.DownInPic(index), "pic");
            pic.sprite = Art("menu/pic/" + i);
            Obj("mask", pic.transform).AddComponent<Mask>();
            GameName gn = Obj("name", page, 0, -250).AddComponent<GameName>();
            gn.parent_t = (RectTransform)page;
            gn.image = gn.gameObject.AddComponent<Image>();
            gn.image.sprite = Art("menu/name/" + i);
            choose.pages.Add((RectTransform)page);
        }

        // Six page dots run from x -125 to 125 in steps of 50.
        choose.points = Enumerable.Range(0, 6).Select(i => Img("point" + i, top, Art("menu/point_off"), -125 + 50 * i, -420)).ToList();
        // The clouds alternate between sprite cloud/0 at x 0 and cloud/1 at x 1080 for even and
        // odd i.
        choose.clouds = Enumerable.Range(0, 6).Select(i => Img("cloud" + i, back, Art("menu/cloud/" + i % 2), 1080 * (i % 2), 400)).ToList();
        choose.score_obj = Obj("score", top, 0, -480);
        // Five best-score digits run from x -100 to 100 under score_obj, which sits at y -480.
        choose.nums = Enumerable.Range(0, 5).Select(i => Img("nums" + i, choose.score_obj.transform, Art("digit/0"), -100 + 50 * i)).ToList();

        choose.ch = Obj("ch", top);
        Transform ch = choose.ch.transform;
        choose.window = Img("window", ch, Art("menu/window"));
        choose.show = Img("show", ch, Art("menu/show/0/0"), 0, 100);
        choose.info = Img("info", ch, Art("menu/info/0"), 0, -150);
        choose.gamename = Img("gamename", ch, Art("menu/gamename/0"), 0, 380);
        choose.best = Img("best", ch, Art("menu/best"), -150, -300);
        choose.num = Enumerable.Range(0, 5).Select(i => Img("num" + i, ch, Art("digit/0"), -50 + 50 * i, -300)).ToList();
        choose.startbutton = Button("start", ch, choose.StartGame);
        choose.backbutton = Button("back", ch, choose.Back);
        choose.backbutton.enabled = false;
        // These images start at alpha 0, so `show` skips them. Pressable ignores alpha, though, so
        // once `ch` is active, start and back are clickable even while transparent.
        foreach (Image im in choose.num.Concat(new[] { choose.window, choose.show, choose.info, choose.gamename, choose.best, choose.startbutton, choose.backbutton }))
            im.color = new Color(1, 1, 1, 0);
        Show show = choose.show.gameObject.AddComponent<Show>();
        show.show = choose.show;
        show.res_sprite1 = new List<Sprite>(Art("menu/show/0", 4));
        show.res_sprite2 = new List<Sprite>(Art("menu/show/1", 4));
        show.res_sprite3 = new List<Sprite>(Art("menu/show/2", 4));
        show.res_sprite4 = new List<Sprite>(Art("menu/show/3", 4));
        show.res_sprite5 = new List<Sprite>(Art("menu/show/4", 4));
        show.res_sprite6 = new List<Sprite>(Art("menu/show/5", 4));
        // With `ch` inactive, the start and back buttons are outside Pressable.
        choose.ch.SetActive(false);

        // The variable is declared first so the lambda can capture it. It reads onoff only when
        // pressed, by which point onoff is assigned.
        SoundONOFF onoff = null;
        Image sound = Button("sound", top, () => onoff.SetSound());
        // Puts the sound toggle at (260, 500) on the top canvas, which has a raycaster.
        sound.transform.localPosition = new Vector3(260, 500, 0);
        onoff = sound.gameObject.AddComponent<SoundONOFF>();
        onoff.s_on = Art("menu/sound_on");
        onoff.s_off = Art("menu/sound_off");
        onoff.audio_s = music;
        onoff.sound = sound;
    }
}
