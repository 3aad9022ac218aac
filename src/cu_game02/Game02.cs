/*
 * Runs the tapping game. Fifteen pieces are stacked upward, each in one of five random
 * screen-width lanes, and scroll down at a speed that rises by 0.2 every 3 s. Tapping a piece
 * inside a band near the bottom sends it flying right. Colour 4 costs points and time, while other
 * colours add score, refund time and build a combo. A non-colour-4 piece that scrolls past y = -5
 * resets the combo and costs time. Every tap or removal that is handled spawns a replacement one
 * gap above the last piece in the list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace cu_game02
{
    public class Game02 : Game
    {
        /// <summary>
        /// 地图中的精灵
        /// </summary>
        public GameObject perf_animal;
        /// <summary>
        /// 左下角为vec000，左上角为vec_screen_to_world
        /// </summary>
        private Vector3 vec000;
        private Vector3 vec_screen_to_world;
        /// <summary>
        /// 实际宽度
        /// </summary>
        private float perf_animal_width;
        /// <summary>
        /// The number of pieces created when the game starts.
        /// </summary>
        private int count = 15;
        /// <summary>
        /// perf_animal_width * jiange 为兽类间隔距离
        /// </summary>
        private float jiange = 1.5f;
        /// <summary>
        /// 用于区分的精灵下标，默认兽类，先保持不变
        /// </summary>
        private int countIndex;
        /// <summary>
        /// target list of animals
        /// </summary>
        private List<MyObj2> Objs;
        /// <summary>
        /// 触发奖励机制的计时器
        /// </summary>
        private float delta_t;
        /// <summary>
        /// 底部黑色木板数量，用于铺开黑色木板
        /// </summary>
        private int board_active_count;
        /// <summary>
        /// 每消一个兽的时间增长值
        /// </summary>
        private const float addtime = 0.1f;
		public int score_plus = 5;

        /// <summary>
        /// 每次连续打对的次数
        /// </summary>
        public int combecount;
        public CombeUI combeUI;
        /// <summary>
        /// 消兽的连续倍率
        /// </summary>
        int combescore = 1;
        /// <summary>
        /// 兽类速度
        /// </summary>
        public float objMoveSpeed = 3;
        public AudioClip[] ac;

        void Start()
        {
            Objs = new List<MyObj2>();
            board_active_count = 0;

            vec000 = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
            vec_screen_to_world = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10));
            perf_animal_width = perf_animal.renderer.bounds.size.x;
            UnityEngine.Random.seed = System.Environment.TickCount;

            m_audio.Play();

            Star();
        }

        public void InitGame()
        {
            
            ///生成兽类
			///.AddComponent<Myobj2> 添加兽类脚本
            for (int i = 0; i < count; i++)
            {
                Objs.Add((Instantiate(perf_animal) as GameObject).AddComponent<MyObj2>());
                int rand_animal =  UnityEngine.Random.Range(0, 5);
                // The lane x is the centre of one of five equal screen strips, worked out in
                // integer pixels. On a 1000-pixel screen, lane 2 gives 200 × 5 / 2 = 500. Pieces
                // are 1.5 widths apart vertically, with the first one half a width above the
                // bottom edge, at z = 7.
                Objs[i].Init(new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 5 * (2 * rand_animal + 1) / 2, 0, 0)).x, vec000.y + i * perf_animal_width * jiange + perf_animal_width / 2, 7), UnityEngine.Random.Range(1, 6), obj_state.animal, countIndex);
                countIndex++;
            }
            combecount = 0;
            combeUI.SetNum(combecount);
            // The two lowest pieces (ids 0 and 1) are removed through the recycle path at the
            // start, and each is replaced on top of the stack. This also resets the combo whenever
            // their colour is not 4.
            DestoryAnimal(Vector3.zero,2,0);
            DestoryAnimal(Vector3.zero, 2, 1);

        }
        /// <summary>
        /// 计时，每3秒提升兽类的移动速度
        /// </summary>
        void Update()
        {
            switch (gamestate)
            {
                case GameState.Begin:
                    break;
                case GameState.Play:
                    {
                        cur_time += Time.deltaTime;
                        delta_t += Time.deltaTime;
                        // Every 3 s the speed goes up by 0.2 and is pushed to all live pieces.
                        // Pieces made later read the new value in their Awake.
                        if (delta_t > 3)
                        {
                            objMoveSpeed += 0.2f;
                            for (int i = 0; i < Objs.Count; i++)
                            {
                                Objs[i].rollSpeed = objMoveSpeed;
                            }
                            delta_t = 0;
                        }
                        if (cur_time >= timelimit)
                        {
                            combeUI.SetNum(0);
                            // Integer division turns score into coins, so a score of 87 gives 2.
                            coin = score / 40;
                            Timeup();
                        }
                    }
                    break;
                case GameState.Pause:
                    break;
                case GameState.Stop:
                    break;
            }
            UpdateScoreSprite();
            UpdateTimeValue(1 - cur_time / timelimit);
            if (Input.GetKeyDown(KeyCode.Escape))
            {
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
        /// <param name="mousePos">mouse点击的坐标</param>
        /// <param name="x">用于兽回收，1表示判断是否点中并计算消兽的得分，其他值表示回收兽类。</param>
        /// <param name="index">兽类的编号</param>
        public void DestoryAnimal(Vector3 mousePos, int x, int index)
        {
        	if (x == 1)
            {
                Vector3 pos = Camera.main.ScreenToWorldPoint(mousePos);
				// A tap counts only when its world y is within 0.7 of the hit line, 1.7 piece
				// widths above the bottom edge. A tap outside the band returns early, so no
				// replacement piece is spawned.
				if (Mathf.Abs(pos.y - (vec000.y + perf_animal_width*1.7f)) > 0.7f)
				{
					return;
				}
				for (int i = 0; i < Objs.Count; i++)
				{
					if (Objs[i].index == index)
					{
						// The tapped piece is snapped to the bottom row at z = 6 before it flies
						// away to the right.
						Objs[i].t.position = new Vector3(Objs[i].t.position.x, vec000.y + perf_animal_width / 2, 6);
						Objs[i].state = obj_state.flyaway;
						Objs[i].GetComponent<Animator> ().SetInteger ("animalState", 0);
						if (Objs[i].colour == 4)
						{
							// A colour-4 tap takes off 10 points and stretches elapsed time by
							// 10%, which shortens the time left. With 10 or fewer points the score
							// only drops to 0, with no time change.
							if (score > score_plus*2)
							{
 								score -= score_plus*2;
 								cur_time = (cur_time * 1.1f);
							}
							else
							{
								score = 0;
							}

							combecount = 0;
							combeUI.SetNum(combecount);

							m_audio.PlayOneShot(ac[0], 1);
						}
						else
						{
							// The combo bonus is (int)(combecount × 0.3), so the eleventh tap in a
							// row (combecount 10) scores 5 + 3 = 8. Each such tap also refunds 0.1
							// s, never going below zero.
							score += score_plus + (int)(combecount * combescore * 0.3f);
							cur_time = (cur_time - addtime) < 0 ? 0 : (cur_time - addtime);
							combecount++;
							combeUI.SetNum(combecount);
							m_audio.PlayOneShot(ac[1], 1);
						}
						// The piece leaves the list but keeps its GameObject, and MyObj2 destroys
						// it once it flies past x = 4.
						Objs.Remove(Objs[i]);
						break;
					}
				}
			}
			else
			{
				for (int i = 0; i < Objs.Count; i++)
				{
					if (Objs[i].index == index)
					{
						// Letting a piece other than colour 4 scroll away resets the combo and
						// adds 10% to the elapsed time. Colour 4 pieces may pass without any
						// penalty.
						if (Objs[i].colour !=4)
						{
							combecount = 0;
							combeUI.SetNum(combecount);
							cur_time = (cur_time * 1.1f);
						}
						MyObj2 mo = Objs[i];
						Objs.Remove(Objs[i]);
						Destroy(mo.gameObject);
						break;
					}
				}
			}
            // The replacement goes one gap above the last list entry, which is the newest piece,
            // in a random lane. This needs at least one piece left in Objs.
            MyObj2 my = (Instantiate(perf_animal) as GameObject).AddComponent<MyObj2>();
            int rand_animal = UnityEngine.Random.Range(0, 5);
            my.Init(new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 5 * (2 * rand_animal + 1) / 2, 0, 0)).x, Objs[Objs.Count - 1].t.position.y + perf_animal_width * jiange, 7), UnityEngine.Random.Range(1, 6), obj_state.animal, countIndex);
            countIndex++;
            Objs.Add(my);

        }

        public override void Star()
        {
            base.Star();
            InitGame();
            StartCoroutine("ReadyGo");
        }

		public void Pause()
		{
			Time.timeScale = 0;
			playUI.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
			pauseUI.SetActive(true);
		}
		
		public void Continue()
		{
			Time.timeScale = 1;
			playUI.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
			pauseUI.SetActive(false);
		}
		
		public void Menu()
		{
			Time.timeScale = 1f;
			Application.LoadLevel(1);
		}

		public override void Pause (bool bepause)
		{
			base.Pause (bepause);
		}

		public override void Exit ()
		{
			Time.timeScale = 1f;
			Application.LoadLevel(1);

		}

        /// <summary>
        /// After the base timeup, every remaining piece is marked die and hidden, so none move or
        /// react to taps.
        /// </summary>
        public void Timeup()
        {
            base.Timeup();
            for (int i = 0; i < Objs.Count; i++)
            {
                Objs[i].state = obj_state.die;
                Objs[i].gameObject.SetActive(false);
            }
        } 
    }

    /// <summary>
    /// Holds one piece's id, colour, state and scroll speed, and moves it each frame while the
    /// game's state is Play.
    /// </summary>
    public class MyObj2 : MonoBehaviour
    {

        public Game game;
        public Transform t;
        public int colour;
        public obj_state state;
        public int index;
        public float rollSpeed;
		
		/// <summary>
		/// Transform变量t，设值objMoveSpeed
		/// </summary>
        void Awake()
        {
            t = transform;
            // The scroll speed is copied from Game02 when the piece is created, and the Game
            // component found on the object named "Game" supplies the state that gates movement.
            rollSpeed = Camera.main.GetComponent<Game02>().objMoveSpeed;
            game = GameObject.Find("Game").GetComponent<Game>();
        }
        void Start()
		{}
		/// <summary>
		/// 向下移动效果，以及区分不同状态
		/// </summary>
        void Update()
        {
            if (game.gamestate == GameState.Play)
            {
                if (state == obj_state.die) return;
                if (state == obj_state.Sense)
                {
                    // Sense pieces scroll down like animal pieces but have no removal check.
                    t.position -= new Vector3(0, Time.deltaTime * rollSpeed, 0);
                }
                else if (state == obj_state.animal)
                {
					t.position -= new Vector3(0, Time.deltaTime * rollSpeed, 0);
					// Below y = -5 the piece is removed through the recycle path, which also
					// spawns its replacement. It is then marked die so it is not handled twice.
					if (t.position.y < -5)
					{
						Camera.main.GetComponent<Game02>().DestoryAnimal(Input.mousePosition, 2, index);
						state = obj_state.die;
                    }
                }
                else if (state == obj_state.flyaway)
                {
                    // A tapped piece moves right at one unit per second faster than the scroll and
                    // is destroyed past x = 4.
                    t.position += new Vector3(Time.deltaTime * (rollSpeed + 1), 0, 0);

                    if (t.position.x > 4)
                    {
                        Destroy(gameObject);
                        state = obj_state.die;
                    }
                }
            }
        }

        public void Init(Vector3 tagpoint, int color, obj_state s, int index)
        {
            t.position = tagpoint;
            state = s;
            colour = color;
            this.index = index;
            // The colour doubles as the animator's animalState, which is set only for animal
            // pieces.
            if (state == obj_state.animal)
                GetComponent<Animator>().SetInteger("animalState", color);
        }
		/// <summary>
		/// 判断消兽的点中状态
		/// </summary>
		void OnMouseDown()
		{
			// Only pieces still in play respond to a tap. The click position is passed on for the
			// hit-band check.
			if(state!=obj_state.animal)
				return;
			Camera.main.GetComponent<Game02>().DestoryAnimal(Input.mousePosition,1,index);
		}
    }
}
