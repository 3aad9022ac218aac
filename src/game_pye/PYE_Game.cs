/*
 * Runs a timed path-matching round on a 5 by 5 tile grid. The player presses a tile and drags
 * through up to two neighbours. On release, a three-tile path scores if its middle type equals the
 * middle target and its ends equal the outer targets in either order; it then extends the time,
 * rerolls those tiles and picks new targets. Targets are always copied from a real adjacent path
 * on the board, and the pool of tile types grows from 2 to 6 as time passes. Timing, score and
 * pause come from the Game base class, driven each frame by gamestate.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using game_pye;

namespace game_pye {
	public class PYE_Game : Game {

		/// <summary>
		/// Five tiles of 3.7 units span 18.5, so 9.25 is the half-board offset used in Awake and
		/// ChooseIndex.
		/// </summary>
		private const int row = 5;
		private const int col = 5;
		/// <summary>
		/// A match earns getscore plus combescore times the combo count, which has already been
		/// incremented.
		/// </summary>
		private const int getscore = 30;
		/// <summary>
		/// The type pool starts at starttypecount and gains one type every addtypetime seconds,
		/// capped at 6.
		/// </summary>
		private const int addtypetime = 6;
		private const int starttypecount = 2;
		private const float sprite_width = 3.7f;
		private const float sprite_height = 3.7f;
		/// <summary>
		/// Seconds after the last match at which the combo count drops to 0.
		/// </summary>
		private const float becombetime = 3.0f;
		private const int combescore = 5;
		/// <summary>
		/// Seconds removed from cur_time per match, never going below 0.
		/// </summary>
		private const float addtime = 0.5f;

		public Vector3 startpoint;

		private GameObject cube_prefab;
		private GameObject choose_prefab;
		List<Sprite[]> res_sprite;//资源图片

		/// <summary>
		/// Random draws use only types 0 to cur_typecount-1.
		/// </summary>
		private int cur_typecount;
		private PYE_Choose chooseobj;
		private PYE_Cube[,] cube;
		/// <summary>
		/// Grid coordinates of the first, middle and last tile of the drag; (-1,-1) marks an empty
		/// slot.
		/// </summary>
		private Vector2[] choose;//选择
		/// <summary>
		/// Display tiles above the board that hold the three types to match, in path order.
		/// </summary>
		private PYE_Cube[] target_type;//目标种类


		private bool dragging;//正在拖动标记
		private float combetime;//连击时间
		public int combecount;//连击计数
		public CombeUI combeUI;//连击显示

		public AudioClip choose_audio;
		public AudioClip true_audio;
		public AudioClip false_audio;
		
		private void Awake()
		{
			cube_prefab = Resources.Load ("PYE/Model/Cube") as GameObject;
			choose_prefab = Resources.Load ("PYE/Model/Choose") as GameObject;
			res_sprite = new List<Sprite[]>();
			// Folders 0 to 5 line up with the CubeType values, so res_sprite[(int)type] finds a
			// type's sprites; Null has no set.
			for (int i=0; i<6; i++) {
				res_sprite.Add(Resources.LoadAll<Sprite>("PYE/Sprite/"+i));
			}

			// Centre of the bottom-left cell. For example, a play area at x 0 gives 0 - 9.25 +
			// 1.85 = -7.4.
			startpoint = new Vector3(playarea.transform.position.x - 9.25f + sprite_width/2,playarea.transform.position.y - 9.25f + sprite_height/2,0);
			
			chooseobj = (Instantiate(choose_prefab) as GameObject).GetComponent<PYE_Choose>();
			// Mode 5 at the board centre is the idle selector state; it is restored on release.
			chooseobj.SetChoose(playarea.transform.position,5,Vector3.zero);
			chooseobj.t.parent = playarea.transform;
			
			cube = new PYE_Cube[row,col];
			for(int i=0;i<row;i++){
				for(int j=0;j<col;j++){
					// The first index steps along x and the second along y, the same order
					// ChooseIndex returns.
					cube[i,j] =(Instantiate (cube_prefab, startpoint + new Vector3(i*sprite_width,j*sprite_height,0), Quaternion.identity) as GameObject).GetComponent<PYE_Cube>();
					cube[i,j].transform.parent = playarea.transform;
				}
			}
			
			choose = new Vector2[3];
			// The targets sit in a row at x -3.7, 0 and 3.7, above the board.
			target_type = new PYE_Cube[3]{(Instantiate (cube_prefab, new Vector3(-sprite_width,startpoint.y+9.25f+10.5f,0), Quaternion.identity) as GameObject).GetComponent<PYE_Cube>(),
				(Instantiate (cube_prefab, new Vector3(0,startpoint.y+9.25f+10.5f,0), Quaternion.identity) as GameObject).GetComponent<PYE_Cube>(),
				(Instantiate (cube_prefab, new Vector3(sprite_width,startpoint.y+9.25f+10.5f,0), Quaternion.identity) as GameObject).GetComponent<PYE_Cube>()};
			target_type[0].transform.parent = playarea.transform;
			target_type[1].transform.parent = playarea.transform;
			target_type[2].transform.parent = playarea.transform;

			ProperScreen ();

			dragging = false;

			m_audio.Play ();

			timerect = timevalue.GetComponent<RectTransform> ().rect;
			timep = timevalue.GetComponent<RectTransform> ().position;
			times = timevalue.GetComponent<RectTransform> ().localScale;
		}
		

		void Start () 
		{
			Star ();

		}
		

		void Update () 
		{
			switch(gamestate){
			case GameState.Begin:	
				
				break;
			case GameState.Play:	
				// Both clocks run only in Play, so pause and stop freeze the round and the combo
				// window.
				cur_time += Time.deltaTime;
				combetime += Time.deltaTime;
				// Checked every frame: 3 s after a match with no further match, the combo resets
				// to 0.
				if(combetime > becombetime){
					combecount = 0;
					combeUI.SetNum(combecount);
				}
				// For example, at 13 s: 2 + (int)(13/6) = 4 types; from 24 s on, 6.
				cur_typecount = Mathf.Min(starttypecount + (int)(cur_time/addtypetime),6);
				HandleControl();
				if(cur_time >= timelimit){
					// Coins are the score divided by 40, rounded down, so 395 gives 9.
					coin = score / 40;
					Timeup ();
				}
				break;
			case GameState.Pause:	break;
			case GameState.Stop:	break;
			}
			// Called in every state, not only in Play. The bar gets the fraction of time left, for
			// example 0.75 after a quarter of timelimit.
			UpdateScoreSprite ();
			UpdateTimeValue (1 - cur_time / timelimit);

			if (Input.GetKeyDown (KeyCode.Escape)) {
				// A timeScale of 0 is read as paused, so Escape toggles between the two.
				if(Time.timeScale != 0){
					Pause(true);
				}else{
					Pause(false);
				}
			}
		}

		void OnGUI()
		{
		}


		public override void Star(){
			base.Star ();

			// The board and targets are ready before the ReadyGo coroutine runs.
			InitGame ();
			StartCoroutine ("ReadyGo");
		}
		
		public override void Pause(bool bepause){
			base.Pause (bepause);
		}

		public override void Replay(){
			// Rebuilds the board and goes straight to Play, without ReadyGo.
			RestartGame ();

			gamestate = GameState.Play;
		}

		public override void Exit(){
			// Restores timeScale first, so the loaded scene is not left frozen after a pause.
			Time.timeScale = 1;
			Application.LoadLevel (1);
		}

		public override void InitData(){
			base.InitData ();

			cur_typecount = starttypecount;
			dragging = false;
			// (-1,-1) is the sentinel that HandleControl tests for an empty slot.
			choose[0] = new Vector2(-1,-1);
			choose[1] = new Vector2(-1,-1);
			choose[2] = new Vector2(-1,-1);

			target_type[0].Init();
			target_type[1].Init();
			target_type[2].Init();

			chooseobj.SetChoose (Vector3.zero,5,Vector3.zero);

			combetime = 0;
			combecount = 0;
			combeUI.SetNum(combecount);
		}

		private void InitGame(){
			InitData ();

			foreach(PYE_Cube cur in cube){
				// Each tile draws from the starting pool of types; the targets are then taken from
				// this board.
				CubeType type = (CubeType)Random.Range(0,cur_typecount);
				cur.Fresh(type,res_sprite[(int)type],false);
			}
			CreatTarget ();
		}

		private void RestartGame(){
			InitGame ();
		}

		private void CreatTarget(){
			// Integer Random.Range excludes 4, so the first target comes from columns and rows 0
			// to 3.
			int x = Random.Range(0,4);
			int y = Random.Range(0,4);
			target_type[0].Fresh(cube[x,y].type,res_sprite[(int)cube[x,y].type],false);
			target_type[0].SetTarget();
			int xp = x;
			int yp = y;
			// Half the time the second tile is a neighbour along x, otherwise along y; on an edge
			// it steps inward.
			if(Random.Range(0,100) < 50){
				if(xp == 0){
					xp ++;
				}else if(xp == row-1){
					xp --;
				}else{
					// (int)Random.Range(0.0f,1.9f) is 0 or 1, so this adds -1 or +1.
					xp += ((int)Random.Range(0.0f,1.9f))*2 -1;
				}
			}else{
				if(yp == 0){
					yp ++;
				}else if(yp == col-1){
					yp --;
				}else{
					yp += ((int)Random.Range(0.0f,1.9f))*2 -1;
				}
			}
			target_type[1].Fresh(cube[xp,yp].type,res_sprite[(int)cube[xp,yp].type],false);
			target_type[1].SetTarget();

			int xa = xp;
			int ya = yp;
			// The loop runs at once because xa and ya start on the middle tile. Each pass takes
			// one step from the middle and repeats if it lands on the first tile, giving a
			// first-middle-third path.
			while((xa == xp && ya == yp) || ( xa == x && ya == y)){
				xa = xp;
				ya = yp;
				if(Random.Range(0,100) < 50){
					if(xa == 0){
						xa ++;
					}else if(xa == row-1){
						xa --;
					}else{
						xa += ((int)Random.Range(0.0f,1.9f))*2 -1;
					}
				}else{
					if(ya == 0){
						ya ++;
					}else if(ya == col-1){
						ya --;
					}else{
						ya += ((int)Random.Range(0.0f,1.9f))*2 -1;
					}
				}
			}
			target_type[2].Fresh(cube[xa,ya].type,res_sprite[(int)cube[xa,ya].type],false);
			target_type[2].SetTarget();
		}

		/// <summary>
		/// Handles press, drag and release each frame in Play; choose and chooseobj carry the
		/// selection between frames.
		/// </summary>
		private void HandleControl(){
			//点击
			if (Input.GetMouseButtonDown (0)) {
				// A press sets only the anchor tile. A drag started outside the grid leaves
				// dragging false and is ignored.
				Vector2 index = ChooseIndex(Camera.main.ScreenToWorldPoint (Input.mousePosition));
				// ChooseIndex rejects only points below or left of the grid, so the upper bounds
				// are checked here.
				if(index.x >=0 && index.x < row && index.y >=0 && index.y < col){
					m_audio.PlayOneShot(choose_audio);

					choose[0] = index;
					GetCube(choose[0]).SetChoose();
					chooseobj.SetChoose (GetCube(choose[0]).t.position,0,Vector3.zero);
					dragging = true;
				}
			}

			//拖动
			if (Input.GetMouseButton (0) && dragging) {
				Vector2 index = ChooseIndex(Camera.main.ScreenToWorldPoint (Input.mousePosition));
				if(index.x >=0 && index.x < row && index.y >=0 && index.y < col){
					// With no second tile yet, a drag one step away adds it; two steps away also
					// fills the middle tile (along x first, along y for a straight drag), then the end tile.
					if (choose[1] == new Vector2(-1,-1) && index != choose[0]){
						// Manhattan distance from the anchor; a distance of 3 or more adds
						// nothing.
						int range = (int)(Mathf.Abs(choose[0].x - index.x) + Mathf.Abs(choose[0].y - index.y));
						if(range == 1){
							m_audio.PlayOneShot(choose_audio);
							
							choose[1] = index;
							GetCube(choose[1]).SetChoose();
							// The selector's rotation follows the drag direction from the anchor:
							// +x 0°, -x 180°, +y 90°, -y 270°.
							if(choose[0].x - index.x == -1){
								chooseobj.SetChoose (GetCube(choose[0]).t.position,1,Vector3.zero);
							}else if(choose[0].x - index.x == 1){
								chooseobj.SetChoose (GetCube(choose[0]).t.position,1,new Vector3(0,0,180));
							}else if(choose[0].y - index.y == -1){
								chooseobj.SetChoose (GetCube(choose[0]).t.position,1,new Vector3(0,0,90));
							}else if(choose[0].y - index.y == 1){
								chooseobj.SetChoose (GetCube(choose[0]).t.position,1,new Vector3(0,0,270));
							}
						}else if(range == 2){
							m_audio.PlayOneShot(choose_audio);
							
							// For example, anchor (1,1) dragged to (1,3) gives middle (1,2);
							// dragged to (3,1) or (2,2), it gives (2,1).
							choose[1].x = index.x == choose[0].x ? index.x : choose[0].x + Mathf.Sign(index.x - choose[0].x);
							choose[1].y = index.x == choose[0].x ? (choose[0].y + index.y) / 2 : choose[0].y;
							GetCube(choose[1]).SetChoose();
							
							choose[2] = index;
							GetCube(choose[2]).SetChoose();
							// An offset of 2 along one axis means a straight line drawn from the
							// anchor (mode 2). Otherwise it is an L (mode 3) drawn at the middle
							// tile and rotated by where the two ends lie around it.
							if(choose[0].x - choose[2].x == -2){
								chooseobj.SetChoose (GetCube(choose[0]).t.position,2,Vector3.zero);
							}else if(choose[0].x - choose[2].x == 2){
								chooseobj.SetChoose (GetCube(choose[0]).t.position,2,new Vector3(0,0,180));
							}else if(choose[0].y - choose[2].y == -2){
								chooseobj.SetChoose (GetCube(choose[0]).t.position,2,new Vector3(0,0,90));
							}else if(choose[0].y - choose[2].y == 2){
								chooseobj.SetChoose (GetCube(choose[0]).t.position,2,new Vector3(0,0,270));
							}else if(choose[0].x - choose[1].x == 1){
								if(choose[2].y - choose[1].y == -1){
									chooseobj.SetChoose (GetCube(choose[1]).t.position,3,new Vector3(0,0,90));
								}else{
									chooseobj.SetChoose (GetCube(choose[1]).t.position,3,new Vector3(0,0,180));
								}
							}else if(choose[0].x - choose[1].x == -1){
								if(choose[2].y - choose[1].y == -1){
									chooseobj.SetChoose (GetCube(choose[1]).t.position,3,new Vector3(0,0,0));
								}else{
									chooseobj.SetChoose (GetCube(choose[1]).t.position,3,new Vector3(0,0,270));
								}
							}else if(choose[2].x - choose[1].x == 1){
								if(choose[0].y - choose[1].y == -1){
									chooseobj.SetChoose (GetCube(choose[1]).t.position,3,new Vector3(0,0,90));
								}else{
									chooseobj.SetChoose (GetCube(choose[1]).t.position,3,new Vector3(0,0,180));
								}
							}else if(choose[2].x - choose[1].x == -1){
								if(choose[0].y - choose[1].y == -1){
									chooseobj.SetChoose (GetCube(choose[1]).t.position,3,new Vector3(0,0,0));
								}else{
									chooseobj.SetChoose (GetCube(choose[1]).t.position,3,new Vector3(0,0,270));
								}
							}else{
								Debug.Log(choose[0] + "   " + choose[1]  + "   " + choose[2]);
							}
						}		
					}else if(choose[0] == index){
						if(choose[1] != new Vector2(-1,-1)){
							GetCube(choose[1]).CancelChoose();
						}
						if(choose[2] != new Vector2(-1,-1)){
							GetCube(choose[2]).CancelChoose();
						}
						choose[1] = new Vector2(-1,-1);
						choose[2] = new Vector2(-1,-1);

						chooseobj.SetChoose (GetCube(choose[0]).t.position,0,Vector3.zero);
					}else if(choose[1] == index){
						if(choose[2] != new Vector2(-1,-1)){
							GetCube(choose[2]).CancelChoose();
						}
						choose[2] = new Vector2(-1,-1);
						if(choose[0].x - index.x == -1){
							chooseobj.SetChoose (GetCube(choose[0]).t.position,1,Vector3.zero);
						}else if(choose[0].x - index.x == 1){
							chooseobj.SetChoose (GetCube(choose[0]).t.position,1,new Vector3(0,0,180));
						}else if(choose[0].y - index.y == -1){
							chooseobj.SetChoose (GetCube(choose[0]).t.position,1,new Vector3(0,0,90));
						}else if(choose[0].y - index.y == 1){
							chooseobj.SetChoose (GetCube(choose[0]).t.position,1,new Vector3(0,0,270));
						}
					}else{
						// Reached only when a middle tile is set. A tile next to it becomes the
						// third or replaces it, even if it is not in line.
						int range2 = (int)(Mathf.Abs(choose[1].x - index.x) + Mathf.Abs(choose[1].y - index.y));
						if(range2 == 1){
							
							// If the pointer is still on the current third tile, nothing changes.
							if(choose[2] != index && choose[2] != new Vector2(-1,-1)){
								GetCube(choose[2]).CancelChoose();
								choose[2] = new Vector2(-1,-1);
							}
							if(choose[2] == new Vector2(-1,-1)){
								m_audio.PlayOneShot(choose_audio);
								
								choose[2] = index;
								GetCube(choose[2]).SetChoose();
								if(choose[0].x - choose[2].x == -2){
									chooseobj.SetChoose (GetCube(choose[0]).t.position,2,Vector3.zero);
								}else if(choose[0].x - choose[2].x == 2){
									chooseobj.SetChoose (GetCube(choose[0]).t.position,2,new Vector3(0,0,180));
								}else if(choose[0].y - choose[2].y == -2){
									chooseobj.SetChoose (GetCube(choose[0]).t.position,2,new Vector3(0,0,90));
								}else if(choose[0].y - choose[2].y == 2){
									chooseobj.SetChoose (GetCube(choose[0]).t.position,2,new Vector3(0,0,270));
								}else if(choose[0].x - choose[1].x == 1){
									if(choose[2].y - choose[1].y == -1){
										chooseobj.SetChoose (GetCube(choose[1]).t.position,3,new Vector3(0,0,90));
									}else{
										chooseobj.SetChoose (GetCube(choose[1]).t.position,3,new Vector3(0,0,180));
									}
								}else if(choose[0].x - choose[1].x == -1){
									if(choose[2].y - choose[1].y == -1){
										chooseobj.SetChoose (GetCube(choose[1]).t.position,3,new Vector3(0,0,0));
									}else{
										chooseobj.SetChoose (GetCube(choose[1]).t.position,3,new Vector3(0,0,270));
									}
								}else if(choose[2].x - choose[1].x == 1){
									if(choose[0].y - choose[1].y == -1){
										chooseobj.SetChoose (GetCube(choose[1]).t.position,3,new Vector3(0,0,90));
									}else{
										chooseobj.SetChoose (GetCube(choose[1]).t.position,3,new Vector3(0,0,180));
									}
								}else if(choose[2].x - choose[1].x == -1){
									if(choose[0].y - choose[1].y == -1){
										chooseobj.SetChoose (GetCube(choose[1]).t.position,3,new Vector3(0,0,0));
									}else{
										chooseobj.SetChoose (GetCube(choose[1]).t.position,3,new Vector3(0,0,270));
									}
								}else{
									Debug.Log(choose[0] + "   " + choose[1]  + "   " + choose[2]);
								}
							}
						}	
					}
				}			
			}

			//拖动结束
			if (Input.GetMouseButtonUp (0)) {
				// Only a full three-tile path is judged; shorter selections just clear, with no
				// penalty or combo reset.
				if(choose[2] != new Vector2(-1,-1)){
					if(Check()){
						// The combo counts up before scoring, so the first match earns 30 + 5 = 35
						// and the second 40.
						combecount ++;
						combeUI.SetNum(combecount);
						combetime = 0;

						m_audio.PlayOneShot(true_audio);
						
						score += getscore+combecount*combescore;
						
						// For example, cur_time 0.3 becomes 0, not -0.2.
						cur_time = cur_time - addtime < 0?0:cur_time - addtime;
						
						CubeType type;
						// Only the three used tiles are rerolled; new targets are then built from
						// the updated board.
						type = (CubeType)Random.Range(0,cur_typecount);									
						GetCube(choose[0]).Fresh(type,res_sprite[(int)type],true);	
						type = (CubeType)Random.Range(0,cur_typecount);									
						GetCube(choose[1]).Fresh(type,res_sprite[(int)type],true);	
						type = (CubeType)Random.Range(0,cur_typecount);									
						GetCube(choose[2]).Fresh(type,res_sprite[(int)type],true);	
						
						CreatTarget();
					}
					else{
						// A wrong path resets the combo but costs no time or score.
						combecount = 0;
						combeUI.SetNum(combecount);

						m_audio.PlayOneShot(false_audio);
					}
				}
				
				// Every filled slot is deselected before the slots are cleared.
				if(choose[0] != new Vector2(-1,-1)){
					GetCube(choose[0]).CancelChoose();
				}
				if(choose[1] != new Vector2(-1,-1)){
					GetCube(choose[1]).CancelChoose();
				}
				if(choose[2] != new Vector2(-1,-1)){
					GetCube(choose[2]).CancelChoose();
				}
				choose[0] = new Vector2(-1,-1);
				choose[1] = new Vector2(-1,-1);
				choose[2] = new Vector2(-1,-1);
				
				chooseobj.SetChoose (playarea.transform.position,5,Vector3.zero);
				dragging = false;
			}
		}
		
		
		/// <summary>
		/// Maps a world point to grid coordinates. For example, at scale 1, x (0 + 9.25) / 3.7 =
		/// 2.5 becomes column 2. x is measured from world x 0, y from the play area's y.
		/// </summary>
		private Vector2 ChooseIndex(Vector3 pos){
			float x = (pos.x + 9.25f * scale_min) / (sprite_width*scale_min);
			float y = (pos.y + 9.25f * scale_min - playarea.transform.position.y)/(sprite_height*scale_min);

			// Casting truncates toward zero, so -0.5 would become 0; negative values are therefore
			// rejected first.
			if(x < 0 || y < 0){
				return new Vector2(-1,-1);
			}
			return new Vector2((int)x,(int)y);
		}
		
		private PYE_Cube GetCube(Vector2 v){  
			// Truncates the float coordinates; callers pass only in-range indices.
			return cube [(int)v.x, (int)v.y];
		}
		private PYE_Cube GetCube(int x , int y){
			return cube [x, y];
		}
		
		/// <summary>
		/// The middle tile must match the middle target, and the ends may match in either order, so
		/// a path can be drawn from either end. For example, targets A, B, C accept both A-B-C and
		/// C-B-A.
		/// </summary>
		private bool Check(){  
			if (target_type [1].type == GetCube (choose [1]).type) {		
				return (target_type [0].type == GetCube (choose [0]).type && target_type [2].type == GetCube (choose [2]).type) || (target_type [0].type == GetCube (choose [2]).type && target_type [2].type == GetCube (choose [0]).type);
			}
			return false;
		}

	}

}
