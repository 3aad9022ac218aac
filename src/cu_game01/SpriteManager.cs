/*
 * Runs the two-column matching game. Each side holds a list of 13 UnMovable pieces stacked one
 * unit apart. During Play a new falling piece appears about once a second. When a falling or
 * flying piece touches a column, CheckColor inserts it, shifts the pieces above it up by one and
 * trims the column back to 13. CheckTheColor then removes any three same-coloured neighbours,
 * drops the pieces above them by three, refills through InitNewSprite and checks again 0.3 s
 * later. Pieces are recycled through a pool via CreatMyObj and DeleteMyObj, while the timer, score
 * and pause handling use the inherited Game members.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace cu_game01
{
    public class SpriteManager : Game
    {
        /// <summary>
        /// 常驻兽类数1
        /// </summary>
        private const int begin_count = 1;
        /// <summary>
        /// 可移动兽类数
        /// </summary>
        private const int moveable_count = 10;
        /// <summary>
        /// 兽类总数
        /// </summary>
        private const int all_count = 13;
        /// <summary>
        /// Seconds taken off the elapsed time (cur_time) for each chained match, never going below
        /// zero.
        /// </summary>
        private const float addtime = 2f;
        /// <summary>
        ///  影响分数的变量
        /// </summary>
        public int score_plus = 50;
 
        /// <summary>
        /// Seconds since the last falling piece was spawned.
        /// </summary>
        float t = 0;
		/// <summary>
		/// Set by MyObj on the first swipe. Matches only score after that, so matches made before
		/// any swipe give no points.
		/// </summary>
		public bool is_begin_play;

		private Vector3 vec000;
		public AudioClip ac_bgm;
		public AudioClip[] ac_hey;
		public AudioClip[] ac_falling;
		/// <summary>
		/// The last-played clip indexes, kept so the same sound is not played twice in a row.
		/// </summary>
		int random_sound_hey;
		int random_sound_falling;
        /// <summary>
        /// 用二维列表记录不同边的兽类情况
        /// obj[0].Count == obj[1].Count == all_count
        /// </summary>
        private List<List<MyObj>> obj;
        /// <summary>
        /// 显示落下的兽类的列表
        /// 只在速度较大时可能出现两个以上的
        /// 通常情况下只有一个兽下落
        /// </summary>
        private List<MyObj> obj_falling;
        /// <summary>
        /// 持有兽类资源的池
        /// </summary>
        private List<MyObj> pool;
        /// <summary>
        /// 下落的兽类生成位置的y坐标
        /// </summary>
        public float falling_pos_y;
        /// <summary>
        /// 两路兽类的对称轴
        /// side_pos[0]为左边的兽类的对称轴坐标
        /// side_pos[1]为右边的兽类的对称轴坐标
        /// 他们的x坐标互为正负
        /// </summary>
        public float[] side_pos;
        /// <summary>
        /// 兽类自身的缩放数
        /// </summary>
        public float animal_local_scale;
        /// <summary>
        /// 兽类的长/宽值
        /// </summary>
        public float perf_animal_width;
        /// <summary>
        /// 感知兽的预制件
        /// </summary>
        public GameObject perf_animal;
        /// <summary>
        /// 爆炸效果的预制件
        /// </summary>
        public GameObject perf_explode;
        public GameObject perf_vines;
        /// <summary>
        /// 两边遮挡墙壁
        /// </summary>
        public GameObject[] Vines;
        /// <summary>
        /// 暂停界面预制件
        /// </summary>
        public GameObject perf_pause;
        /// <summary>
        /// combe预制件
        /// </summary>
        public GameObject perf_combe;
        /// <summary>
        /// 持有combe的列表
        /// 两边实际最大数应为3
        /// perf_combe挂载了combe_01的脚本，内部设置层次以用于显示
        /// </summary>
        List<combe_01> combe;

        void Start()
        {
			m_audio = audio;

            obj = new List<List<MyObj>>();
            obj.Add(new List<MyObj>());
            obj.Add(new List<MyObj>());

            obj_falling = new List<MyObj>();
            pool = new List<MyObj>();

            side_pos = new float[2];
            Vines = new GameObject[2];

			perf_animal_width = perf_animal.renderer.bounds.size.x;
			// Each column's x is half a piece width in from the screen edge, then pushed 0.2
			// further outward, at a camera depth of 10.
			side_pos[0] = perf_animal_width / 2 + Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 10)).x-0.2f;
			side_pos[1] = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 10)).x - perf_animal_width / 2+0.2f;
			// Falling pieces are spawned at the world y of the top screen edge.
			falling_pos_y = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y;
			
			animal_local_scale = perf_animal.transform.localScale.x;
			vec000 = Camera.main.ScreenToWorldPoint (new Vector3(0,0,0));

			UnityEngine.Random.seed = System.Environment.TickCount;

			Vines [0] = Instantiate (perf_vines) as GameObject;
			// The two vine walls sit on the column axes at the bottom of the screen, at z = 8
			// behind the pieces.
			Vines [0].transform.position = new Vector3 (side_pos [0], vec000.y, 8);
			Vines [1] = Instantiate (perf_vines) as GameObject;
			Vines [1].transform.position = new Vector3 (side_pos [1], vec000.y, 8);

			m_audio.Play ();

            // The time bar's rect, position and scale are cached before the first Star.
            timerect = timevalue.GetComponent<RectTransform>().rect;
            timep = timevalue.GetComponent<RectTransform>().position;
            times = timevalue.GetComponent<RectTransform>().localScale;
            gamestate = GameState.Begin;
            combe = new List<combe_01>();
            // Star resets the base game, builds both columns and starts the ReadyGo coroutine.
            Star();
        }
  
        public override void Star()
        {
            base.Star();
            InitGame();
			StartCoroutine ("ReadyGo");
        }

        /// <summary>
        /// Pausing sets timeScale to 0, which also freezes MyObj.Update. Update toggles between
        /// Pause and Continue on Escape.
        /// </summary>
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
            Time.timeScale = 1;
            Application.LoadLevel(1);
        }

        public override void Pause(bool bepause)
        {
            base.Pause(bepause);
        }

        public override void Exit()
        {
            Time.timeScale = 1;
            Application.LoadLevel(1);
        }

        /// <summary>
        /// Each side gets 13 pieces at y = -4 through 8, with index equal to list position and a
        /// random colour from 1 to 5 (the upper bound is excluded). The x-scale factor -(j*2-1) is
        /// +1 for the left side and -1 for the right, so the two columns mirror each other.
        /// </summary>
        public void InitGame()
        {
            obj[0].Clear();
            obj[1].Clear();
            obj_falling.Clear();

            for (int j = 0; j < obj.Count; j++)
            {
                for (int i = 0; i < all_count; i++)
                {
                    obj[j].Add(CreatMyObj());
                    obj[j][i].Init(new Vector3(side_pos[j], -4 + i, 0), i, UnityEngine.Random.Range(1, 6), Click_Type.UnMovable, this);
                    obj[j][i].side = (Side_Type)j;
                    obj[j][i].t.localScale = new Vector3(-(j * 2 - 1) * animal_local_scale,animal_local_scale, animal_local_scale);
                }
            }

            // The opening checks run with time 0, so any triples in the random start are cleared
            // with no combo and no time bonus.
            StartCoroutine(CheckTheColor(0,0));
			StartCoroutine(CheckTheColor(1,0));

        }
        /// <summary>
        /// 生成新兽，更新兽类列表
        /// </summary>
        void InitNewSprite()
        {
            // Tops each column back up to all_count. Each new piece goes one unit above the
            // current top piece's tagpoint. After a match leaves 10 pieces, three are added, and
            // the indexes 10, 11 and 12 follow list positions.
            for (int j = 0; j < obj.Count; j++)
            {
                int temp = all_count - obj[j].Count;
                for (int i = 0; i < temp; i++)
                {
                    obj[j].Add(CreatMyObj());
                    obj[j][obj[j].Count - 1].Init(new Vector3(side_pos[j], obj[j][obj[j].Count - 2].tagpoint.y + 1, 0), obj[j].Count - 1, UnityEngine.Random.Range(1, 6), Click_Type.UnMovable, this);
                    obj[j][obj[j].Count - 1].side = (Side_Type)j;
                    obj[j][obj[j].Count - 1].t.localScale = new Vector3(-(j * 2 - 1) * animal_local_scale, animal_local_scale, animal_local_scale);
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
                    {
                        cur_time += Time.deltaTime;
						t += Time.deltaTime;

                        // Once more than a second has passed, one falling piece is spawned near
                        // the centre line at the top. It gets index -1 because it belongs to no
                        // column yet, and a 4.5 collider radius so it can touch a column from the
                        // middle.
                        if (t > 1)
                        {
                            ///此处计时器可用来限制下落兽产生的概率
							MyObj mo = CreatMyObj();
							mo.Init(new Vector3(-perf_animal_width/2, falling_pos_y, 0), -1, UnityEngine.Random.Range(1, 6), Click_Type.Normal,this);
							mo.t.localScale = new Vector3(animal_local_scale,animal_local_scale, animal_local_scale);
							mo.GetComponent<CircleCollider2D>().radius = 4.5f;
							obj_falling.Add(mo);

							t = 0;
                        }
                        if (cur_time >= timelimit)
                        {
                            // Integer division turns score into coins, so a score of 250 gives 6.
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
            // Passes the remaining fraction of the time limit, from 1 at the start down to 0 at
            // timeup.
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

        //recover
        public void DeleteMyObj(MyObj mo)
        {
            // Recycling hides the piece and marks it die, but leaves it in any column list.
            // Callers remove it from obj or obj_falling themselves.
            pool.Add(mo);
            mo.gameObject.SetActive(false);
            mo.state = Click_Type.die;
        }

        public void RemoveFallingList(MyObj mo)
        {
            // A piece that is not in the falling list is ignored.
            if (obj_falling.Contains(mo))
            {
                obj_falling.Remove(mo);
            }
        }
        /// <summary>
        /// 生成兽类，用了配置池，兽类数值均相同，但数值不相关
        /// </summary>
        /// <returns></returns>
        public MyObj CreatMyObj()
        {
            // Pooled pieces are reused oldest first and reset through BaseInit. A new MyObj
            // component is added to a fresh prefab instance only when the pool is empty.
            if (pool.Count != 0)
            {
                MyObj mo = pool[0];
                pool.RemoveAt(0);
                mo.BaseInit();
                return mo;
            }
            return (Instantiate(perf_animal) as GameObject).AddComponent<MyObj>();
        }
        /// <summary>
        /// 生成咒语，用了配置池，咒语数值均相同，但数值不相关
        /// </summary>
        /// <returns></returns>
        combe_01 CreatCombe()
        {
            foreach (combe_01 item in combe)
            {
                if (!item.playing)
                {
                    return item;
                }
            }
            // An idle combo is reused; otherwise a new one is made and added to combe.
            combe_01 c = (Instantiate(perf_combe, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<combe_01>();
            combe.Add(c);
            return c;
        }
        /// <summary>
        /// 检查是否颜色相同
        /// </summary>
        /// <param name="fallingObj"></param>
        /// <param name="brickObj"></param>
        /// <param name="side"></param>
        public void CheckColor(MyObj fallingObj, MyObj brickObj, int side)
        {
            // A landed piece goes back to the 2.5 radius.
            fallingObj.GetComponent<CircleCollider2D>().radius = 2.5f;
            int index = brickObj.index;
            // The piece goes just above the piece it touched if its centre is higher. For example,
            // touching the piece at index 5 from above gives index 6, and the piece takes the old
            // target of slot 6.
            if (fallingObj.t.position.y > brickObj.t.position.y)
            {
                index += 1;
            }
            fallingObj.tagpoint = obj[side][index].tagpoint;
            fallingObj.index = index;
            // Every piece from the insertion slot upward moves its target up one unit and its
            // index up one. The new piece is inserted after this loop, so it is not shifted
            // itself.
            for (int i = index; i < obj[side].Count; i++)
            {
                obj[side][i].tagpoint += new Vector3(0, 1, 0);
                obj[side][i].index++;
            }
            obj[side].Insert(index, fallingObj);

            fallingObj.side = (Side_Type)side;
            fallingObj.state = Click_Type.UnMovable;
            fallingObj.isFallingToUnmoveable = true;

			// The index is re-rolled until it differs from the last "hey" sound played. Five clips
			// are expected.
			int ac_random = UnityEngine.Random.Range (0, 5);
			while (ac_random == random_sound_hey) {
				ac_random = UnityEngine.Random.Range (0, 5);
			}
			random_sound_hey = ac_random;
			m_audio.PlayOneShot (ac_hey [ac_random]);

            // The insertion makes the column one longer, so the topmost pieces are recycled until
            // 13 remain.
            while (obj[side].Count - all_count > 0)
            {
                DeleteMyObj(obj[side][obj[side].Count - 1]);
                obj[side].RemoveAt(obj[side].Count - 1);
            }

            StartCoroutine(CheckTheColor(side,0));
        }
        /// <summary>
        /// 检查兽类中是否有相同的颜色
        /// 实现逻辑为检查从第2个兽到倒数第三个兽
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
		IEnumerator CheckTheColor(int side, float time)
		{
			yield return new WaitForSeconds(time);
			int i = 1;
			// The scan checks each i from 1 to 10 against i-1 and i+1. A triple at i = 3 therefore
			// removes list positions 2, 3 and 4.
			while (i < all_count - 2)
			{
				if (obj[side][i].color == obj[side][i - 1].color && obj[side][i].color == obj[side][i + 1].color)
				{
					MyObj[] temp = new MyObj[3];
					for (int j = 0; j < 3; j++)
					{
						temp[j] = obj[side][i - j + 1];
						// Matched pieces die, take gravity 4, move 2 units toward the camera and
						// get a sideways push. The push is -x on the left side and +x on the
						// right. It is 400 for a piece that has just landed and 100 otherwise.
						// destroy pools them 0.5 s later.
						temp[j].state = Click_Type.die;
						temp[j].rigidbody2D.gravityScale = 4;
						temp[j].t.position -= new Vector3(0, 0, 2);
						if (temp[j].isFallingToUnmoveable)
						{
							temp[j].rigidbody2D.AddForce(new Vector2((side * 2 - 1) * 400, 0));
						}
						else
						{
							temp[j].rigidbody2D.AddForce(new Vector2((side * 2 - 1) * 100, 0));
						}
						temp[j].destroy();
					}

                    // Only chained checks (time > 0) show a combo 1.4 units inward from the column
                    // and give back addtime seconds. obj[side][i] is still the middle matched
                    // piece at this point.
                    if (time > 0)
                    {
					  	CreatCombe().ShowCombe(obj[side][i].t.position + new Vector3(1.4f - side * 2.8f, 0, 0));
					  	cur_time = (cur_time - addtime) < 0 ? 0 : (cur_time - addtime);
                    }
					// Pieces above the triple start at i + 2. Their targets drop by 3 units and
					// their indexes by 3, so they slide down into the gap.
					for (int j = i + 2; j < obj[side].Count; j++)
					{
						obj[side][j].tagpoint -= new Vector3(0, 3, 0);
						obj[side][j].index -= 3;
					}
					// Each RemoveAt(i-1) shifts the list down, so three calls remove positions
					// i-1, i and i+1.
					obj[side].RemoveAt(i - 1);
					obj[side].RemoveAt(i - 1);
					obj[side].RemoveAt(i - 1);

					int fi = 0;
					do 
					{
						fi = UnityEngine.Random.Range (0, 5);
					} 
					while(fi == random_sound_falling);

					random_sound_falling = fi;
					m_audio.PlayOneShot (ac_falling [fi]);

					if (is_begin_play)
					{
						// Points are score_plus plus time × 2 × score_plus. A first-pass match
						// scores 50, and a chained one scores 50 + 30 = 80.
						score += score_plus + (int)(time*2*score_plus);
					}

					// After the refill this scan carries on over the refilled list. The delayed
					// check catches triples formed by the drop and scores them as chained matches.
					InitNewSprite();
					StartCoroutine(CheckTheColor(side,0.3f));
				}
				i++;
			}
			// Only the immediate check clears the landing flags. This means the stronger 400 push
			// applies only to pieces matched in the check that directly follows a landing.
			if (time == 0)
			{
				for (int j = 0; j < obj[side].Count; j++)
				{
					obj[side][j].isFallingToUnmoveable = false;
				}
			}
		}
    }
}
