/*
 * Animates a preview for the game selected in StaticData: every 0.8 s Update advances to the next
 * sprite of that game's list and wraps round. Whenever gameindex changes, it restarts that game's
 * list at its first sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Show : MonoBehaviour {

    //切换显示图片的时间间隔
    private const float changetime=0.8f;
    //每种动物显示的图片
    public List<Sprite> res_sprite1;
    public List<Sprite> res_sprite2;
    public List<Sprite> res_sprite3;
    public List<Sprite> res_sprite4;
    public List<Sprite> res_sprite5;
    public List<Sprite> res_sprite6;

    //所有显示图片
    private List<List<Sprite>> res_sprite;
    //动物显示
    public Image show;

    //显示的游戏
    private int gameindex;
    private float time;
    private int index;

    private void Awake()
    {
        // The order of Add sets the mapping: gameindex 0 uses res_sprite1, up to 5, which uses
        // res_sprite6.
        res_sprite = new List<List<Sprite>>();
        res_sprite.Add(res_sprite1);
        res_sprite.Add(res_sprite2);
        res_sprite.Add(res_sprite3);
        res_sprite.Add(res_sprite4);
        res_sprite.Add(res_sprite5);
        res_sprite.Add(res_sprite6); 
        //读取静态数据来初始显示啥
        gameindex = StaticData.GetData().gameindex;
        show.sprite = res_sprite[gameindex][0];
    }
	// Use this for initialization
	void Start () {
        time = 0f;
        index = 0;
	}
	
	// Update is called once per frame
	void Update () {
        //checkgame
        if (gameindex != StaticData.GetData().gameindex)
        {
            gameindex = StaticData.GetData().gameindex;
            show.sprite = res_sprite[gameindex][0];
            index = 0;
        }
        time += Time.deltaTime;
        if (time >= changetime)
        {
            // The modulo wraps the sequence; with four sprites the order is 0,1,2,3,0.
            index = (index + 1) % res_sprite[gameindex].Count;
            show.sprite = res_sprite[gameindex][index];
            time = 0f;
        }
	}
}
