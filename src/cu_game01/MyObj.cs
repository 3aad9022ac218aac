/*
 * One animal piece in the two-column game, reused through SpriteManager's pool. Its state decides
 * how Update moves it each frame. Normal pieces fall, UnMovable pieces ease toward their tagpoint
 * in a column, Fly pieces ease to x = ±3, and die pieces are left to physics. A horizontal drag on
 * a falling piece switches it to a Fly state. When a moving piece's trigger touches an UnMovable
 * piece, SpriteManager.CheckColor inserts it into that column and runs the match check. destroy
 * recycles the piece 0.5 s later, and BaseInit resets it for the next use.
 */
using UnityEngine;
using System.Collections;

namespace cu_game01
{
    public class MyObj : MonoBehaviour
    {
        #region 信息变量区
        /// <summary>
        /// 兽类要移动到的目标点坐标
        /// </summary>
        public Vector3 tagpoint;
        /// <summary>
        /// 标记兽类在列表中的下标
        /// </summary>
        public int index;
        /// <summary>
        /// 此次兽的颜色
        /// </summary>
        public int color;
        /// <summary>
        /// 一个transform变量，性能优化
        /// </summary>
        public Transform t;
        public int move_speed;
        /// <summary>
        /// 兽类速度
        /// </summary>
        public float speed;
        /// <summary>
        /// 飞出的速度
        /// </summary>
        public float flySpeed;
        /// <summary>
        /// 目前兽类的状态 
        /// </summary>
        public Click_Type state;
        public Side_Type side;
        /// <summary>
        /// 是否是由落下在变成不可移动兽类
        /// </summary>
        public bool isFallingToUnmoveable;
        /// <summary>
        /// 最后一次位置，方便判断下一位置的和播放动画的整齐性
        /// </summary>
        Vector3 lastPoint;
        /// <summary>
        /// 是否已经碰到了不可移动的兽 
        /// </summary>
        bool isTrigered;
        SpriteManager spritemanager;
        #endregion

        // Update is called once per frame
        void Update()
        {
            // While the game is paused (timeScale 0) no piece moves, including Lerp steps that
            // would otherwise still run on a zero deltaTime.
            if (Time.timeScale == 0) return;
            switch (state)
            {
                case Click_Type.UnMovable:
                    /*
                     * 让兽移动到tagpoint处
                     */
                    t.position = Vector3.Lerp(t.position, tagpoint, Time.deltaTime * move_speed);
                    break;
                case Click_Type.Normal:
                    // A falling piece drops a fixed 0.05 units per frame rather than per second,
                    // so its fall speed follows the frame rate.
                    t.position -= new Vector3(0, speed, 0);
                    break;
                case Click_Type.Fly_Right:
                    /*
                     * Vectot3.Lerp 实现多维向量差值调整
                     */
                    t.position = Vector3.Lerp(t.position, new Vector3(3, t.position.y, 0), Time.deltaTime * flySpeed);
                    break;
                case Click_Type.Fly_Left:
                    t.position = Vector3.Lerp(t.position, new Vector3(-3, t.position.y, 0), Time.deltaTime * flySpeed);
                    break;
				case Click_Type.die:
					break;
            }

            // A falling piece that drops below y = -8 without landing is returned to the pool and
            // taken off the falling list. Flying pieces are not recycled here.
            if (t.position.y < -8f && state == Click_Type.Normal)
            {
                spritemanager.DeleteMyObj(this);
                spritemanager.RemoveFallingList(this);
            }
        }

