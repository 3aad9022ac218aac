/*
 * Runs a color-matching round on a grid of five columns of seven animals, where row 0 of each
 * column is the target and rows 1 to 6 are candidates. Start computes grid positions, Star fills
 * the grid row by row, and CheckColor records which candidates share each target's color. MyObj3
 * clicks feed AddSelectObj and RemoveSelectObj, and CheckIfMatch scores a column once exactly its
 * matching animals are selected. The picks and the target are then destroyed and initAnimal
 * refills that column. Update runs the time limit and toggles pause.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace cu_game03 {
	public class Game03 : Game {

		/// <summary>
		/// Rows per column: row 0 holds the target and rows 1 to 6 are the candidates.
		/// </summary>
		const int count = 7;

		/// <summary>
		/// Indexed [column][row]; the five column lists are added only after the last starting row
		/// has spawned.
		/// </summary>
		List<List<MyObj3>> objs;
		List<MyObj3> objs0;
		List<MyObj3> objs1;
		List<MyObj3> objs2;
		List<MyObj3> objs3;
		List<MyObj3> objs4;

		float perf_width;

		float[] pos_x;
		float[] pos_y;

		public GameObject perf_animal;
		public GameObject perf_explode;

		/// <summary>
		/// Per column, the candidates whose color equals row 0's, rebuilt by CheckColor.
		/// </summary>
		List<List<MyObj3>> objs_match;
		/// <summary>
		/// Per column, the animals the player has currently pushed.
		/// </summary>
		List<List<MyObj3>> objs_selected;

		//マッチ可能になった動物の数
		int[] match_count;

		//クリック可能かどうかの状態を表す
		public int[] can_click;

		//現在のスクリーンを世界座標に移動する
		Vector3 vec_screen_to_world;
		/// <summary>
		/// World point of the bottom-left screen corner at depth 10; vec_screen_to_world is the
		/// top-right corner and sets the spawn height above the grid.
		/// </summary>
		Vector3 vec000;

		public AudioClip[] ac_right;
		/// <summary>
		/// Correct picks counted at the last check per column, so a sound plays only when that
		/// count rises.
		/// </summary>
		int[] last_right_count;
		//各レベルのスコア
		int[] score_plus = { 20, 40, 60, 80, 100, 120 };

		void Start() {
			can_click = new int[5];
			for (int i = 0; i < 5; i++) {
				can_click[i] = 1;
			}

			m_audio = audio;

			objs = new List<List<MyObj3>>();
			objs0 = new List<MyObj3>();
			objs1 = new List<MyObj3>();
			objs2 = new List<MyObj3>();
			objs3 = new List<MyObj3>();
			objs4 = new List<MyObj3>();
			objs_match = new List<List<MyObj3>>();
			objs_selected = new List<List<MyObj3>>();
			for (int i = 0; i < 5; i++) {
				objs_selected.Add(new List<MyObj3>());
				objs_match.Add(new List<MyObj3>());
			}
			match_count = new int[5];
			last_right_count = new int[5];

			vec000 = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 10));
			vec_screen_to_world = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Camera.main.pixelHeight, 10));
			perf_width = perf_animal.renderer.bounds.size.x;
			pos_x = new float[5];
			pos_y = new float[count];
			for (int i = 0; i < 5; i++) {
				// Column edges sit at integer fifths of the screen width plus half a sprite, e.g.
				// width 1000 gives pixels 0, 200, 400, 600, 800.
				pos_x[i] = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 5 * i, 0, 0)).x + perf_width / 2;
			}
			for (int i = 0; i < count; i++) {
				// Rows stack one sprite width apart upward from the bottom edge, with a 0.1
				// margin.
				pos_y[i] = perf_width * i + vec000.y + perf_width / 2 + 0.1f;
			}

			Random.seed = System.Environment.TickCount;

			m_audio.Play();
		}

		//ゲームをシーンに登場させる
		public void InitGame() {
			// Each row gets its own coroutine delayed by i/2.5 s, so rows appear from the bottom
			// up.
			for (int i = 0; i < count; i++) {
				StartCoroutine(initAnimal(true, i));
			}
			
		}
		void Update() {
			switch (gamestate) {
				case GameState.Begin:
					break;
				case GameState.Play:
					// deltaTime is zero while timeScale is 0, so the clock stops during pause.
					cur_time += Time.deltaTime;
					if (cur_time >= timelimit) {
						Timeup();
					}
					break;
				case GameState.Pause:
					break;
				case GameState.Stop:
					break;
			}
			UpdateScoreSprite();
			// Passes the remaining fraction, e.g. 15 of 60 s used gives 0.75.
			UpdateTimeValue(1 - cur_time / timelimit);

			if (Input.GetKeyDown(KeyCode.Escape)) {
				if (Time.timeScale != 0) {
					Pause();
				} else {
					Continue();
				}
			}
		}

		public override void Star() {
			base.Star();
			//動物たち
			InitGame();
			//しゅっぱつ
			StartCoroutine("ReadyGo");
		}
		public void Pause() {
			// A zero timeScale also stops the clock in Update and blocks clicks in MyObj3.
			Time.timeScale = 0;
			//GraphicRaycasterを無効化する
			playUI.GetComponent<GraphicRaycaster>().enabled = false;
			pauseUI.SetActive(true);
		}
		public void Continue() {
			Time.timeScale = 1;
			playUI.GetComponent<GraphicRaycaster>().enabled = true;

			pauseUI.SetActive(false);
		}
		public void Menu() {
			// timeScale is global and persists across scene loads, so it is restored before
			// leaving.
			Time.timeScale = 1;
			Application.LoadLevel("empty");
		}
		public override void Pause(bool bepause) {
			base.Pause(bepause);
		}
		public override void Exit() {
			Time.timeScale = 1;
			Application.LoadLevel(1);
		}

		//動物創造時伝えられます。
		public void CheckColor(int index) {
			// -1 rebuilds all five columns after the first fill; any other value rebuilds only
			// that column.
			if (index == -1) {
				for (int i = 0; i < 5; i++) {
					objs_match[i].Clear();
				}
				for (int i = 0; i < 5; i++) {
					match_count[i] = 0;
				}
				for (int i = 0; i < 5; i++) {
					for (int j = 1; j < count; j++) {
						//色比較
						if (objs[i][j].color == objs[i][0].color) {
							objs_match[i].Add(objs[i][j]);
							match_count[i]++;
						}
					}
				}
				// A column without a match changes its target color, and ChangeColor calls
				// CheckColor for that column again. This repeats until a match exists, at most
				// four steps, since six candidates must hold some color in 1 to 5.
				for (int i = 0; i < 5; i++) {
					if (match_count[i] == 0) {
						//色が変わる
						objs[i][0].ChangeColor();
					}
				}
			} else {
				objs_match[index].Clear();
				match_count[index] = 0;
				for (int j = 1; j < count; j++) {
					//色比較
					if (objs[index][j].color == objs[index][0].color) {
						objs_match[index].Add(objs[index][j]);
						match_count[index]++;
					}
				}
				
				if (match_count[index] == 0) {
					//色が変わる
					objs[index][0].ChangeColor();
				}
			}
		}
		public void AddSelectObj(int i, int j) {
			objs_selected[i].Add(objs[i][j]);
			CheckIfMatch(i);
		}
		//オブジェクトの選択を取り消す
		public void RemoveSelectObj(int i, int j) {
			for (int k = 0; k < objs_selected[i].Count; k++) {
				if (objs_selected[i][k] == objs[i][j]) {
					objs_selected[i].RemoveAt(k);
				}
			}
			CheckIfMatch(i);

		}
		/// <summary>
		/// This local count shadows the constant and counts selected animals that are true matches.
		/// </summary>
		private void CheckIfMatch(int x) {
			if (gamestate != GameState.Play) {
				return;
			}
			int count = 0;
			for (int i = 0; i < objs_match[x].Count; i++) {
				for (int j = 0; j < objs_selected[x].Count; j++) {
					if (objs_match[x][i] == objs_selected[x][j]) {
						count++;
					}
				}
			}
			if (count > last_right_count[x]) {
				// The sound follows the number of correct picks, e.g. the third correct pick plays
				// ac_right[2].
				m_audio.PlayOneShot(ac_right[count - 1]);
			}
			last_right_count[x] = count;

			// Finishes only when all matches are picked and nothing else is, e.g. three matches
			// plus one wrong pick does not finish.
			if (count == match_count[x] && count == objs_selected[x].Count) {
				NextGameLevel(x);
			}
		}
		private void NextGameLevel(int x) {
			// The reward grows with the match count: 3 matches gives score_plus[2] = 60.
			score += score_plus[match_count[x] - 1];
			DestoryObj(x);
		}
		private void DestoryObj(int x) {
			for (int i = 0; i < objs_selected[x].Count; i++) {
				Destroy(objs_selected[x][i].gameObject);
				objs[x].Remove(objs_selected[x][i]);
			}

			// Row 0 is never selectable, so after the picks are removed the target is still first.
			MyObj3 temp = objs[x][0];
			objs[x].RemoveAt(0);
			Destroy(temp.gameObject);

			StartCoroutine(initAnimal(false, x));
		}
		//すべての動物を創造する
		private IEnumerator initAnimal(bool isStart, int i) {
			if (isStart) {
				yield return new WaitForSeconds(i / 2.5f);
				// Add order equals row order only because each row's delay is distinct and rising,
				// so objs0[i] is this row's animal.
				objs0.Add((Instantiate(perf_animal) as GameObject).AddComponent<MyObj3>());
				objs0[i].Init(new Vector3(pos_x[0], pos_y[i], i), 0, i, Random.Range(1, 6));
				// Init placed the animal at its target, so it is lifted to just below the screen
				// top and then eases down.
				objs0[i].t.position = new Vector3(objs0[i].tagpoint.x, vec_screen_to_world.y - 0.3f, 0);

				objs1.Add((Instantiate(perf_animal) as GameObject).AddComponent<MyObj3>());
				objs1[i].Init(new Vector3(pos_x[1], pos_y[i], i), 1, i, Random.Range(1, 6));
				objs1[i].t.position = new Vector3(objs1[i].tagpoint.x, vec_screen_to_world.y - 0.3f, 0);

				objs2.Add((Instantiate(perf_animal) as GameObject).AddComponent<MyObj3>());
				objs2[i].Init(new Vector3(pos_x[2], pos_y[i], i), 2, i, Random.Range(1, 6));
				objs2[i].t.position = new Vector3(objs2[i].tagpoint.x, vec_screen_to_world.y - 0.3f, 0);

				objs3.Add((Instantiate(perf_animal) as GameObject).AddComponent<MyObj3>());
				objs3[i].Init(new Vector3(pos_x[3], pos_y[i], i), 3, i, Random.Range(1, 6));
				objs3[i].t.position = new Vector3(objs3[i].tagpoint.x, vec_screen_to_world.y - 0.3f, 0);

				objs4.Add((Instantiate(perf_animal) as GameObject).AddComponent<MyObj3>());
				objs4[i].Init(new Vector3(pos_x[4], pos_y[i], i), 4, i, Random.Range(1, 6));
				objs4[i].t.position = new Vector3(objs4[i].tagpoint.x, vec_screen_to_world.y - 0.3f, 0);

				if (i == count - 1) {
					objs.Add(objs0);
					objs.Add(objs1);
					objs.Add(objs2);
					objs.Add(objs3);
					objs.Add(objs4);
					yield return new WaitForSeconds(0.5f);
					CheckColor(-1);
				}
			} else {
				// Clicks in this column stay blocked until the refill settles.
				can_click[i] = 0;
				// num_pass is the number destroyed, e.g. 3 matches plus the target leaves 3
				// animals, so num_pass is 4.
				int num_pass = count - objs[i].Count;
				for (int j = 0; j < count - num_pass; j++) {
					// Survivors keep their color and position (type 6) and glide to rows 0 upward;
					// the new row 0 becomes the target.
					objs[i][j].Init(new Vector3(pos_x[i], pos_y[j], 0), i, j, 6);
				}
				for (int j = 0; j < num_pass; j++) {
					MyObj3 temp = (Instantiate(perf_animal) as GameObject).AddComponent<MyObj3>();
					objs[i].Add(temp);
					// Color is set before Init because type 6 leaves it unchanged.
					temp.color = Random.Range(1, 6);
					temp.Init(new Vector3(pos_x[i], pos_y[count - num_pass + j], 0), i, count - num_pass + j, 6);
					temp.t.position = new Vector3(temp.tagpoint.x, vec_screen_to_world.y - 0.3f, 0);
					yield return new WaitForSeconds(0.2f);
				}

				// Selection state is reset before CheckColor so the new target is judged fresh.
				objs_match[i].Clear();
				objs_selected[i].Clear();
				last_right_count[i] = 0;
				CheckColor(i);

				// The wait scales with new spawns, e.g. 4 new animals wait a further 0.8 s.
				yield return new WaitForSeconds(num_pass / 5f);
				can_click[i] = 1;
			}
		}
	}
}
