/*
 * Drives a swipeable carousel of game pages. HandleInput moves every page with the finger, and on
 * release it either changes the shared StaticData gameindex and runs Move to slide the pages into
 * place, or, for a tap on the centred page, runs ChooseGame to open that game's detail panel.
 * Pages near the centre are moved to the front canvas and drive the score digits and page dots,
 * while the rest sit on the back canvas. The moving and choosing flags gate input: Update skips
 * HandleInput while either is set, and Back and StartGame act only when choosing is set and no
 * animation runs. Clouds drift and wrap every frame regardless of input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Choose : MonoBehaviour {

    //相邻两张图片的距离
    private const float interval=758.0f;
    //未选中图片处于的z坐标
    private const float unchoose_z=400.0f;
    //速度
    private const float speed = -2f;
    //game数据
    private StaticData data;
    //背景数图片
    public List<Sprite> res_num;
    //选中点点
    public Sprite res_p_on;
    //非选中点点
    public Sprite res_p_off;
    //左边背景图
    public Canvas cback;
    //右边背景图
    public Canvas cfoward;
    //快要选中的资源
    public List<Sprite> res_info;
    /// <summary>
    /// Indexed by gameindex, like res_info, to fill the detail panel.
    /// </summary>
    public List<Sprite> res_gamename;
    //未快要选中的资源
    public List<GameObject> res_sprite;
    //准备开始游戏的资源
    public GameObject ch;
    //装7个假装素材的list
    public List<RectTransform> pages;
    //装4个背景点点的list
    public List<Image> points;
    //装6个云朵的list
    public List<Image> clouds;
    //云朵不随手指滑动的y坐标
    private float clouds_y;
    //窗口物体
    public Image window;
    //快要选中的游戏0
    public Image show;
    //玩法图
    public Image info;
    //快要被选中的分数
    public GameObject score_obj;
    //快要被选中的分数
    public List<Image> nums;
    //最高分标记
    public Image best;
    //已经判定为选中的游戏的分数
    public List<Image> num;
    //开始游戏按钮
    public Image startbutton;
    //返回主菜单按钮
    public Image backbutton;
    //游戏名
    public Image gamename;
    //随机素材的list
    public List<Transform> sprite;


    //使用动画曲线
    public AnimationCurve ac = new AnimationCurve();
    //按下时的坐标（判断离开时的x坐标）
    private Vector3 down_pos =Vector3.zero;
    //按下的时间（快速滑动）
    private float passtime=0;
    //按下的游戏下标
    private int chooseindex=-1;
    /// <summary>
    /// Set once a press has a recorded start position; cleared after a release that ends in a
    /// slide, but not after one that opens a game.
    /// </summary>
    private bool bedown=false;
    /// <summary>
    /// True while Move, ChooseGame or BackToChoose runs; it blocks HandleInput, Back and StartGame.
    /// </summary>
    private bool moving=false;
    /// <summary>
    /// True while the detail panel of the selected game is open; set by a tap release and cleared
    /// by Back.
    /// </summary>
    private bool choosing=false;


	// Use this for initialization
	void Awake () {
        //读取静态数据
        data = StaticData.GetData();
        //假装素材生成
        GameObject temp = Instantiate(res_sprite[Random.Range(0, 6)], Vector3.zero, Quaternion.identity) as GameObject;
        // The first slot draws from prefabs 0 to 5, because the int overload of Random.Range
        // excludes its maximum. Setting transform.parent keeps the world position, so size, scale
        // and local position are reset afterwards to centre a 256 by 256 instance in its slot.
        temp.transform.parent = sprite[0].transform;
        RectTransform rt = temp.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(256, 256);
        rt.localScale = new Vector3(1,1,1);
        rt.localPosition = Vector3.zero;
        // The second slot draws from prefabs 6 to 8 and the third from 0 to 8.
        temp = Instantiate(res_sprite[Random.Range(6,9)], Vector3.zero, Quaternion.identity) as GameObject;
        temp.transform.parent = sprite[1].transform;
        rt = temp.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(256, 256);
        rt.localScale = new Vector3(1, 1, 1);
        rt.localPosition = Vector3.zero;
        temp = Instantiate(res_sprite[Random.Range(0, 9)], Vector3.zero, Quaternion.identity) as GameObject;
        temp.transform.parent = sprite[2].transform;
        rt = temp.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(256, 256);
        rt.localScale = new Vector3(1, 1, 1);
        rt.localPosition = Vector3.zero;

	}
	
	/// <summary>
	/// Lays out the pages and shows the score and dot for the stored gameindex, which Awake has
	/// already fetched.
	/// </summary>
	void Start () {
    
        //初始化图片
        InitImage();
        //显示分数
        SetScore(data.gameindex);
        //显示点点
        SetPoint(data.gameindex);
        // Every cloud uses the first cloud's starting y as its base height, read once here.
        clouds_y = clouds[0].rectTransform.localPosition.y;
	}

    //帧功能
    void Update()
    { 
        //处理输入信息
        if(!moving && !choosing)
        HandleInput();
        //云朵飘动
        for (int i = 0; i < clouds.Count; i++)
        {
            // The horizontal step is speed plus i/2 in integer division, applied per frame: clouds
            // 0 and 1 move 2 left, 2 and 3 move 1 left, and 4 and 5 stay still. Only clouds 0 and
            // 1 bob, between 0 and 30 above the base height.
            clouds[i].rectTransform.localPosition = new Vector3(clouds[i].rectTransform.localPosition.x + speed + (i/2)*1f, i<2?clouds_y + Mathf.Abs(Mathf.Sin(Time.time) * 30):clouds_y, 0f);
        }
        //处理超出屏幕的摄氏云朵
        for (int i = 0; i < clouds.Count; i++)
        {
            if (clouds[i].rectTransform.localPosition.x < -2700f)
            {
                // A cloud past x -2700 jumps to 2160 right of its pair partner (0 with 1, 2 with
                // 3, 4 with 5) and takes the partner's y too, so each pair leapfrogs.
                clouds[i].rectTransform.localPosition = clouds[i % 2 == 0 ? i + 1 : i - 1].rectTransform.localPosition + new Vector3(2160, 0, 0);
            }
        }

        //按下返回键，在未选中的时候回到startMenu；在选中的时候回到唱片，退出游戏场景
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (choosing)
            {
                Back();
            }
            else
            {
                // Loads the scene at build index 0.
                Application.LoadLevel(0);
            }
        }
        //快要被选中唱片的纠正
        if (choosing)
        {
            // While the panel is open, the selected page's x is pinned to 0 every frame.
            pages[data.gameindex].localPosition = new Vector3(0f, pages[data.gameindex].localPosition.y, 0f);
        }
    }

    //重置数据
    private void ResetValue()
    {
        down_pos = Vector3.zero;
        passtime = 0f;
    }

    //处理玩家输入的信息
    private void HandleInput()
    {
        //按下
        if (Input.GetMouseButtonDown(0))
        {
            down_pos = Input.mousePosition;
            bedown = true;
        }
        //按住
        if (Input.GetMouseButton(0))
        {
            //防止未按的情况下经过这个分支
            if (!bedown)
            {
                // A press that began while HandleInput was skipped has no recorded start, so the
                // drag starts from the current position.
                down_pos = Input.mousePosition;
                bedown = true;
            }

            // Hold duration, used on release for the fast-flick test.
            passtime += Time.deltaTime;
            //转化为方便计算的间隔位置
            float interval_dis = ((Input.mousePosition.x - down_pos.x) / Screen.width) * interval;
            //第一个和最后一个不允许滑动。
            if (data.gameindex == 0 && interval_dis > 0) interval_dis = 0f;
            // Dragging a full screen width equals one interval; for example, 270 px on a 1080 px
            // screen gives 189.5. At index 0 a rightward drag and at index 5 a leftward drag are
            // clamped to 0, so the ends don't overscroll.
            if (data.gameindex == 5 && interval_dis < 0) interval_dis = 0f;
            // Each page is placed relative to the stored gameindex plus the drag offset, because
            // gameindex itself changes only on release.
            for (int i = 0; i < pages.Count; i++)
            {
                //计算各个唱片的图片位置及大小
                float x = interval * (i - data.gameindex) + interval_dis;
                float y = pages[i].localPosition.y;
                float z = XtoZ(x);
                // XtoZ is below 200 only when |x| < 379, half an interval, so at most one page at
                // a time is treated as centred and drives the score and dots.
                if (z < 200f)
                {
                    SetScore(i);
                    SetPoint(i);
                    pages[i].transform.parent = cfoward.transform;
                    pages[i].SetSiblingIndex(4); //让最后的绘制在最上面
                }
                else
                {
                    pages[i].transform.parent = cback.transform;
                }
                pages[i].localPosition = new Vector3(x,y,z);
            }
        }

        //释放
        if (Input.GetMouseButtonUp(0) && bedown)
        {
            // Marks the release as a tap rather than a swipe.
            bool bestate = false;
            //快速滑动
            if (passtime < 0.2f)
            {
                // A fast release, held under 0.2 s, needs only a tenth of the screen width to
                // switch games. On a 1080 px screen, a 150 px flick left passes -108 and advances
                // one game; the index is clamped to 0..5.
                if (Input.mousePosition.x - down_pos.x > (Screen.width / 10f))
                {
                    //防止出编索引
                    data.gameindex = (data.gameindex - 1) < 0 ? 0 : (data.gameindex - 1);
                }
                else if (Input.mousePosition.x - down_pos.x < (-Screen.width / 10f))
                {
                    //防止出现索引
                    data.gameindex = (data.gameindex + 1) > 5 ? 5 : (data.gameindex + 1);
                }
                else
                {
                    // A fast release too short to switch counts as a tap.
                    bestate = true;
                }
            }
            //慢速滑动
            else
            {
                // A slow drag must pass half the screen width. A 400 px drag on a 1080 px screen
                // stays on the same game, and Move slides the pages back.
                if (Input.mousePosition.x - down_pos.x > (Screen.width / 2f))
                {
                    //防止出现索引
                    data.gameindex = (data.gameindex - 1) < 0 ? 0 : (data.gameindex - 1);
                }
                else if (Input.mousePosition.x - down_pos.x < (-Screen.width / 2f))
                {
                    //防止出现索引
                    data.gameindex = (data.gameindex + 1) > 5 ? 5 : (data.gameindex + 1);
                }
            }

            //区分对下和左右滑动
            if (Mathf.Abs(Input.mousePosition.x - down_pos.x) < (Screen.width / 20f)) bestate = true;
            // Any release under a twentieth of the width also counts as a tap. A tap opens the
            // game only if DownInPic recorded the current gameindex since the previous release.
            // Otherwise Move animates the pages to the possibly changed gameindex.
            if (bestate && chooseindex == data.gameindex && !choosing)
            {
                //快要选中的状态
                choosing = true;
                //执行选中动画
                StartCoroutine("ChooseGame");
                ResetValue();
            }
            else
            {
                //执行滑动动画
                StartCoroutine("Move");
                //结束后复位
                ResetValue();

                
                bedown = false;
            }
            //清空数据
            chooseindex = -1;
        }
    }


    //初始化所有唱片图片位置
    private void InitImage()
    {
        for (int i = 0; i < pages.Count; i++)
        {
            // Page i sits interval*(i-gameindex) from centre; with gameindex 2, page 0 is at
            // -1516. Only the selected page has z 0, and the others get unchoose_z.
            pages[i].localPosition = new Vector3(interval * (i-data.gameindex), pages[i].localPosition.y, i==data.gameindex?0f:unchoose_z);
            if (i == data.gameindex)
            {
                pages[i].transform.parent = cfoward.transform;
                pages[i].SetSiblingIndex(4);
            }
            else
            {
                pages[i].transform.parent = cback.transform;
            }
        }
    }

    //设置最高分图片资源
    private void SetScore(int index)
    {
        // Left-pads the score with zeros to the digit count, so 57 with four digit images becomes
        // "0057". Each character picks its sprite from res_num by digit value, and with more
        // digits than images only the leftmost ones show.
        string str = data.score[index].ToString();
        while (str.Length < nums.Count)
        {
            str = "0" + str;
        }
        for (int i = 0; i < nums.Count; i++)
        {
            nums[i].sprite = res_num[int.Parse(str.Substring(i, 1))];

            // Fills the panel's digits with the same values, so num needs at least as many entries
            // as nums.
            num[i].sprite = res_num[int.Parse(str.Substring(i, 1))];
        }
    }

    //设置点点图片资源
    private void SetPoint(int index)
    {
        for (int i = 0; i < points.Count; i++)
        {
            // Only the dot matching index is lit; an index beyond the dots leaves all of them off.
            points[i].sprite = i == index ? res_p_on : res_p_off;
        }
    }

    //由坐标X映射坐标Z
    private float XtoZ(float x)
    {
        // Maps distance from centre to depth: linear within one interval and clamped to unchoose_z
        // beyond it. For example, x = 379 gives 200, the front/back threshold, and x = -189.5
        // gives 100.
        if (x < -interval || x > interval)
            return unchoose_z;
        return Mathf.Abs(x) / interval * unchoose_z;
    }

    //协程 滑动到一定的位置
    private IEnumerator Move()
    {
        moving = true;
        float time = 0f;

        while (time < 1f)
        {
            // time reaches 1 after about 0.2 s. Each frame lerps from the current position rather
            // than the start, so pages ease out and land exactly on target once time hits 1.
            time += Time.deltaTime * 5;
            for (int i = 0; i < pages.Count; i++)
            {
                float x = Mathf.Lerp(pages[i].localPosition.x, interval * (i - data.gameindex), time);
                float y = pages[i].localPosition.y;
                float z = XtoZ(x);
                if (z < 200f)
                {
                    SetScore(i);
                    SetPoint(i);
                    pages[i].transform.parent = cfoward.transform;
                    pages[i].SetSiblingIndex(4);
                }
                else
                {
                    pages[i].transform.parent = cback.transform;
                }
                pages[i].localPosition = new Vector3(x, y, z);
            }

            yield return null;
        }
        // Clearing moving re-enables input on the next Update.
        moving = false;
        yield return null;

    }

    //按下唱片
    public void DownInPic(int index)
    {
        chooseindex = index;
    }

    /// <summary>
    /// Opens the detail panel; the selected page needs children named pic and name, and pic needs a
    /// child named mask.
    /// </summary>
    private IEnumerator ChooseGame()
    {
        moving = true;
        //读取选中的RectTransform的对象
        RectTransform pic = pages[data.gameindex].FindChild("pic").GetComponent<RectTransform>();
        Mask mask = pic.transform.FindChild("mask").GetComponent<Mask>();
        Image name=pages[data.gameindex].FindChild("name").GetComponent<Image>();

        //设置UI
        cback.gameObject.SetActive(false);
        name.enabled = false;
        cfoward.GetComponent<GraphicRaycaster>().enabled = false;
        gamename.sprite = res_gamename[data.gameindex];
        info.sprite = res_info[data.gameindex];
        ch.SetActive(true);
        backbutton.enabled = true;
        mask.enabled = false;
        float time = 0f;
        pic.localPosition = new Vector3(0, 80, 0);
        // Time advances 0.01 per step for about 25 steps, and each step waits at least 0.01 s, so
        // the length depends on frame rate. The curve ac is sampled over 0..1 as time*4, and
        // alphas rise 0.08 per step, reaching 1 after 13 steps.
        while (time < 0.25f)
        {
            pic.localScale = Vector3.Lerp(new Vector3(1f, 1f, 1f), new Vector3(1.6f, 1.6f, 1f), ac.Evaluate(time*4));
            pic.localPosition = Vector3.Lerp(new Vector3(0, 80, 0), Vector3.zero, ac.Evaluate(time * 4));
            window.color = new Color(1f, 1f, 1f, Mathf.Min(1f, window.color.a + 0.08f));
            show.color = new Color(1f, 1f, 1f, Mathf.Min(1f, show.color.a + 0.08f));
            info.color = new Color(1f, 1f, 1f, Mathf.Min(1f, info.color.a + 0.08f));
            gamename.color = new Color(1f, 1f, 1f, 1f);
            best.color = new Color(1f, 1f, 1f, Mathf.Min(1f, best.color.a + 0.08f));
            for (int i = 0; i < num.Count; i++)
            {
                num[i].color = new Color(1f, 1f, 1f, Mathf.Min(1f, num[i].color.a + 0.08f));
            }
            startbutton.color = new Color(1f, 1f, 1f, Mathf.Min(1f, startbutton.color.a + 0.08f));
            yield return new WaitForSeconds(0.01f);   
            time+=0.01f;
        }

        // The last curve sample comes before time*4 reaches 1, so the position is set to its end
        // value here.
        pic.localPosition = Vector3.zero;
        moving = false;
        Debug.Log(pic.localPosition);
        yield return null;
    }
    /// <summary>
    /// Reverses ChooseGame; Back has already cleared choosing before this starts.
    /// </summary>
    private IEnumerator BackToChoose()
    {
        moving = true;
        //读取选中的RectTransform的对象
        RectTransform pic = pages[data.gameindex].FindChild("pic").GetComponent<RectTransform>();
        Mask mask = pic.transform.FindChild("mask").GetComponent<Mask>();
        Image name = pages[data.gameindex].FindChild("name").GetComponent<Image>();

        //设置UI
        cback.gameObject.SetActive(true);
        name.enabled = true;
        cfoward.GetComponent<GraphicRaycaster>().enabled = true;
        gamename.sprite = res_gamename[data.gameindex];
        info.sprite = res_info[data.gameindex];
        backbutton.enabled = false;
        mask.enabled = true;
        float time = 0f;
        pic.localPosition = Vector3.zero;
        // Alphas fall 0.12 per step and reach 0 after 9 steps, faster than they rose.
        while (time < 0.25f)
        {
            pic.localScale = Vector3.Lerp(new Vector3(1.6f, 1.6f, 1f), new Vector3(1f, 1f, 1f), ac.Evaluate(time*4));
            pic.localPosition = Vector3.Lerp(Vector3.zero, new Vector3(0, 80, 0), ac.Evaluate(time * 4));
            window.color = new Color(1f, 1f, 1f, Mathf.Max(0f, window.color.a - 0.12f));
            show.color = new Color(1f, 1f, 1f, Mathf.Max(0f, show.color.a - 0.12f));
            info.color = new Color(1f, 1f, 1f, Mathf.Max(0f, info.color.a - 0.12f));
            best.color = new Color(1f, 1f, 1f, Mathf.Max(0f, best.color.a - 0.12f));
            for (int i = 0; i < num.Count; i++)
            {
                num[i].color = new Color(1f, 1f, 1f, Mathf.Max(0f, num[i].color.a - 0.12f));
            }
            startbutton.color = new Color(1f, 1f, 1f, Mathf.Max(0f, startbutton.color.a - 0.12f));
            gamename.color = new Color(1f, 1f, 1f, 0f);
            yield return new WaitForSeconds(0.01f);
            time += 0.01f;
        }
        // The panel object is deactivated only after the fade finishes.
        ch.SetActive(false);
        moving = false;
        yield return null;
    }


    //返回按钮
    public void Back()
    {
        // Ignored during any animation, so the panel cannot close while it is still opening.
        if (!moving && choosing)
        {
            //退出选中的状态
            choosing = false;
            //执行返回动画
            StartCoroutine("BackToChoose");
        }
    }

    //开始按钮
    public void StartGame()
    {
        if(!moving && choosing)
        {
            // Loads scene build index gameindex + 2, so game 0 loads scene 2.
            Application.LoadLevel(data.gameindex + 2);
        }
    }

}
