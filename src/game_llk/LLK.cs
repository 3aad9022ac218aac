/*
 * Runs a matching game on a 5-column by 10-row grid whose row 0 is the bottom. About every three
 * seconds of play each column shifts up a cell and a random row enters at the bottom, and the game
 * ends once the top row holds a cube. Update advances the timers and, while no clear animation
 * runs, hands input to HandleControl and applies any pending shift. HandleControl keeps two picks
 * in choose. When their types match, Check looks for a route through empty cells with at most two
 * turns and leaves its inner cells in linepos. DesAnimal then draws that route, empties the pair
 * and drops the cubes above.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game_llk
{
    /// <summary>
    /// Reads and writes state it does not declare itself (gamestate, cur_time, timelimit, score,
    /// coin, playarea, scale_min, m_audio). It also overrides Star, Pause, Replay, Exit and
    /// InitData.
    /// </summary>
    public class LLK : Game
    {
        /// <summary>
        /// 行数
        /// </summary>
        private const int row = 10;
        /// <summary>
        /// 列数
        /// </summary>
        private const int col = 5;
        /// <summary>
        /// 每次刷新间隔时间（计时单位：秒）
        /// </summary>
        private const int refreshtime = 3;
        /// <summary>
        /// 加几分（等次方物体的等量物体数）
        /// </summary>
        private const int getscore = 10;
        /// <summary>
        /// 加几种（计时单位：秒）
        /// </summary>
        private const int addtypetime = 10;
        /// <summary>
        /// 启始物体的种类数
        /// </summary>
        private const int starttypecount = 3;
        /// <summary>
        /// 小块的宽度
        /// </summary>
        private const float sprite_width = 3.6f;
        /// <summary>
        /// 小块的高度
        /// </summary>
        private const float sprite_height = 1.8f;
        /// <summary>
        /// 左下角方块的初始坐标
        /// </summary>
        private const float star_x = -7.2f;
        /// <summary>
        /// 左下角方块的初始坐标
        /// </summary>
        private const float star_y = -8.1f;
        /// <summary>
        /// 连击时间控制
        /// </summary>
        private const float becombetime = 2f;
        /// <summary>
        /// 连击分数加成
        /// </summary>
        private const int combescore = 2;
        /// <summary>
        /// 加时间
        /// </summary>
        private const float addtime = 0.5f;
        /// <summary>
        /// 加载的方块预设物体
        /// </summary>
        private GameObject cube_prefab;
        /// <summary>
        /// 选择的方块
        /// </summary>
        private GameObject choose_prefab;
        /// <summary>
        /// 掉落面板
        /// </summary>
        private GameObject effect_prefab;
        /// <summary>
        /// 标记选择框
        /// </summary>
        private GameObject[] chooseobj;
        /// <summary>
        /// 方块二维数组
        /// </summary>
        private LLK_Cube[,] cube;
        /// <summary>
        /// 存储输入的2个坐标
        /// </summary>
        private Vector2[] choose;
        /// <summary>
        /// 当前拥有的方块种类
        /// </summary>
        private int cur_typecount;
        /// <summary>
        /// 定时器，限定每次刷新的游戏时间，计时单位：秒
        /// </summary>
        private int freshtime;
        /// <summary>
        /// 方块效果精灵
        /// </summary>
        private LLK_Effect[] effectobj;
        /// <summary>
        /// 连线位置
        /// </summary>
        private List<Vector2> linepos;
        /// <summary>
        /// 鼠标按下时坐标位置
        /// </summary>
        private Vector3 touchdown;
        /// <summary>
        /// 是否开始记录鼠标输入坐标
        /// </summary>
        private bool dragging;
        /// <summary>
        /// 是否正在执行消去物体动画
        /// </summary>
        private bool animaling;
        /// <summary>
        /// Length of the current combo. Each step adds combescore to the next clear, so at
        /// combecount 3 a clear earns 10 + 3 * 2 = 16.
        /// </summary>
        private int combecount;
        /// <summary>
        /// Seconds since the last clear animation finished. Once this passes becombetime (2 s),
        /// Update resets the combo to zero.
        /// </summary>
        private float combetime;
        public AudioClip score_sound;
        public CombeUI combeUI;
        /// <summary>
        /// Set when a 3-second period comes due. The shift itself is applied only when no clear
        /// animation is running, so the board does not move while DesAnimal still uses stored grid
        /// indices.
        /// </summary>
        private bool befreshcube;

        // Use this for initialization
        void Awake()
        {
            cube_prefab = Resources.Load("LLK/Model/Cube") as GameObject;
            choose_prefab = Resources.Load("LLK/Model/Choose") as GameObject;
            effect_prefab = Resources.Load("LLK/Model/Effect") as GameObject;
            // Two selection markers, one for each slot of choose, created hidden and reused for
            // every pick.
            chooseobj = new GameObject[] {
				(Instantiate(choose_prefab) as GameObject),
				(Instantiate(choose_prefab) as GameObject)
			};
            chooseobj[0].SetActive(false);
            chooseobj[1].SetActive(false);
            chooseobj[0].transform.parent = playarea.transform;
            chooseobj[1].transform.parent = playarea.transform;
            // Two effect objects, reused for the two cubes removed by each clear.
            effectobj = new LLK_Effect[]{
				(Instantiate(effect_prefab) as GameObject).GetComponent<LLK_Effect>(),
				(Instantiate(effect_prefab) as GameObject).GetComponent<LLK_Effect>()
			};
            effectobj[0].transform.parent = playarea.transform;
            effectobj[1].transform.parent = playarea.transform;


            // Indexed [column, row]: x runs 0 to 4 from left to right, and y runs 0 to 9 from the
            // bottom. Cell centres are 3.6 apart across and 1.8 apart vertically, starting from
            // (-7.2, -8.1). For example, cube[1,2] sits at (-3.6, -4.5).
            cube = new LLK_Cube[col, row];
            for (int i = 0; i < col; i++)
            {
                for (int j = 0; j < row; j++)
                {
                    cube[i, j] = (Instantiate(cube_prefab, new Vector3(star_x + sprite_width * i, star_y + sprite_height * j, 0), Quaternion.identity) as GameObject).GetComponent<LLK_Cube>();
                    cube[i, j].t.parent = playarea.transform;
                }
            }
            // (-1, -1) marks an empty selection slot. HandleControl tests choose[0].x == -1 to
            // find the first free pick.
            choose = new Vector2[] { new Vector2(-1, -1), new Vector2(-1, -1) };
            ProperScreen();
            dragging = false;
            linepos = new List<Vector2>();
            animaling = false;
            m_audio.Play();
        }
        // Use this for initialization
        void Start()
        {
            Star();
        }
        // Update is called once per frame
        void Update()
        {
            // Only the Play state advances the clocks and handles input.
            switch (gamestate)
            {
                case GameState.Begin:
                    break;
                case GameState.Play:
                    // cur_time counts up toward timelimit, and clears give time back by lowering
                    // it.
                    cur_time += Time.deltaTime;
                    combetime += Time.deltaTime;
                    if (combetime > becombetime)
                    {
                        combecount = 0;
                        combeUI.SetNum(combecount);
                    }
                    // The number of types grows by one every addtypetime seconds, starting from
                    // three. At 25 s it is 3 + 2 = 5. Once it reaches 6 at 30 s it stops changing,
                    // so Random.Range(0, 6) then yields types 0 to 5.
                    if (cur_typecount < 6)
                        cur_typecount = starttypecount + (int)(cur_time / addtypetime);
                    // freshtime holds the number of whole 3-second periods already handled. For
                    // example, at 7.1 s (int)(7.1 / 3) = 2 > 1 flags one shift. Because clears
                    // lower cur_time, this count can run ahead of the clock and hold back the next
                    // shift.
                    if ((int)(cur_time / refreshtime) > freshtime)
                    {
                        befreshcube = true;
                        freshtime = (int)(cur_time / refreshtime);
                    }

                    if (cur_time >= timelimit)
                    {
                        // Coins are score / 40 in integer division, so 130 points give 3.
                        coin = score / 40;
                        Timeup();
                    }
                    // Input and pending shifts wait while DesAnimal runs, because both change the
                    // board and the picks it still reads.
                    if (!animaling)
                    {
                        HandleControl();
                        if (befreshcube)
                        {
                            FreshCube();
                            befreshcube = false;
                        }
                    }
                    break;
                case GameState.Pause:
                    break;
                case GameState.Stop:
                    break;
            }

            // These run in every state, so the score and time bar stay current while paused or
            // stopped.
            UpdateScoreSprite();
            UpdateTimeValue(1 - cur_time / timelimit);
            // Escape toggles pause based on whether Time.timeScale is currently zero.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (Time.timeScale != 0)
                {
                    Pause(true);
                }
                else
                {
                    Pause(false);
                }
            }

        }

        void OnGUI()
        {
        }

        public override void Star()
        {
            base.Star();
            InitGame();
            // InitGame resets state and adds the first bottom row before the ReadyGo coroutine is
            // started by name.
            StartCoroutine("ReadyGo");
        }

        public override void Pause(bool bepause)
        {
            base.Pause(bepause);
        }

        public override void Replay()
        {
            // Unlike Star, this skips ReadyGo and enters the play state at once.
            RestartGame();
            gamestate = GameState.Play;
        }

        public override void Exit()
        {
            // timeScale persists across scene loads, so it is put back to 1 before scene 1 loads,
            // in case Escape left the game paused.
            Time.timeScale = 1;
            Application.LoadLevel(1);
        }

        /// <summary>
        /// 开始游戏界面数据初始化1次
        /// </summary>
        public override void InitData()
        {
            base.InitData();
            dragging = false;
            touchdown = Vector3.zero;
            cur_typecount = starttypecount;
            freshtime = 0;
            choose[0] = new Vector2(-1, -1);
            choose[1] = new Vector2(-1, -1);
            chooseobj[0].SetActive(false);
            chooseobj[1].SetActive(false);
            combetime = 0;
            combecount = 0;
            // A count of zero hides the combo display.
            combeUI.SetNum(combecount);
            befreshcube = false;
        }

        private void InitGame()
        {
            InitData();
            FreshCube();
        }
        /// <summary>
        /// 重新开始游戏
        /// </summary>
        private void RestartGame()
        {
            // Every cell is emptied first, so after InitGame only the new bottom row remains.
            foreach (LLK_Cube c in cube)
            {
                c.Init();
            }
            InitGame();
        }

        /// <summary>
        /// 刷新棋盘
        /// </summary>
        private void FreshCube()
        {
            // Each column is copied from the top down, so every cell takes the value below it
            // before that value is overwritten. Row 0 is then refilled below.
            for (int i = 0; i < col; i++)
            {
                for (int j = row - 1; j > 0; j--)
                {
                    cube[i, j].Fresh(cube[i, j - 1].type);
                }
            }
            // Selection markers follow their cube up one row. A pick pushed past the top row is
            // dropped.
            if (chooseobj[0].activeSelf)
            {
                choose[0].y++;
                if (choose[0].y >= row)
                {
                    choose[0] = new Vector2(-1, -1);
                    chooseobj[0].SetActive(false);
                }
                else
                    chooseobj[0].transform.position = GetCube(choose[0]).t.position;
            }
            if (chooseobj[1].activeSelf)
            {
                choose[1].y++;
                if (choose[1].y >= row)
                {
                    choose[1] = new Vector2(-1, -1);
                    chooseobj[1].SetActive(false);
                }
                else
                    chooseobj[1].transform.position = GetCube(choose[1]).t.position;
            }
            // The new bottom row gets random types from 0 to cur_typecount - 1.
            for (int i = 0; i < col; i++)
            {
                cube[i, 0].Fresh((CubeType)UnityEngine.Random.Range(0, cur_typecount));
            }
            // The game ends as soon as any top cell is filled after the shift.
            for (int i = 0; i < col; i++)
            {
                if (cube[i, row - 1].type != CubeType.Null)
                {
                    coin = score / 40;
                    GameOver();
                    return;
                }
            }

        }

        /// <summary>
        /// 输入处理
        /// </summary>
        private void HandleControl()
        {
            // A press only records the screen position; all the work happens on release.
            if (Input.GetMouseButtonDown(0))
            {
                touchdown = Input.mousePosition;
                dragging = true;
            }

            if (Input.GetMouseButtonUp(0) && dragging)
            {
                Vector3 touchup = Input.mousePosition;
                // up holds the press point and down the release point, both converted to world
                // space.
                Vector3 up = Camera.main.ScreenToWorldPoint(touchdown);
                Vector3 down = Camera.main.ScreenToWorldPoint(touchup);

                // A vertical drag of more than 3 world units forces an immediate shift instead of
                // making a pick.
                if (Mathf.Abs(up.y - down.y) > 3)
                {
                    if (!animaling)
                        FreshCube();
                }
                else
                {
                    // Otherwise the release point picks a cell. Cells outside the grid and empty
                    // cells are ignored.
                    Vector2 temp = ChooseIndex(down);
                    if (temp.x >= 0 && temp.x < col && temp.y >= 0 && temp.y < row && cube[(int)temp.x, (int)temp.y].type != CubeType.Null)
                    {
                        if (choose[0].x == -1)
                        {
                            choose[0] = temp;
                            chooseobj[0].SetActive(true);
                            chooseobj[0].transform.position = GetCube(choose[0]).t.position;
                        }
                        else if (choose[0] != temp)
                        {
                            // A different cell becomes the second pick and is compared with the
                            // first by type.
                            choose[1] = temp;
                            chooseobj[1].SetActive(true);
                            chooseobj[1].transform.position = GetCube(choose[1]).t.position;
                            if (cube[(int)choose[0].x, (int)choose[0].y].type == cube[(int)choose[1].x, (int)choose[1].y].type)
                            {
                                // Check also fills linepos with the route's inner cells for
                                // DesAnimal to draw. On success the score uses combecount before
                                // it grows: the first clear earns 10, and a follow-up within 2 s
                                // earns 10 + 1 * 2 = 12.
                                if (Check(choose[0], choose[1]))
                                {
                                    //消去物体
                                    score += getscore + combecount * combescore;
                                    m_audio.PlayOneShot(score_sound);
                                    // combecount == 0 lets a clear start a new combo after the
                                    // window has closed. Each counted clear also returns addtime
                                    // (0.5 s), with cur_time floored at zero.
                                    if (combetime < becombetime || combecount == 0)
                                    {
                                        combecount++;
                                        cur_time = (cur_time - addtime) < 0 ? 0 : (cur_time - addtime);
                                        combeUI.SetNum(combecount);
                                    }
                                    DesEffect();
                                }
                                else
                                {
                                    // The types match but no route exists, so both picks are
                                    // dropped.
                                    choose[0] = new Vector2(-1, -1);
                                    choose[1] = new Vector2(-1, -1);
                                    chooseobj[0].SetActive(false);
                                    chooseobj[1].SetActive(false);
                                }
                            }
                            else
                            {
                                // The types differ, so the second pick becomes the new first pick
                                // and its marker moves there.
                                choose[0] = choose[1];
                                chooseobj[0].transform.position = chooseobj[1].transform.position;
                                choose[1] = new Vector2(-1, -1);
                                chooseobj[1].SetActive(false);
                            }
                        }
                        else
                        {
                            // Tapping the first pick again deselects it.
                            choose[0] = new Vector2(-1, -1);
                            chooseobj[0].SetActive(false);
                        }
                    }

                }
                touchdown = Vector3.zero;
                dragging = false;
            }
        }

        /// <summary>
        /// 选择判判
        /// </summary>
        private Vector2 ChooseIndex(Vector3 pos)
        {
            // Maps a world point to cell indices. In unscaled units the grid's left and bottom
            // edges lie at -9: column 0's centre -7.2 minus half of 3.6, and row 0's centre -8.1
            // minus half of 1.8. The edges are scaled by scale_min and shifted by the play area's
            // y. For example, x = 0 at scale 1 gives (0 + 9) / 3.6 = 2.5, which is column 2.
            float range_x = (pos.x - (-9) * scale_min) / (sprite_width * scale_min);
            float range_y = (pos.y - (-9) * scale_min - playarea.transform.position.y) / (sprite_height * scale_min);
            // Negative values are rejected here because the int cast truncates toward zero and
            // would map -0.5 to 0. Upper bounds are checked by the caller.
            if (range_x < 0 || range_y < 0)
                return new Vector2(-1, -1);

            return new Vector2((int)range_x, (int)range_y);
        }

        /// <summary>
        /// 判断去物体
        /// </summary>
        private bool Check(Vector2 p1, Vector2 p2)
        {
            // The checks are tried in order of fewest turns: straight, one corner, two corners.
            // The first success leaves its route in linepos.
            if (CheckOne(p1, p2))
                return true;
            if (CheckTwo(p1, p2))
                return true;
            if (CheckThree(p1, p2))
                return true;

            return false;
        }

        /// <summary>
        /// 处理水平横线
        /// </summary>
        private bool CheckHorizontal(Vector2 p1, Vector2 p2)
        {
            // Walks from p1 toward p2 along p1's row, one column per step. p2 itself is the target
            // cube and is not tested. Each cell passed goes into linepos, and any occupied one
            // clears the whole list and fails. Neighbouring cells succeed with nothing added,
            // while equal x fails at once.
            Vector2 temp = p1;
            while (true)
            {
                if (temp.x != p2.x)
                {
                    temp.x += Mathf.Sign(p2.x - p1.x);
                    if (temp == p2)
                        return true;
                    else
                    {
                        linepos.Add(temp);
                        if (cube[(int)temp.x, (int)temp.y].type != CubeType.Null)
                        {
                            linepos.Clear();
                            return false;
                        }
                    }
                }
                else
                {
                    linepos.Clear();
                    return false;
                }
            }
        }

        /// <summary>
        /// 处理垂直横线
        /// </summary>
        private bool CheckVertical(Vector2 p1, Vector2 p2)
        {
            // The same walk as CheckHorizontal, stepping along p1's column toward p2's y. The end
            // point is again left untested.
            Vector2 temp = p1;
            while (true)
            {
                if (temp.y != p2.y)
                {
                    temp.y += Mathf.Sign(p2.y - p1.y);
                    if (temp == p2)
                        return true;
                    else
                    {
                        linepos.Add(temp);
                        if (cube[(int)temp.x, (int)temp.y].type != CubeType.Null)
                        {
                            linepos.Clear();
                            return false;
                        }
                    }
                }
                else
                {
                    linepos.Clear();
                    return false;
                }
            }
        }

        /// <summary>
        /// 方式一
        /// </summary>
        private bool CheckOne(Vector2 p1, Vector2 p2)
        {
            // A straight route is possible only when the two picks share a column or a row.
            if (p1.x == p2.x)
            {
                if (CheckVertical(p1, p2))
                    return true;
            }
            else if (p1.y == p2.y)
            {
                if (CheckHorizontal(p1, p2))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// 方式二
        /// </summary>
        private bool CheckTwo(Vector2 p1, Vector2 p2)
        {
            // One corner: first tries via (p2.x, p1.y), horizontal then vertical, then via (p1.x,
            // p2.y), vertical then horizontal. The corner must be empty and is added between the
            // two legs, so linepos stays in route order.
            if (cube[(int)p2.x, (int)p1.y].type == CubeType.Null && CheckHorizontal(p1, new Vector2(p2.x, p1.y)))
            {
                linepos.Add(new Vector2(p2.x, p1.y));
                if (CheckVertical(new Vector2(p2.x, p1.y), p2))
                    return true;
            }
            if (cube[(int)p1.x, (int)p2.y].type == CubeType.Null && CheckVertical(p1, new Vector2(p1.x, p2.y)))
            {
                linepos.Add(new Vector2(p1.x, p2.y));
                if (CheckHorizontal(new Vector2(p1.x, p2.y), p2))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// 方式三
        /// </summary>
        private bool CheckThree(Vector2 p1, Vector2 p2)
        {
            // Two corners: walks outward from p1 (left, right, down, up) while cells are empty,
            // adding each to linepos. From every empty cell it tries a leg to p2's row or column,
            // then a final leg to p2. A direction stops at the first occupied cell or at the grid
            // edge, so routes never leave the board.
            Vector2 ptemp = p1;
            while (true)
            {
                if (ptemp.x > 0)
                {
                    ptemp.x--;
                    linepos.Add(ptemp);
                    if (cube[(int)ptemp.x, (int)ptemp.y].type == CubeType.Null)
                    {
                        // The turning cell must be checked here because CheckVertical does not
                        // test its end point.
                        if (GetCube(new Vector2(ptemp.x, p2.y)).type == CubeType.Null)
                            if (CheckVertical(ptemp, new Vector2(ptemp.x, p2.y)))
                            {
                                linepos.Add(new Vector2(ptemp.x, p2.y));
                                if (CheckHorizontal(new Vector2(ptemp.x, p2.y), p2))
                                    return true;
                            }
                    }
                    else
                    {
                        linepos.Clear();
                        break;
                    }
                }
                else
                {
                    linepos.Clear();
                    break;
                }
            }
            // The same search, stepping right up to column col - 1.
            ptemp = p1;
            while (true)
            {
                if (ptemp.x < col - 1)
                {
                    ptemp.x++;
                    linepos.Add(ptemp);
                    if (cube[(int)ptemp.x, (int)ptemp.y].type == CubeType.Null)
                    {
                        if (GetCube(new Vector2(ptemp.x, p2.y)).type == CubeType.Null)
                            if (CheckVertical(ptemp, new Vector2(ptemp.x, p2.y)))
                            {
                                linepos.Add(new Vector2(ptemp.x, p2.y));
                                if (CheckHorizontal(new Vector2(ptemp.x, p2.y), p2))
                                    return true;
                            }
                    }
                    else
                    {
                        linepos.Clear();
                        break;
                    }
                }
                else
                {
                    linepos.Clear();
                    break;
                }
            }
            // Vertical walks turn toward p2's column, and the final leg is vertical.
            ptemp = p1;
            while (true)
            {
                if (ptemp.y > 0)
                {
                    ptemp.y--;
                    linepos.Add(ptemp);
                    if (cube[(int)ptemp.x, (int)ptemp.y].type == CubeType.Null)
                    {
                        if (GetCube(new Vector2(p2.x, ptemp.y)).type == CubeType.Null)
                            if (CheckHorizontal(ptemp, new Vector2(p2.x, ptemp.y)))
                            {
                                linepos.Add(new Vector2(p2.x, ptemp.y));
                                if (CheckVertical(new Vector2(p2.x, ptemp.y), p2))
                                    return true;
                            }
                    }
                    else
                    {
                        linepos.Clear();
                        break;
                    }
                }
                else
                {
                    linepos.Clear();
                    break;
                }
            }
            // Upward walk, limited to row row - 1.
            ptemp = p1;
            while (true)
            {
                if (ptemp.y < row - 1)
                {
                    ptemp.y++;
                    linepos.Add(ptemp);
                    if (cube[(int)ptemp.x, (int)ptemp.y].type == CubeType.Null)
                    {
                        if (GetCube(new Vector2(p2.x, ptemp.y)).type == CubeType.Null)
                            if (CheckHorizontal(ptemp, new Vector2(p2.x, ptemp.y)))
                            {
                                linepos.Add(new Vector2(p2.x, ptemp.y));
                                if (CheckVertical(new Vector2(p2.x, ptemp.y), p2))
                                    return true;
                            }
                    }
                    else
                    {
                        linepos.Clear();
                        break;
                    }
                }
                else
                {
                    linepos.Clear();
                    break;
                }
            }
            return false;
        }

        /// <summary>
        /// 开启下落状态
        /// </summary>
        private void Fall(Vector2 p1, Vector2 p2)
        {
            // Compacts the affected columns after a clear, scanning upward from the removed cell
            // so that lower cubes settle before the ones above. For example, a column holding y =
            // 0, 2 and 3 after y = 1 is cleared ends up holding 0, 1 and 2.
            if (p1.x != p2.x)
            {
                for (int i = (int)p1.y; i < row; i++)
                {
                    if (cube[(int)p1.x, i].type != CubeType.Null)
                        CubeFall(new Vector2(p1.x, i));
                }
                for (int i = (int)p2.y; i < row; i++)
                {
                    if (cube[(int)p2.x, i].type != CubeType.Null)
                        CubeFall(new Vector2(p2.x, i));
                }
            }
            else
            {
                // When both picks are in one column, a single pass from the lower one closes both
                // gaps.
                int min = (int)Mathf.Min(p1.y, p2.y);
                for (int i = min; i < row; i++)
                {
                    if (cube[(int)p1.x, i].type != CubeType.Null)
                        CubeFall(new Vector2(p1.x, i));
                }
            }
        }

        /// <summary>
        /// 方块掉落
        /// </summary>
        private void CubeFall(Vector2 p)
        {
            // Moves a cube's type down one cell at a time while the cell below is empty, stopping
            // at row 0. p is a struct copy, so only the local index changes.
            if (p.y > 0)
            {
                while (cube[(int)p.x, (int)p.y - 1].type == CubeType.Null)
                {
                    cube[(int)p.x, (int)p.y - 1].Fresh(cube[(int)p.x, (int)p.y].type);
                    cube[(int)p.x, (int)p.y].Init();
                    p.y--;
                    if (p.y == 0)
                        break;
                }
            }
        }
        /// <summary>
        /// 检测连锁
        /// </summary>
        private void Combo(Vector2 p1, Vector2 p2)
        {
            // For picks in different columns, each cleared position is tested; in one column, only
            // the lower one is. Any pair removed this way makes Fall compact the columns.
            if (p1.x != p2.x)
            {
                if (CheckCombo((int)p1.x, (int)p1.y) || CheckCombo((int)p2.x, (int)p2.y))
                    Fall(p1, p2);
            }
            else
            {
                int min = (int)Mathf.Min(p1.y, p2.y);
                if (CheckCombo((int)p1.x, min))
                    Fall(p1, p2);
            }
        }
        /// <summary>
        /// 检测连锁
        /// </summary>
        /// <returns>The combo.</returns>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        private bool CheckCombo(int x, int y)
        {
            // Compares the cell below (x, y), or (x, 0) on the bottom row, with the cell above it.
            // When both hold the same non-empty type, both are emptied for getscore points. For
            // example, y = 3 compares rows 2 and 3.
            bool temp = false;
            if (y > 0)
                y--;

            if (GetCube(x, y).type == CubeType.Null)
            {

            }
            else if (GetCube(x, y + 1).type == GetCube(x, y).type)
            {
                score += getscore;
                GetCube(x, y).Init();
                GetCube(x, y + 1).Init();
                temp = true;
            }
            return temp;
        }

        /// <summary>
        /// Vector2 components are cast to int without bounds checks, so callers keep indices within
        /// 0..col-1 and 0..row-1.
        /// </summary>
        private LLK_Cube GetCube(Vector2 p)
        {
            return cube[(int)p.x, (int)p.y];
        }
        private LLK_Cube GetCube(int x, int y)
        {
            return cube[x, y];
        }

        /// <summary>
        /// 消去方块效果
        /// </summary>
        public void DesEffect()
        {
            // This must run while choose still holds both picks, because it reads their positions
            // and types; DesAnimal clears choose later.
            effectobj[0].t.position = GetCube(choose[0]).t.position;
            effectobj[0].StarAnimal(GetCube(choose[0]).type);
            effectobj[1].t.position = GetCube(choose[1]).t.position;
            effectobj[1].StarAnimal(GetCube(choose[1]).type);
            StartCoroutine("DesAnimal");
        }
        /// <summary>
        /// (Row==0、Col=1、Left=0、Right=1)
        /// </summary>
        public string SetLine(Vector2 p1, Vector2 p2, Vector2 p3)
        {
            // Returns a code whose first digit picks a LinkLight sprite (0 row, 1 column, 2 or 3
            // corner) and whose remaining digits give a Z rotation in degrees. p1 and p2 are the
            // neighbours before and after, and p3 is the cell itself. For example, p1 = (0,0), p2
            // = (1,1), p3 = (0,1) gives "30".
            if (p1.y == p2.y)//横行
                return "00";
            else if (p1.x == p2.x)//竖列
                return "10";
            else if (p1.x < p2.x)
            {
                if (p1.y < p2.y)
                {
                    if (p1.x == p3.x)
                        return "30";
                    else
                        return "3180";
                }
                else
                {
                    if (p1.x == p3.x)
                        return "2180";
                    else
                        return "20";
                }
            }
            else
            {
                if (p1.y < p2.y)
                {
                    if (p1.x == p3.x)
                        return "20";
                    else
                        return "2180";
                }
                else
                {
                    if (p1.x == p3.x)
                        return "3180";
                    else
                        return "30";
                }
            }

        }

        private IEnumerator DesAnimal()
        {
            // animaling blocks input and pending shifts in Update until the end of this coroutine.
            animaling = true;
            // A single inner cell takes both picks as its neighbours. Longer routes use the
            // previous and next route cells, with the picks at the ends. When the cubes are
            // adjacent, linepos is empty and nothing is drawn.
            if (linepos.Count == 1)
            {
                string temp = SetLine(choose[0], choose[1], linepos[0]);
                // The code is split into its sprite digit and its rotation, so "2180" calls
                // SetLine(2, 180).
                GetCube(linepos[0]).SetLine(int.Parse(temp.Substring(0, 1)), int.Parse(temp.Substring(1, temp.Length - 1)));
            }
            else
            {
                for (int i = 0; i < linepos.Count; i++)
                {
                    if (i == 0)
                    {
                        string temp = SetLine(choose[0], linepos[1], linepos[i]);
                        GetCube(linepos[i]).SetLine(int.Parse(temp.Substring(0, 1)), int.Parse(temp.Substring(1, temp.Length - 1)));
                    }
                    else if (i == linepos.Count - 1)
                    {
                        string temp = SetLine(linepos[i - 1], choose[1], linepos[i]);
                        GetCube(linepos[i]).SetLine(int.Parse(temp.Substring(0, 1)), int.Parse(temp.Substring(1, temp.Length - 1)));
                    }
                    else
                    {
                        string temp = SetLine(linepos[i - 1], linepos[i + 1], linepos[i]);
                        GetCube(linepos[i]).SetLine(int.Parse(temp.Substring(0, 1)), int.Parse(temp.Substring(1, temp.Length - 1)));
                    }

                }
            }
            //线段显示时间
            yield return new WaitForSeconds(0.1f);
            // Route cells were empty before, so Init hides them again and clears their rotation.
            for (int i = 0; i < linepos.Count; i++)
            {
                GetCube(linepos[i]).Init();
            }
            linepos.Clear();

            cube[(int)choose[0].x, (int)choose[0].y].Init();
            cube[(int)choose[1].x, (int)choose[1].y].Init();

            // Fall runs after both picks are emptied so that their columns can close the gaps.
            Fall(choose[0], choose[1]);
            choose[0] = new Vector2(-1, -1);
            choose[1] = new Vector2(-1, -1);
            chooseobj[0].SetActive(false);
            chooseobj[1].SetActive(false);
            animaling = false;
            // The combo window is measured from the end of this animation, not from the tap.
            combetime = 0;
            yield return null;
        }
    }
}
