/*
 * Runs a column-matching minigame on top of Game. Each level has one to four columns, each with a
 * model animal above it and five animals whose colors are a rotation of 1 to 5. A swipe calls
 * SetPos, which shifts the column one slot and wraps the end animal around, then CheckColor
 * compares each middle animal with its model. When all match, NextLevel scores and clears the
 * level and InitGame builds the next, with one more column if solved within becombetime seconds,
 * otherwise one column. Update ends the round through Timeup at timelimit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using UnityEngine.UI;

namespace cu_game04
{
    public class Game04 : Game
    {
        /// <summary>
        /// Seconds a level must be solved within, counted from its start, to earn a combo and an
        /// extra column.
        /// </summary>
        private const float becombetime = 4;
        /// <summary>
        /// Used both as the time bonus taken off cur_time on a combo and as the first wait in
        /// NextLevel.
        /// </summary>
        private const float addtime = 0.2f;
        public GameObject perf_animal, perf_bg_top, perf_tips_rect, perf_Bamboo, perf_Ring;
        /// <summary>
        /// Points per solved level, indexed by column count minus one: three columns give 60.
        /// </summary>
        private int[] score_plus = new int[] { 20, 40, 60, 80, 100 };
        /// <summary>
        /// One list per column holding its five animals in creation order, bottom (0) to top (4) at
        /// first; the list order never changes within a level, only the positions do.
        /// </summary>
        private List<List<MyObj4>> obj_all;
        private List<MyObj4> obj_model;
        private float[] sprite_y;
        /// <summary>
        /// Per column, the list index of the animal now in the top slot; the index after it,
        /// wrapping 4 to 0, is the bottom one and the middle one is (active_count + 3) mod 5.
        /// </summary>
        private int[] active_count;
        private List<GameObject> obj_rings;
        private MyObj4 obj_bamboo;
        public Sprite[] normal, bake;
        private Vector3 vec000, vec_screen_to_world;
        private float scaleX, perf_width, screen_middle_x;
        /// <summary>
        /// count caps how many columns a level can have; current_count is the number in the current
        /// level.
        /// </summary>
        private int count = 4, current_count = 1;
        
        public AudioClip ac_right,ac_move;
        private float combetime = 0;
        public combe_01 combe;
        
        // Use this for initialization
        void Start()
        {
            
            active_count = new int[5];
            obj_all = new List<List<MyObj4>>();
            obj_model = new List<MyObj4>();
            obj_rings = new List<GameObject>();
            // One animal's world width, also used as the vertical spacing between slots in a
            // column.
            perf_width = perf_animal.renderer.bounds.size.x;
            screen_middle_x = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, 0, 0)).x;
            sprite_y = new float[2];

            vec000 = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));//左下角的世界坐标点
            vec_screen_to_world = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10));//屏幕右上角的世界坐标点
            // Scale that stretches the top background prefab to the full screen width, applied to
            // the bamboo and tips objects.
            scaleX = vec_screen_to_world.x * 2 / perf_bg_top.renderer.bounds.size.x;//将初始的图片宽度转化成全屏宽度的比例
            // sprite_y[0] is the row of the models and sprite_y[1] the middle slot of the columns.
            sprite_y[0] = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height / 6.4f * 4.9f, 0)).y;
            sprite_y[1] = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height / 1.78f * 0.78f, 0)).y;
            // Seeding from the tick count makes each launch deal different colors.
            UnityEngine.Random.seed = System.Environment.TickCount;
            InitPicture();
            GameObject go = Instantiate(perf_tips_rect) as GameObject;
            go.transform.localScale = new Vector3(scaleX, scaleX, 0);
            go.transform.position = new Vector3(vec000.x + vec_screen_to_world.x, sprite_y[1], 6);
            
            m_audio.Play();
            // Star runs last because InitGame needs the lists, rows and bamboo set up above.
            Star();
        }
        
        void InitPicture()
        {
            obj_bamboo = (Instantiate(perf_Bamboo) as GameObject).AddComponent<MyObj4>();
            obj_bamboo.transform.localScale = new Vector3(scaleX, scaleX, 0);
             // Index -1 makes Init only place the object; every InitGame moves the bamboo again.
             obj_bamboo.Init(new Vector3(vec_screen_to_world.x, sprite_y[0], 6), -1, -1, 0, false);

        }
        

        public override void Star()
        {
            // base.Star hides the help panel and re-enables input; InitGame then deals the first
            // level and ReadyGo shows the prompts.
            base.Star();
            InitGame();
            
            StartCoroutine("ReadyGo");
        }
        /// <summary>
        /// Escape-key pause: unlike Pause(bool) it leaves gamestate as it is and relies on the zero
        /// time scale alone.
        /// </summary>
        public void Pause()
        {

            Time.timeScale = 0;
            playUI.GetComponent<GraphicRaycaster>().enabled = false;
            pauseUI.SetActive(true);
        }
        public void Continue()
        {
            Time.timeScale = 1F;
            playUI.GetComponent<GraphicRaycaster>().enabled = true;
            pauseUI.SetActive(false);
        }
        public void Menu()
        {
            Time.timeScale = 1F;
            Application.LoadLevel(1);

        }
        public override void Pause(bool bepause)
        {
            base.Pause(bepause);
        }
        public override void Exit()
        {
            Time.timeScale = 1F;
            Application.LoadLevel(1);

        }
        //初始化游戏数据，生成动物
        public void InitGame()
        {
            // Returns without building anything once the round has stopped.
            if(gamestate == GameState.Stop)
            {
                return;
            }
            // Setting Play here re-enables SetPos and the timers after NextLevel's pause.
            gamestate = GameState.Play;
            obj_model.Clear();
            obj_all.Clear();
            int[] imageLogo = new int[5];

            //随机生成动物
            imageLogo[0] = UnityEngine.Random.Range(1, 6);
            // imageLogo becomes the colors 1 to 5 rotated to start at a random one: a start of 3
            // fills 4 and 5 next, then the second loop fills the tail with 1 and 2, giving 3, 4,
            // 5, 1, 2. Every column in a level shares this order.
            for (int i = 0; i < 5 - imageLogo[0]; i++)
            {
                imageLogo[i + 1] = imageLogo[0] + 1 + i;
            }
            int j = 4;
            for (int i = imageLogo[0] - 1; i > 0; i--)
            {
                imageLogo[j] = i;

                j--;
            }
            // Starting at 4 marks each column's last animal as the top, which puts index 2 in the
            // middle slot.
            for (int i = 0; i < 5; i++)
            {
                active_count[i] = 4;//一开始动物数组中都厚重4个图片作为正常得动物生成热点
            }
            // Resets the bamboo to its start position, undoing the slide NextLevel gave it.
            obj_bamboo.Init(new Vector3(vec_screen_to_world.x, sprite_y[1], 6), -1, -1, 0, false);
            // Each case lays out current_count columns centred on the screen one animal width
            // apart, each with a model at sprite_y[0] in a random color and five animals stacked
            // from two widths below to two above sprite_y[1].
            switch (current_count)
            {
                case 1:
                    obj_model.Add((Instantiate(perf_animal) as GameObject).AddComponent<MyObj4>());
                    obj_model[0].Init(new Vector3(screen_middle_x, sprite_y[0], 7), 0, UnityEngine.Random.Range(1, 6), 0, true);
                    obj_model[0].GetComponent<SpriteRenderer>().sprite = normal[obj_model[0].color - 1];
                    obj_model[0].GetComponent<SpriteRenderer>().sortingOrder = 5;

                    List<MyObj4> temp4_1 = new List<MyObj4>();
                    for (int k = 0; k < 5; k++)
                    {
                        temp4_1.Add((Instantiate(perf_animal) as GameObject).AddComponent<MyObj4>());
                        // parentIndex is the column's position in obj_all, which SetPos uses to
                        // find it.
                        temp4_1[k].Init(new Vector3(screen_middle_x, sprite_y[1] - perf_width * 2 + k * perf_width, 9), k, imageLogo[k], 0, false);
                        temp4_1[k].GetComponent<SpriteRenderer>().sprite = normal[imageLogo[k] - 1];
                    }
                    obj_all.Add(temp4_1);
                    break;
                case 2:
                    // l takes 0 and 2, so the two columns sit one width either side of the centre
                    // with the middle left free; l / 2 gives them parentIndex 0 and 1.
                    for (int l = 0; l < 3; l += 2)
                    {
                        MyObj4 one = (Instantiate(perf_animal) as GameObject).AddComponent<MyObj4>();
                        obj_model.Add(one);
                        one.Init(new Vector3(screen_middle_x -perf_width+ l * perf_width, sprite_y[0], 7), l, UnityEngine.Random.Range(1, 6), 0, true);
                        one.GetComponent<SpriteRenderer>().sprite = normal[one.color - 1];
                        obj_model[obj_model.Count - 1].GetComponent<SpriteRenderer>().sortingOrder = 5;
                        List<MyObj4> temp = new List<MyObj4>();
                        for (int k = 0; k < 5; k++)
                        {
                            temp.Add((Instantiate(perf_animal) as GameObject).AddComponent<MyObj4>());
                            temp[k].Init(new Vector3(screen_middle_x - perf_width + l * perf_width, sprite_y[1] - perf_width * 2 + k * perf_width, 9), k, imageLogo[k], l / 2, false);
                            temp[k].GetComponent<SpriteRenderer>().sprite = normal[imageLogo[k] - 1];
                        }
                        obj_all.Add(temp);
                    }
                    break;
                case 3:
                    for (int l = 0; l < 3; l++)
                    {
                        MyObj4 one = (Instantiate(perf_animal) as GameObject).AddComponent<MyObj4>();
                        obj_model.Add(one);
                        one.Init(new Vector3(screen_middle_x - perf_width + l * perf_width, sprite_y[0], 7), l, UnityEngine.Random.Range(1, 6), 0, true);
                        one.GetComponent<SpriteRenderer>().sprite = normal[one.color - 1];
                        obj_model[obj_model.Count - 1].GetComponent<SpriteRenderer>().sortingOrder = 5;
                        List<MyObj4> temp = new List<MyObj4>();
                        for (int k = 0; k < 5; k++)
                        {
                            temp.Add((Instantiate(perf_animal) as GameObject).AddComponent<MyObj4>());
                            temp[k].Init(new Vector3(screen_middle_x - perf_width + l * perf_width, sprite_y[1] - perf_width * 2 + k * perf_width, 9), k, imageLogo[k], l, false);
                            temp[k].GetComponent<SpriteRenderer>().sprite = normal[imageLogo[k] - 1];
                        }
                        obj_all.Add(temp);
                    }
                    break;
                case 4:
                    // l takes 0, 2, 4 and 6, so l / 2 places four columns at -1.5, -0.5, 0.5 and
                    // 1.5 widths and numbers them 0 to 3.
                    for (int l = 0; l < 8; l += 2)
                    {
                        MyObj4 one = (Instantiate(perf_animal) as GameObject).AddComponent<MyObj4>();
                        obj_model.Add(one);
                        one.Init(new Vector3(screen_middle_x - perf_width * 1.5f + l / 2f * perf_width, sprite_y[0], 7), l, UnityEngine.Random.Range(1, 6), 0, true);
                        one.GetComponent<SpriteRenderer>().sprite = normal[one.color - 1];
                        obj_model[obj_model.Count - 1].GetComponent<SpriteRenderer>().sortingOrder = 5;
                        List<MyObj4> temp = new List<MyObj4>();
                        for (int k = 0; k < 5; k++)
                        {
                            temp.Add((Instantiate(perf_animal) as GameObject).AddComponent<MyObj4>());
                            temp[k].Init(new Vector3(screen_middle_x - perf_width * 1.5f + l / 2f * perf_width, sprite_y[1] - perf_width * 2 + k * perf_width, 9), k, imageLogo[k], l / 2, false);
                            temp[k].GetComponent<SpriteRenderer>().sprite = normal[imageLogo[k] - 1];
                        }
                        obj_all.Add(temp);
                    }
                    break;
                case 5:
                    for (int l = 0; l < 5; l++)
                    {
                        MyObj4 one = (Instantiate(perf_animal) as GameObject).AddComponent<MyObj4>();
                        obj_model.Add(one);
                        one.Init(new Vector3(screen_middle_x - perf_width * 2 + l * perf_width, sprite_y[0], 7), l, UnityEngine.Random.Range(1, 6), 0, true);
                        one.GetComponent<SpriteRenderer>().sprite = normal[one.color - 1];
                        obj_model[obj_model.Count - 1].GetComponent<SpriteRenderer>().sortingOrder = 5;
                        List<MyObj4> temp = new List<MyObj4>();
                        for (int k = 0; k < 5; k++)
                        {
                            
                            temp.Add((Instantiate(perf_animal) as GameObject).AddComponent<MyObj4>());
                            temp[k].Init(new Vector3(screen_middle_x - perf_width * 2 + l * perf_width, sprite_y[1] - perf_width * 2 + k * perf_width, 9), k, imageLogo[k], l, false);
                            temp[k].GetComponent<SpriteRenderer>().sprite = normal[imageLogo[k] - 1];
                        }
                        obj_all.Add(temp);
                    }
                    break;
            }

            // With active_count at 4 the middle animal is index 2; a model already matching it is
            // stepped to the next color so no level starts solved.
            for (int i = 0; i < current_count; i++)
            {
                if (obj_all[i][2].color == obj_model[i].color)
                {
                    obj_model[i].ChangeColor();
                    obj_model[i].GetComponent<SpriteRenderer>().sprite = normal[obj_model[i].color - 1];
                }
            }
        }
        void Update()
        {
            switch (gamestate)
            {
                case GameState.Begin:
                    break;
                case GameState.Play:
                    // Round time and the combo timer only grow in Play, so the waits inside
                    // NextLevel, which sets Pause, do not count.
                    cur_time += Time.deltaTime;
                    combetime += Time.deltaTime;
                    if (cur_time >= timelimit)
                    {//倒计时
                        // One coin per 40 points, e.g. 250 points give 6; Timeup sets the state to
                        // Stop, so this runs once.
                        coin = score / 40;
                        Timeup();

                    }
                    break;
                case GameState.Pause:
                    break;
                case GameState.Stop:

                    break;


            }
            // Both run every frame in any state; with 15 s elapsed the bar is at 1 - 15 / 60 =
            // 0.75.
            UpdateScoreSprite();
            UpdateTimeValue(1f - cur_time / timelimit);
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The time scale, not gamestate, decides whether Escape pauses or resumes.
                if (Time.timeScale != 0)
                {
                    Pause();
                }
                else
                {
                    Continue();
                }
            }
        }
        /// <summary>
        /// 改变动物位置，包含一个特效
        /// </summary>
        /// <param name="upOrdown"></param>
        /// <param name="parentIndex"></param>
        public void SetPos(int upOrdown, int parentIndex)
        {
            // Swipes outside Play, including during NextLevel, are ignored.
            if(gamestate != GameState.Play)
            {
                return;
            }
            m_audio.PlayOneShot(ac_move);
            //1为向上，0为向下
            if (upOrdown == 1)
            {
                // Up: every animal's target rises one width, then the top animal is placed
                // straight under the bottom one (the index after it, wrapping 4 to 0), so the
                // column turns like a loop.
                for (int i = 0; i < 5; i++)
                {
                    obj_all[parentIndex][i].tagpoint += new Vector3(0, perf_width, 0);
                }
                int xiyige = active_count[parentIndex];
                if (active_count[parentIndex] == 4)
                {
                    xiyige = 0;
                }
                else
                {
                    xiyige = active_count[parentIndex] + 1;
                }
                // Both position and target are set, so the wrapped animal jumps instead of sliding
                // across the column; the others ease up through MyObj4.Update.
                obj_all[parentIndex][active_count[parentIndex]].t.position = obj_all[parentIndex][xiyige].tagpoint - new Vector3(0, perf_width, 0);
                obj_all[parentIndex][active_count[parentIndex]].tagpoint = obj_all[parentIndex][xiyige].tagpoint - new Vector3(0, perf_width, 0);

                // The animal below the old top becomes the new top: 4 goes to 3, and 0 wraps to 4.
                if (active_count[parentIndex] == 0)
                {
                    active_count[parentIndex] = 4;
                }
                else
                {
                    active_count[parentIndex]--;
                }
            }
            else if (upOrdown == 0)
            {
                // Down mirrors up: targets fall one width and the bottom animal jumps to one width
                // above the top, becoming the new top (4 wraps to 0).
                for (int i = 0; i < 5; i++)
                {
                    obj_all[parentIndex][i].tagpoint -= new Vector3(0, perf_width, 0);
                }

                int xiyige = active_count[parentIndex];
                if (active_count[parentIndex] == 4)
                {
                    xiyige = 0;
                }
                else
                {
                    xiyige = active_count[parentIndex] + 1;
                }
                
                obj_all[parentIndex][xiyige].t.position = obj_all[parentIndex][active_count[parentIndex]].tagpoint + new Vector3(0, perf_width, 0);
                obj_all[parentIndex][xiyige].tagpoint = obj_all[parentIndex][active_count[parentIndex]].tagpoint + new Vector3(0, perf_width, 0);

                if (active_count[parentIndex] == 4)
                {
                    active_count[parentIndex] = 0;
                }
                else
                {
                    active_count[parentIndex]++;
                }
            }
            // Every move is checked at once, so a swipe that completes all columns starts
            // NextLevel.
            CheckColor();
        }
        /// <summary>
        /// 检测最中间的动物是否和模特的颜色表情相符
        /// </summary>
        void CheckColor()
        {
            int equalCount = 0;
            int middle = 0;
            // Rings from the previous check are removed first, so only columns that match now are
            // marked.
            for (int j = 0; j < obj_rings.Count; j++)
            {
                Destroy(obj_rings[j].gameObject);
            }
            obj_rings.Clear();
            for (int i = 0; i < current_count; i++)
            {

                // Maps the top index to the middle one, (active_count + 3) mod 5: top 4 gives
                // middle 2, top 0 gives 3.
                switch (active_count[i])
                {
                    case 0:
                        middle = 3;
                        break;
                    case 1:
                        middle = 4;
                        break;
                    case 2:
                        middle = 0;
                        break;
                    case 3:
                        middle = 1;
                        break;
                    case 4:
                        middle = 2;
                        break;
                }
                if (obj_model[i].color == obj_all[i][middle].color)
                {
                    obj_rings.Add(Instantiate(perf_Ring) as GameObject);
                    // The ring is placed on the model, not on the matching animal.
                    obj_rings[obj_rings.Count - 1].transform.position = obj_model[i].transform.position;
                    equalCount++;
                    
                }
            }
            if (equalCount == current_count)
            {
                // A combo needs the level solved under 4 seconds with at least two columns; a
                // combo already playing is stopped so the new one restarts.
                if(combetime <becombetime && current_count >1)
                {
                    if(combe.playing)
                    {
                        combe.StopCombe();
                    }
                    combe.ShowCombe(combe.t.position);
                    // Takes 0.2 s off the elapsed time, clamped at 0, so 0.1 s elapsed becomes 0.
                    cur_time = cur_time - addtime <0? 0:cur_time - addtime;
                }
                   // NextLevel runs synchronously up to its first yield, so the Pause state it
                   // sets blocks further SetPos calls right away.
                   StartCoroutine(NextLevel());
            }
        }
        IEnumerator NextLevel()
        {
            if (gamestate != GameState.Stop)
            {
                m_audio.PlayOneShot(ac_right);
                int middle = 0;
                for (int i = 0; i < current_count; i++)
                {

                    switch (active_count[i])
                    {
                        case 0:
                            middle = 3;
                            break;
                        case 1:
                            middle = 4;
                            break;
                        case 2:
                            middle = 0;
                            break;
                        case 3:
                            middle = 1;
                            break;
                        case 4:
                            middle = 2;
                            break;
                    }
                    // Middle animals switch to their bake sprite of the same color to mark the
                    // match.
                    obj_all[i][middle].GetComponent<SpriteRenderer>().sprite = bake[obj_all[i][middle].color - 1];
                }
                // Pause blocks SetPos and freezes both timers for the rest of the transition.
                gamestate = GameState.Pause;
                yield return new WaitForSeconds(addtime);
                
                // The bamboo's target moves left by 2.1 of its own widths; MyObj4.Update slides it
                // there.
                obj_bamboo.tagpoint -=new Vector3(2.1f*obj_bamboo.renderer.bounds.size.x,0,0);
                for (int i = 0; i < current_count; i++)
                {

                    switch (active_count[i])
                    {
                        case 0:
                            middle = 3;
                            break;
                        case 1:
                            middle = 4;
                            break;
                        case 2:
                            middle = 0;
                            break;
                        case 3:
                            middle = 1;
                            break;
                        case 4:
                            middle = 2;
                            break;
                    }
                    // Each matched animal's target is set one unit past the screen's left edge, so
                    // it slides off.
                    obj_all[i][middle].tagpoint = new Vector3(vec000.x-1f, sprite_y[1], 7);
                }

                for (int j = 0; j < obj_rings.Count; j++)
                {
                    Destroy(obj_rings[j].gameObject);
                }
                obj_rings.Clear();
                yield return new WaitForSeconds(0.3f);

                // Score is added after the 0.5 s of waits, using the column count of the level
                // just solved.
                score += score_plus[current_count - 1];
                // All objects of the level are destroyed before InitGame creates a fresh set.
                for (int i = 0; i < current_count; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        Destroy(obj_all[i][j].gameObject);
                    }
                }
                for (int i = 0; i < current_count; i++)
                {
                    Destroy(obj_model[i].gameObject);
                }
                // combetime did not grow during the waits, so this tests the same solve time as
                // the combo check: under 4 s adds a column until count is reached, otherwise the
                // next level has one column.
                if (combetime < becombetime || current_count == 0)
                {
                    if (current_count != count)//关卡数
                    {
                        current_count++;
                    }
                    
                   
                }
                else
                {
                    current_count = 1;
                }
                
                // InitGame sets Play again; combetime is cleared after it so the new level's clock
                // starts at 0.
                InitGame();
                combetime = 0;
            }
        }
        public void Timeup()
        {
            // This method has the same name as Game.Timeup without overriding it, so it runs when
            // called through a Game04 reference, as Update does. After the base version stops play
            // and starts the end prompt, every animal and model is hidden.
            base.Timeup();
            for (int i = 0; i < obj_all.Count; i++)
            {
                for (int j = 0; j < obj_all[i].Count; j++)
                {
                    obj_all[i][j].gameObject.SetActive(false);
                }
            }
            for (int i = 0; i < obj_model.Count; i++)
            {
                obj_model[i].gameObject.SetActive(false);
            }
        }
    }
}
