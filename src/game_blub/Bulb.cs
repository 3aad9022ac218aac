/*
 * Runs a memory game. FreshTag shows a row of three to seven lamps of random types, FreshTagAnimal
 * blanks them after a delay and enables input, and ChooseBulb checks each press against the lamps
 * in order. A completed row or a wrong press runs Result, which plays feedback, scores the round,
 * sets the next row length and calls FreshTag again. Fast rows count as combos, which give back
 * time and lengthen the next row. Update advances the clock only in Play state and ends the game
 * at timelimit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace game_blub
{
    //灯泡游戏类
    public class Bulb : Game
    {
        //每个灯的得分
        private const int getscore = 20;
        //最少灯数
        private const int mincount = 3;
        //最多灯数
        private const int maxcount = 7;
        //连击判定时间
        private const float becombetime = 4f;
        //连击时每个灯增加的时间
        private const float addtime = 0.5f;

        private GameObject biganimal_prefab;
        private GameObject effect_prefab;

        //构成显示物体的所有精灵。
        private List<Sprite[]> r_sp;
        //大动物的精灵
        private Sprite[] big_animal;
        //大灯精灵
        private Sprite[] big_type;
        //粒子精灵
        private Sprite[] r_effect;

        //当前显示数量
        public int cur_count;
        //当前选择Index
        private int chooseindex = 0;

        //音频
        public AudioClip score_sound;
        //combe动画
        public combe_01 combe;
        //连击计时
        private float combetime;
        //游戏界面的点击
        public GraphicRaycaster gameUI;
        //在中心出现的图
        public Image big_sprite;
        //触发开关
        public Image[] button;
        //显示的灯
        public Bulb_Sprite[] tag_sprite;
        //每个灯所代表的类型
        private int[] tag_number;

        //切换动物
        private int big_animal_index = 0;
        //粒子图
        public Image[] effect;

        //根据数量显示的小标记
        public RectTransform[] z;

        //显示的颜色RGB
        Color[] c;
        
        //音效
        public AudioClip[] sound;

        //背景图集
        public Sprite[] r_bg;
        //背景图
        public Image bg;
        public GameObject catear;

        //暂停前的界面点击状态
        bool gameui_enabled;

        /// <summary>
        /// Each of the four type folders must hold at least three sprites: index 0 is normal, 1 is
        /// shown after a correct row and 2 after a mistake.
        /// </summary>
        private void Awake()
        {
            r_sp = new List<Sprite[]>();
            for (int i = 0; i < 4; i++)
            {
            	r_sp.Add(Resources.LoadAll<Sprite>("Bulb/sprite/" + i));
            }
            big_animal = Resources.LoadAll<Sprite>("Bulb/sprite/W_Normal_Mix");
            big_type = Resources.LoadAll<Sprite>("Bulb/sprite/W_Face_Mix");
            r_effect = Resources.LoadAll<Sprite>("Bulb/sprite/Win_FX_Fin");
            // One slot per lamp up to maxcount; -1 until FreshTag assigns a type.
            tag_number = new int[] { -1, -1, -1, -1, -1, -1, -1 };
            c = new Color[] { new Color(255, 0, 0, 150), new Color(255, 255, 0, 150), new Color(0, 0, 255, 150), new Color(0, 255, 0, 150) };

            gameUI.enabled = false;

            // Random.Range(0,100) gives 0..99, half of them even, so each background has an even
            // chance; the first also shows catear.
            if (UnityEngine.Random.Range(0, 100) % 2 == 0)
            {
                catear.SetActive(true);
                bg.sprite = r_bg[0];
            }
            else
            {
                catear.SetActive(false);
                bg.sprite = r_bg[1];
            }
            m_audio.Play();
        }

        private void Start()
        {
            Star();
        }

        // Update is called once per frame
        private void Update()
        {
            switch (gamestate)
            {
                case GameState.Begin:
                    break;
                case GameState.Play:
                    // The clock and the combo timer advance only in Play.
                    cur_time += Time.deltaTime;
                    combetime += Time.deltaTime;
                    if (cur_time >= timelimit)
                    {
                        // Coins are the score divided by 40; input is disabled before Timeup.
                        coin = score / 40;
                        gameUI.enabled = false;
                        Timeup();
                    }
                    break;
                case GameState.Pause:
                    break;
                case GameState.Stop:
                    break;
            }
            UpdateScoreSprite();
            // Passes the remaining fraction of time, so 15 s used of 60 gives 0.75. The score and
            // time display refresh in every state.
            UpdateTimeValue(1f - cur_time / timelimit);
            //返回键暂停或继续
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // A Time.timeScale of zero is treated as paused, so Escape toggles between
                // Pause(true) and Pause(false).
                if (Time.timeScale != 0f)
                {
                    Pause(true);
                }
                else
                {
                    Pause(false);
                }
            }
        }

        public override void Star()
        {
            // ReadyGo and BigAnimal are started by name, and the first row appears 2.3 s later via
            // FirstFreshTag.
            base.Star();
            InitGame();
            StartCoroutine("ReadyGo");
            StartCoroutine(FirstFreshTag());
            StartCoroutine("BigAnimal");
        }

        public override void Pause(bool bepause)
        {
            base.Pause(bepause);
            if (bepause)
            {
                // Saves the click state so that resuming restores it; input stays off if the game
                // was paused while a row was still being shown.
                gameui_enabled = gameUI.enabled;
                gameUI.enabled = false;
            }
            else
            {
                gameUI.enabled = gameui_enabled;
            }
        }

        public override void Replay()
        {
            // gamestate becomes Play right after FreshTag starts FreshTagAnimal, whose wait ends
            // later, so the new row's input still opens.
            RestartGame();
            gamestate = GameState.Play;
        }

        public override void Exit()
        {
            Time.timeScale = 1;
            // Time.timeScale persists across scene loads, so it is reset to 1 before loading build
            // index 1.
            Application.LoadLevel(1);
        }

        //游戏初始化
        private void InitGame()
        {
            InitData();
        }

        //重新开始
        private void RestartGame()
        {
            InitGame();
            FreshTag();
            // Clearing the saved state keeps a later resume from enabling clicks before
            // FreshTagAnimal does.
            gameui_enabled = false;
        }

        public override void InitData()
        {
            base.InitData();
            // Every game starts with the shortest row and with the first lamp expected next.
            cur_count = mincount;
            chooseindex = 0;
        }

        //更新开关显示
        private void FreshTag()
        {
            // Input stays off until FreshTagAnimal finishes.
            gameUI.enabled = false;
            for (int i = 0; i < tag_sprite.Length; i++)
            {
                if (i < cur_count)
                {
                    // Random.Range(0f,3.9f) truncated gives a type from 0 to 3, which indexes r_sp
                    // and c.
                    tag_number[i] = (int)UnityEngine.Random.Range(0f, 3.9f);
                    // Lamps are spaced 14 apart and centred, so with three lamps x is -14, 0 and
                    // 14.
                    tag_sprite[i].SetType(r_sp[tag_number[i]], new Vector3(-7 * (cur_count-1) + i * 14, -25f, 0), c[tag_number[i]]);
                    z[i].gameObject.SetActive(true);
                    z[i].localPosition = new Vector3(-7 * (cur_count - 1) + i * 14 - 0.5f, -35.58f, 0);
                }
                else
                {
                    // Unused slots are hidden together with their markers.
                    tag_sprite[i].gameObject.SetActive(false);
                    z[i].gameObject.SetActive(false);
                }
            }
            StartCoroutine(FreshTagAnimal());
        }

        //选择Bulb
        public void ChooseBulb(int type)
        {
            //选对
            if (tag_number[chooseindex] == type)
            {
                //下一个选择
                if (chooseindex != cur_count-1)
                {
                    // Correct but not last: the lamp lights, its type briefly shows on the big
                    // sprite, and the next lamp is expected.
                    tag_sprite[chooseindex].Choose(true);
                    //切换大变亮动画
                    StopCoroutine("BigTypeAnimal");
                    // Started by name with an argument so that the name-based StopCoroutine above
                    // can cancel an earlier flash.
                    StartCoroutine("BigTypeAnimal",type);
                    chooseindex++;

                    m_audio.PlayOneShot(sound[2]);
                }
                //重新随机
                else
                {
                    // A correct press on the last lamp ends the row.
                    tag_sprite[chooseindex].Choose(true);
                    StopCoroutine("BigTypeAnimal");
                    StartCoroutine(Result(true));

                    m_audio.PlayOneShot(sound[0]);
                }
            }
            //重新选择
            else
            {
                // Any wrong press ends the row at once and shows the wrong sprite on that lamp.
                tag_sprite[chooseindex].Choose(false);
                StopCoroutine("BigTypeAnimal");
                StartCoroutine(Result(false));

                m_audio.PlayOneShot(sound[1]);
            }
        }

        private IEnumerator FreshTagAnimal()
        {
            // Display time grows with row length at 0.3 s per lamp, so three lamps show for 0.9 s.
            yield return new WaitForSeconds(cur_count*0.3f);
            for (int j = 0; j < tag_sprite.Length; j++)
            {
                // Init turns each lamp white at y -24, and the extra 5 raises unanswered lamps to
                // -19; a correct press sets -25, dropping the lamp back.
                tag_sprite[j].Init();
                tag_sprite[j].rt.localPosition += new Vector3(0f, 5f, 0f);
            }
            // Input is enabled only while playing.
            if (gamestate == GameState.Play)
            {
                gameUI.enabled = true;
            }
            // The combo timer restarts when input opens, so it measures answer time for this row.
            combetime = 0f;
            yield return null;
        }

        //区分对与错
        private IEnumerator Result(bool r)
        {
            // Input is turned off and the idle animation stopped for the feedback sequence.
            gameUI.enabled = false;

            StopCoroutine("BigAnimal");

            //是否连击
            bool becombe = false;

            //判定对的情况
            if (r)
            {
                //动物静止动作
                big_sprite.sprite = big_type[4];
                // button[i] uses type i's sprites, so there can be at most four buttons.
                for (int i = 0; i < button.Length; i++)
                    button[i].sprite = r_sp[i][1];

                //连击
                if (combetime < becombetime || cur_count == mincount)
                {
                    // A row counts as a combo if it was answered within 4 s of input opening, and
                    // a three-lamp row always does. A combo restarts the combo animation and
                    // subtracts cur_count*0.5 s from elapsed time, floored at 0; five lamps give
                    // back 2.5 s.
                    if (combe.playing)
                    {
                        combe.StopCombe();
                    }
                    combe.ShowCombe(combe.t.position);
                    cur_time = cur_time - cur_count * addtime < 0f ? 0f : cur_time - cur_count * addtime;
                    becombe = true;
                }
            }
            //判定错的情况
            else
            {
                //动物静止
                big_sprite.sprite = big_type[5];
                for (int i = 0; i < button.Length; i++)
                    button[i].sprite = r_sp[i][2];
            }

            // Effect frames step every 0.03 s. After a mistake the sprites aren't set, but the
            // same wait still runs, so both outcomes pause for the same time.
            for (int i = 0; i < r_effect.Length; i++)
            {
                //动物粒子
                if (r)
                {
                    for (int j = 0; j < effect.Length; j++)
                    {
                        effect[j].sprite = r_effect[i];
                    }
                }
                yield return new WaitForSeconds(0.03f);
            }

            //切换动物动画
            StartCoroutine("BigAnimal");
            for (int j = 0; j < button.Length; j++)
                button[j].sprite = r_sp[j][0];


            //判断成功或者失败
            if (r)
            {
                chooseindex = 0;
                // Score grows by 20 per lamp, so five lamps give 100. A combo lengthens the next
                // row by one, up to 7, and otherwise it drops to 3; clearing three lamps slowly
                // still counts as a combo and leads to four.
                score += cur_count * getscore;
                if (becombe)
                {
                    cur_count = Mathf.Min(cur_count + 1, maxcount);
                }
                else
                {
                    cur_count = mincount;
                }
                FreshTag();
            }
            else
            {
                // A mistake resets the row length to 3 and adds no score.
                chooseindex = 0;
                cur_count = mincount;
                FreshTag();
            }
            yield return null;
        }

        //指引玩家点击
        private IEnumerator FirstFreshTag()
        {
            yield return new WaitForSeconds(2.3f);
            FreshTag();
            yield return null;
        }

        //切换主动物
        private IEnumerator BigAnimal()
        {
            // Frames cycle 0,1,2,1 at 0.3 s each, because step 3 maps to 3%2 = 1; restarting the
            // coroutine resets to frame 0.
            big_animal_index = 0;
            int index = 0;
            while (true)
            {
                big_sprite.sprite = big_animal[index];
                yield return new WaitForSeconds(0.3f);
                big_animal_index = (big_animal_index + 1) % 4;
                if (big_animal_index > 2)
                {
                    index = big_animal_index % 2;
                }
                else
                {
                    index = big_animal_index;
                }
            }
        }

        //变亮动作
        private IEnumerator BigTypeAnimal(int type)
        {
            StopCoroutine("BigAnimal");
            // Holds big_type[type] for 0.5 s, then restarts BigAnimal from frame 0.
            big_sprite.sprite = big_type[type];
            yield return new WaitForSeconds(0.5f);
            StartCoroutine("BigAnimal");
            yield return null;
        }
    }
}
