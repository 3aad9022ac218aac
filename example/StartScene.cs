// Scene 0 `start`: the title screen, as the editor's scene would hold it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Host
{
    static void StartScene()
    {
        // The title camera has size 16. Only the "Canvas" canvas has a raycaster here.
        Obj("Main Camera", null, 0, 0, -10).AddComponent<Camera>().orthographicSize = 16;
        Transform canvas = Canvas("Canvas").transform;
        Img("back", canvas, Art("start/back"));
        Img("title", canvas, Art("start/title"), 0, 200);

        StaticStart start = Obj("StaticStart", canvas).AddComponent<StaticStart>();
        // pasa is placed directly on the canvas at (0, -300), not under the StaticStart object.
        start.pasa = Img("pasa", canvas, Art("start/pasa"), 0, -300);

        SpriteFly fly = Obj("SpriteFly", canvas, -100, 0).AddComponent<SpriteFly>();
        fly.r = fly.gameObject.AddComponent<Rigidbody2D>();
        fly.t = (RectTransform)fly.transform;
        fly.sprite = fly.gameObject.AddComponent<Image>();
        // This image starts disabled, so `show` lists no fly sprite until it is enabled.
        fly.sprite.enabled = false;
        fly.res_sprite = new List<Sprite>(Art("start/fly", 3));

        // Both fliers start at (-100, 0). SpriteFly_2 drives three child images, each starting
        // disabled.
        SpriteFly_2 fly2 = Obj("SpriteFly_2", canvas, -100, 0).AddComponent<SpriteFly_2>();
        fly2.r = fly2.gameObject.AddComponent<Rigidbody2D>();
        fly2.t = (RectTransform)fly2.transform;
        fly2.sprite = new List<Image>();
        for (int i = 0; i < 3; i++)
        {
            Image im = Img("fly2_" + i, fly2.transform, Art("start/fly2/" + i));
            im.enabled = false;
            fly2.sprite.Add(im);
        }
    }
}