        #region 自定义函数
        void Awake()
        {
            t = transform;
            move_speed = 10;
            speed = 0.05f;
            flySpeed = 10f;
            BaseInit();
        }
        /// <summary>
        /// BaseInit resets everything a reused piece may carry over: visibility, trigger flag,
        /// landing flag, state, animator parameters and collider radius. Awake calls it, and so
        /// does CreatMyObj each time a pooled piece is handed out again.
        /// </summary>
        public void BaseInit()
        {
            gameObject.SetActive(true);
            lastPoint = Vector3.zero;
            isTrigered = false;
            isFallingToUnmoveable = false;
            state = Click_Type.Normal;
            GetComponent<Animator>().SetInteger("falling", 0);
            GetComponent<Animator>().SetInteger("normal", 0);
            GetComponent<Animator>().SetInteger("fallingToFly", 0);
            GetComponent<Animator>().SetInteger("flyToNormal", 0);
            // SpriteManager widens a new falling piece's collider to 4.5, and CheckColor shrinks
            // it back to 2.5 once the piece lands.
            GetComponent<CircleCollider2D>().radius = 2.5f;
        }
        /// <summary>
        /// 初始化一个兽类
        /// </summary>
        /// <param name="tagpoint"></param>
        /// <param name="index"></param>
        /// <param name="type"></param>
        /// <param name="click_type"></param>
        public void Init(Vector3 tagpoint, int index, int type, Click_Type click_type, SpriteManager sm)
        {
            t.position = tagpoint;
            this.tagpoint = tagpoint;
            this.index = index;
            this.color = type;
            this.state = click_type;
            this.spritemanager = sm;

            // Gravity stays off while the piece is moved by hand. CheckTheColor sets it to 4 when
            // the piece is matched, so it can be flung away.
            this.rigidbody2D.gravityScale = 0;

            if (state == Click_Type.Normal)
            {
                GetComponent<Animator>().SetInteger("falling", color);
            }
            else if (state == Click_Type.UnMovable)
            {
                GetComponent<Animator>().SetInteger("normal", color);
            }
        }
        void OnMouseDown()
        {
            // The press position is the reference point that OnMouseDrag compares later pointer
            // positions against.
            lastPoint = Input.mousePosition;
        }

        void OnMouseDrag()
        {
            // Only a piece that is still falling can be swiped, and only while the manager is in
            // the Play state. The first such drag marks play as begun, which turns on match
            // scoring in SpriteManager.
            if (state != Click_Type.Normal) return;

            if (Camera.main.GetComponent<SpriteManager>().gamestate != GameState.Play) return;

            if (!Camera.main.GetComponent<SpriteManager>().is_begin_play)
            {
                Camera.main.GetComponent<SpriteManager>().is_begin_play = true;
            }

            // The horizontal gap between the current pointer and the press point, with both passed
            // through WorldToScreenPoint, must exceed 500 in either direction to count as a swipe.
            if (Camera.main.WorldToScreenPoint(Input.mousePosition).x - Camera.main.WorldToScreenPoint(lastPoint).x > 500)
            {
                state = Click_Type.Fly_Right;
                GetComponent<CircleCollider2D>().radius = 2.5f;
                // The x scale is mirrored so the piece faces right while flying right. The left
                // case keeps the falling piece's orientation.
                t.localScale = new Vector3(-t.localScale.x, t.localScale.y, t.localScale.z);
                GetComponent<Animator>().SetInteger("fallingToFly", 1);

            }
            else if (Camera.main.WorldToScreenPoint(Input.mousePosition).x - Camera.main.WorldToScreenPoint(lastPoint).x < -500)
            {
                state = Click_Type.Fly_Left;
                GetComponent<CircleCollider2D>().radius = 2.5f;
                GetComponent<Animator>().SetInteger("fallingToFly", 1);
            }
        }

        void OnTriggerEnter2D(Collider2D coll)
        {
            MyObj mo = coll.GetComponent<MyObj>();
            // isTrigered makes a piece join a column only once until BaseInit clears it. Pieces
            // that are already in a column or dying are ignored, and so is contact with anything
            // that is not an UnMovable piece.
            if (isTrigered) return;
            if (state == Click_Type.UnMovable || state == Click_Type.die) return;
            if (mo.state != Click_Type.UnMovable) return;

            // The side of the touched piece picks which column the moving piece is inserted into.
            Camera.main.GetComponent<SpriteManager>().CheckColor(this, mo, (int)mo.side);


            isTrigered = true;
        }

        public void destroy()
        {
            StartCoroutine(des());
        }

		/// <summary>
		/// The 0.5 s delay lets the physics fling from CheckTheColor play out before the piece is
		/// hidden and pooled.
		/// </summary>
		IEnumerator des() 
		{
			yield return new WaitForSeconds(0.5f);
			rigidbody2D.gravityScale = 0;
			spritemanager.RemoveFallingList(this);
            spritemanager.DeleteMyObj(this);
		}
        #endregion
    }
}
