/*
 * One animal in the Game03 grid, holding its target point, column, row and color 1 to 5. Once its
 * birth state ends it eases toward that point each frame. Clicks toggle selection and report to
 * the Game03 on the main camera, and ChangeColor asks that Game03 to recheck the column.
 */
using UnityEngine;
using System.Collections;

namespace cu_game03 {
	public class MyObj3 : MonoBehaviour {

		public Vector3 tagpoint;
		public int indexI;
		public int indexJ;
		public int color;

		public Transform t;

		public animState anim_state;

		private Animator myAnim;
		private Game03 mainCode;
		private float move_speed;

		void Awake() {
			t = transform;
			move_speed = 4;
			myAnim = GetComponent<Animator>();
			mainCode = Camera.main.GetComponent<Game03>();
		}

		void Start() {

		}

		/// <summary>
		/// Type 6 only retargets, keeping the current position and color; 1 to 5 place the animal
		/// at tagpoint and set its color.
		/// </summary>
		public void Init(Vector3 tagpoint, int indexI, int indexJ, int type) {
			if (type != 6) {
				t.position = tagpoint;
				color = type;
			}

			this.tagpoint = tagpoint;
			this.indexI = indexI;
			this.indexJ = indexJ;
			myAnim.SetInteger("type", color);
			StartCoroutine(waitBirth());
		}
		void Update() {
			// Movement is held during the birth animation, which waitBirth ends after 0.5 s.
			if (anim_state == animState.birth) {
				return;
			}
			t.position = Vector3.Lerp(t.position, tagpoint, Time.deltaTime * move_speed);
		}
		void OnMouseDown() {
			if (Time.timeScale != 0) {
				// Row 0 is the target and can never be selected; a click also needs Play state and
				// an unlocked column.
				if (indexJ == 0 || mainCode.gamestate != GameState.Play) {
					return;
				}
				if (mainCode.can_click[indexI] == 0) {
					return;
				}

				if (anim_state != animState.push) {
					anim_state = animState.push;
					myAnim.SetInteger("isPushed", 1);
					mainCode.AddSelectObj(indexI, indexJ);
				} else {
					anim_state = animState.shake;
					myAnim.SetInteger("isPushed", 0);
					mainCode.RemoveSelectObj(indexI, indexJ);
				}

			}

		}
		//色を変える。
		public void ChangeColor() {
			// Colors cycle 1 to 5, e.g. 5 wraps to 1; the CheckColor call may run this again until
			// the column has a match.
			if (color == 5) {
				color = 1;
			} else {
				color++;
			}

			myAnim.SetInteger("changeColor", color);
			mainCode.CheckColor(indexI);
		}
		private IEnumerator waitBirth() {
			if (anim_state == animState.birth) {
				yield return new WaitForSeconds(0.5f);
				anim_state = animState.shake;
				myAnim.SetInteger("isShake", 1);
			}
		}
	}
}
