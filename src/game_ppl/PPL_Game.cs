/*
 * Runs a column-shooting match game on a 7 by 7 grid where row 0 is the top and filled cells hang
 * downward from it. A timer and long vertical swipes push the grid down and add a random top row,
 * while a short press and release fires the shooter's piece up into the chosen column. Shot puts
 * the piece into the first empty cell from the top. CheckDestory then clears it with every
 * same-type cell connected to it and scores a rising combo, and CheckFall drops the cells left
 * below a gap in the columns it touched. The game ends once any cell reaches the bottom row, and
 * the number of piece types grows from four to six as play time passes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game_ppl
{
    public class PPL_Game : Game
    {
        private const int row = 7;
        private const int col = 7;
        /// <summary>
        /// Seconds between automatic pushes, base points per cleared cell, seconds of play per
        /// extra piece type, and the number of types at the start.
        /// </summary>
        private const int refreshtime = 5;
        private const int getscore = 10;
        private const int addtypetime = 20;
        private const int starttypecount = 4;

        /// <summary>
        /// Column and row spacing in world units at scale 1; ChooseIndex and shooter placement
        /// multiply them by scale_min.
        /// </summary>
        private const float sprite_width = 2.5f;
        private const float sprite_height = 2.3f;
        private GameObject cube_prefab;
        private GameObject effect_prefab;

        /// <summary>
        /// One sprite set per piece type, indexed by the CubeType integer value; six are loaded, so
        /// types run 0 to 5.
        /// </summary>
        private List<Sprite[]> res_sprite;

        /// <summary>
        /// Indexed [column, row]; row 0 is drawn at the top and higher row numbers sit lower on
        /// screen.
        /// </summary>
        private PPL_Cube[,] cube;
        /// <summary>
        /// Slot 0 is the shooter's current piece below the grid; slots 1 to 3 are the upcoming
        /// pieces shown above it, moved left after each shot.
        /// </summary>
        private PPL_Cube[] owncube;

        /// <summary>
        /// Exclusive upper bound for random types, so draws fall in 0 to cur_typecount - 1.
        /// </summary>
        private int cur_typecount;

        /// <summary>
        /// Seconds since the last push; FreshCube resets it whether the push came from the timer or
        /// from a swipe.
        /// </summary>
        private float freshtime;

        //操作部分
        private Vector3 touchdown;
        /// <summary>
        /// Column the shooter aims at; set back to 0 after every shot.
        /// </summary>
        private int choosex;
        private bool dragging;
        /// <summary>
        /// Starts at -1 so the first clear of a shot raises it to 0 and scores only the base 10
        /// points.
        /// </summary>
        private int combecount;
        /// <summary>
        /// Columns that lost a cell during the current shot; CheckFall scans only these and then
        /// empties the list.
        /// </summary>
        private List<int> des_x_p;
   
        public PPL_CombeUI combeUI;
        public GameObject test;
        public AudioClip shot;
        public AudioClip shotdown;


        void Awake()
        {
            cube_prefab = Resources.Load("PPL/Model/PPL_Cube") as GameObject;
            effect_prefab = Resources.Load("PPL/Model/PPL_Effect") as GameObject;

            res_sprite = new List<Sprite[]>();
            for (int i = 0; i < 6; i++)
            {
                res_sprite.Add(Resources.LoadAll<Sprite>("PYE/Sprite/"+i));
            }

            cube = new PPL_Cube[col, row];
            for (int i = 0; i < col; i++)
            {
                for (int j = 0; j < row; j++)
                {
                    // Column i sits at x = -8.75 + 2.5 * (i + 0.5) from the play area, so column 0
                    // is at -7.5 and column 6 at 7.5; row j sits at y = 8.05 - 2.3 * j, so row 0
                    // is at 8.05 and row 6 at -5.75.
                    cube[i, j] = Instantiate(cube_prefab,
                        playarea.transform.position + new Vector3(-8.75f + sprite_width * (i + 0.5f), 8.05f - sprite_height * j, 0f),
                        Quaternion.identity).
                        GetComponent<PPL_Cube>();
                    cube[i, j].transform.parent = playarea.transform;
                }
            }

            owncube = new PPL_Cube[4];
            // The shooter starts under column 0 at y -8.05, below the lowest row.
            owncube[0] = Instantiate(cube_prefab, playarea.transform.position + new Vector3(-8.75f + sprite_width * 0.5f, -8.05f, 0f), Quaternion.identity).
                GetComponent<PPL_Cube>();
            owncube[0].transform.parent = playarea.transform;

            for (int i = 1; i < 4; i++)
            {
                // Queue pieces sit above the top row at x -8, -5.5 and -3.
                owncube[i] = Instantiate(cube_prefab, playarea.transform.position + new Vector3(-8f + (i - 1) * sprite_width, 10.5f, 0f), Quaternion.identity).
                    GetComponent<PPL_Cube>();
                owncube[i].transform.parent = playarea.transform;
            }

            // The marker follows the shooter's column; it stays hidden until InitData shows it.
            test.transform.position = new Vector3(owncube[0].transform.position.x, test.transform.position.y, 0);
            test.SetActive(false);
            ProperScreen();
            m_audio.Play();
            des_x_p = new List<int>();
        }

        void Start()
        {

        }

        void Update()
        {
            switch (gamestate)
            {
                case GameState.Begin:
                    break;
                case GameState.Play:
                    cur_time += Time.deltaTime;
                    freshtime += Time.deltaTime;
                    // One type is added per 20 seconds: at 45 seconds, 4 + (int)(45 / 20) = 6, and
                    // the guard then stops any further growth.
                    if (cur_typecount < 6)
                    {
                        cur_typecount = starttypecount + (int)(cur_time / addtypetime);
                    }
                    if (cur_time >= timelimit)
                    {
                        Timeup();
                    }
                    if (freshtime > refreshtime)
                    {
                        FreshCube();
                    }
                    HandleControl();

                    break;
                case GameState.Pause:
                    break;
                case GameState.Stop:
                    break;
            }
            // Runs in every state; the time value goes from 1 at the start down to 0 at timelimit.
            UpdateScoreSprite();
            UpdateTimeValue(1 - cur_time / timelimit);

        }



        void OnGUI()
        {
            
        }

        //开始游戏
        public override void Star()
        {
            base.Star();
            InitGame();
            StartCoroutine("ReadyGo");
        }

        //暂停游戏
        public override void Pause(bool bepause)
        {
            base.Pause(bepause);
        }

        //重新玩
        public override void Replay()
        {
            // Skips the ReadyGo coroutine that Star runs and switches straight to Play.
            RestartGame();
            gamestate = GameState.Play;
        }

        //退出游戏
        public override void Exit()
        {
            // Time.timeScale persists across scene loads, so it is set back to 1 before scene
            // index 1 is loaded.
            Time.timeScale = 1;
            Application.LoadLevel(1);
        }

        public override void InitData()
        {
            base.InitData();
            cur_typecount = starttypecount;
            freshtime = 0f;
            choosex = 0;
            combecount = -1;
            combeUI.SetNum(0);
            // Two pushes on a cleared grid fill two rows: the first fills row 0, and the second
            // moves that row to row 1 and fills row 0 again.
            FreshCube();
            FreshCube();
            
            for (int i = 0; i < 4; i++)
            {
                int type = Random.Range(0,cur_typecount);
                owncube[i].Fresh((CubeType)type, res_sprite[type]);
            }
            test.SetActive(true);
        }

        //初始化游戏
        private void InitGame()
        {
            InitData();

        }

        //重新开始游戏
        private void RestartGame()
        {
            // Every cell is cleared to Null first, so the two pushes in InitData start from an
            // empty grid.
            foreach (PPL_Cube c in cube)
            {
                c.Init();
            }
            InitGame();
        }

        //根据世界坐标找出对应格子
        private Vector2 ChooseIndex(Vector3 pos)
        {
            // With scale_min 1, world x 0 gives (0 + 8.75) / 2.5 = 3.5, which truncates to column
            // 3.
            float _x = (pos.x + 8.75f * scale_min) / (sprite_width * scale_min);
            // This value counts cell heights upward from the shooter's line, 8.05 below the play
            // area origin, so it does not match grid rows; HandleControl only compares two such
            // values.
            float _y = (pos.y + 8.05f * scale_min - playarea.transform.position.y) / (sprite_height * scale_min);
            // Only negative results are mapped to (-1, -1); values past the grid come back as they
            // are, so callers check the upper bounds.
            if (_x < 0 || _y < 0)
            {
                return new Vector2(-1f, -1f);
            }
            return new Vector2((int)_x, (int)_y);
        }

        //根据格子坐标，返回对应cube对象
        private PPL_Cube GetCube(Vector2 v)
        {
            if ((int)v.x > -1 && (int)v.x < col && (int)v.y > -1 && (int)v.y < row)
            {
                return cube[(int)v.x, (int)v.y];

            }
            return null;
        }

        private PPL_Cube GetCube(int x,int y)
        {
            if (x > -1 && x < col && y > -1 && y < row)
            {
                return cube[x, y];
            }
            return null;
        }

        //刷新数据
        private void FreshCube()
        {
            for (int i = 0; i < col; i++)
            {
                // Walks each column from the bottom upward, so each cell copies its upper
                // neighbour before that neighbour is overwritten; if the upper neighbour is empty,
                // the lower cell keeps what it had.
                for (int j = row - 1; j > 0; j--)
                {
                    if (cube[i, j - 1].type != CubeType.Null)
                    {
                        cube[i, j].Fresh(cube[i, j - 1].type, res_sprite[(int)cube[i, j - 1].type]);
                    }
                }
            }
            // After the shift, row 0 gets a fresh random piece in every column.
            for (int i = 0; i < col; i++)
            {
                int type = Random.Range(0, cur_typecount);
                cube[i, 0].Fresh((CubeType)type, res_sprite[type]);
            }

            // A push that fills the bottom row ends the game.
            if (CheckGameOver())
            {
                GameOver();
            }
            freshtime = 0f;
        }

        //操作
        private void HandleControl()
        {
            if (Input.GetMouseButtonDown(0))
            {
                touchdown = Input.mousePosition;
                dragging = true;
            }
            if (Input.GetMouseButton(0) && dragging)
            {
                Vector2 mousepos = ChooseIndex(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                // Both the shooter and the marker move only when the pointer enters a different
                // column. Example: column 0 gives 2.5 * s * (-7 + 1) / 2 = -7.5 * s, and column 3
                // gives 0, which match the column centres.
                if (mousepos.x > -1 && mousepos.x < col && choosex != (int)mousepos.x)
                {
                    owncube[0].t.position = new Vector3(sprite_width * scale_min * (-col + mousepos.x * 2 + 1f) / 2, owncube[0].transform.position.y, 0);
                    choosex = (int)mousepos.x;
                    test.transform.position = new Vector3(sprite_width * scale_min * (-col + mousepos.x * 2 + 1f) / 2, test.transform.position.y, 0);
                }

            }
            if (Input.GetMouseButtonUp(0) && dragging)
            {
                // A vertical drag of more than two cell heights between press and release pushes a
                // new row instead of shooting.
                Vector3 begin = ChooseIndex(Camera.main.ScreenToWorldPoint(touchdown));
                Vector3 end = ChooseIndex(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                if (Mathf.Abs(begin.y - end.y) > 2)
                {
                    FreshCube();
                }
                else
                {
                    Shot();
                }
                touchdown = Vector3.zero;
                dragging = false;
            }
        }

        //检测游戏是否结束
        private bool CheckGameOver()
        {
            // Only the bottom row is checked, because cells fill in from the top.
            for (int i = 0; i < col; i++)
            {
                if (cube[i, row-1].type != CubeType.Null)
                {
                    return true;
                }
            }
            return false;
        }

        private void Shot()
        {
            int destoryx = -1;
            int destoryy = -1;
            // Drops the shooter's piece into the first empty cell, scanning down from the top; in
            // a full column the coordinates stay -1, so GetCube returns null and no match check
            // runs.
            for (int i = 0; i < row; i++)
            {
                if (cube[choosex, i].type == CubeType.Null)
                {
                    cube[choosex, i].Fresh(owncube[0].type, res_sprite[(int)owncube[0].type]);
                    destoryx = choosex;
                    destoryy = i;
                    break;
                }
            }
            
            if (GetCube(destoryx, destoryy) != null)
            {
                if (CheckDestory(destoryx, destoryy, false))
                {
                    m_audio.PlayOneShot(shotdown);
                }
                else
                {
                    m_audio.PlayOneShot(shot);
                }
            }
            // Uses the columns CheckDestory recorded, then the combo is reset for the next shot.
            CheckFall();
            combecount = -1;
            if (CheckGameOver())
            {
                GameOver();
            }
            choosex = 0;
            // Puts the shooter back at column 0: 2.5 * s * (1 - 7) / 2 = -7.5 * s.
            owncube[0].t.position = new Vector3(sprite_width * scale_min * (1f - col) / 2, owncube[0].t.position.y, 0);
            test.transform.position = new Vector3(owncube[0].t.position.x, test.transform.position.y, 0);
            // Moves the queue left by one, so slot 0 takes the next piece and slot 3 gets a new
            // random type.
            for (int i = 0; i < 3; i++)
            {
                owncube[i].Fresh(owncube[i + 1].type,res_sprite[(int)owncube[i+1].type]);
            }
            int type=Random.Range(0, cur_typecount);
            owncube[3].Fresh((CubeType)type,res_sprite[type]);
        }

        //检测消除
        private bool CheckDestory(int x, int y,bool beDestort)
        {
            // A cell reached from a matching neighbour arrives with beDestort true, so it is
            // cleared even if it has no other same-type neighbour.
            bool destroyed = beDestort;
            // A neighbour already cleared by an earlier branch is Null by now and is skipped.
            if (GetCube(x, y).type != CubeType.Null)
            {
                List<Vector2> list = new List<Vector2>();
                if (CheckSameType(x, y, x - 1, y))//left
                {
                    list.Add(new Vector2(x - 1, y));
                    destroyed = true;
                }
                if(CheckSameType(x, y, x+1, y))//right
                {
                    list.Add(new Vector2(x + 1, y));
                    destroyed = true;
                }
                if(CheckSameType(x, y, x, y - 1))//bottom
                {
                    list.Add(new Vector2(x, y - 1));
                    destroyed = true;
                }
                
                if(CheckSameType(x,y,x,y+1))//top
                {
                    list.Add(new Vector2(x, y + 1));
                    destroyed = true;
                }
                if (destroyed)
                {
                    // The effect is built from the cell's type before Init resets it.
                    GameObject e = Instantiate(effect_prefab, GetCube(x, y).t.position, Quaternion.identity) as GameObject;
                    e.GetComponent<PPL_Effect>().SetEffect(Resources.LoadAll<Sprite>("PYE/Effect/" + (int)GetCube(x, y).type));
                    // The cell is cleared before the neighbours are visited, so they cannot match
                    // back into it and the flood fill never returns to it.
                    GetCube(x, y).Init();

                    if (!des_x_p.Contains(x))
                    {
                        des_x_p.Add(x);
                    }
                    combecount++;
                    combeUI.SetNum(combecount);
                    // Each clear in a chain is worth more: a three-cell group scores 10 + 13 + 16
                    // = 39.
                    score += getscore+combecount*3;
                    for (int i = 0; i < list.Count; i++)
                    {
                        CheckDestory((int)list[i].x, (int)list[i].y,true);
                    }
                }
                
            }

            return destroyed;
        }

        //检测是否同类型
        private bool CheckSameType(int x,int y,int c_x, int c_y)
        {
            PPL_Cube tmp = GetCube(c_x, c_y);
            // Out-of-grid neighbours give null and never match.
            if (tmp!=null&&tmp.type == GetCube(x, y).type)
            {
                return true;
            }
            return false;
        }

        //检测下落
        private void CheckFall()
        {
            
            for (int i = 0; i < des_x_p.Count; i++)
            {
                // Scans each recorded column from row 1 downward. A filled cell below an empty one
                // is detached, and since that empties its own row, every filled cell further down
                // follows; each one adds to the combo and the score.
                for (int j = 1; j < row; j++)
                {
                    if (GetCube(des_x_p[i], j).type != CubeType.Null && GetCube(des_x_p[i], j - 1).type == CubeType.Null)
                    {
                        combecount++;
                        combeUI.SetNum(combecount);
                        score += getscore + combecount * 3;
                        CopyFallObject(GetCube(des_x_p[i], j));
                        GetCube(des_x_p[i], j).Init();
                        
                    }
                }
            }
            des_x_p.Clear();
        }

        private void CopyFallObject(PPL_Cube c_f)
        {
            // A visual copy is made at the cell's position, scaled and set falling, while the
            // caller resets the grid cell itself.
            PPL_Cube copy_cube = Instantiate(c_f.gameObject, c_f.t.position, 
                Quaternion.identity).
                GetComponent<PPL_Cube>();
            copy_cube.t.parent = playarea.transform;
            copy_cube.t.localScale = new Vector3(1.25f, 1.25f, 1f);
            copy_cube.sprite = c_f.sprite;
            copy_cube.Fall();
        }
    }

  
}
