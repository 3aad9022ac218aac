/*
 * An animal, model or bamboo sprite that eases toward its tagpoint every frame; Game04 places it
 * with Init and moves it by changing tagpoint. Releasing the mouse on a column animal turns its
 * column up or down through Game04.SetPos, and ChangeColor steps a model's color for InitGame.
 */
using UnityEngine;

namespace cu_game04
{
    public class MyObj4 : MonoBehaviour
    {
        private float speed = 10;
        public int color;
        public int index;
        public int parentIndex;
        private Vector3 lastPoint;
        public Transform t;
        public Vector3 tagpoint;
        public bool isModel;
        public Game04  game;
        void Awake()
        {
            t = transform;
            tagpoint = Vector3.zero;
            lastPoint = Vector3.zero;
            
            // This lookup supplies the state check in OnMouseUp; SetPos itself is called on the
            // Game04 found on the main camera.
            game = GameObject.Find("Game").GetComponent<Game04>();
            

        }

        void Update()
        {
            // Covers deltaTime*10 of the remaining distance each frame, about a sixth at 60 fps,
            // so motion slows near the target and stops while the time scale is 0.
            t.position = Vector3.Lerp(t.position, tagpoint, Time.deltaTime * speed);
        }
        public void Init(Vector3 tagpoint, int index, int color, int indexP, bool ismodel)
        {
            transform.position = tagpoint;
            this.tagpoint = tagpoint;
            // -1 is used for the bamboo: only its position is set.
            if(index == -1)
            {
                return;
            }

            this.index = index;
            this.color = color;
            this.parentIndex = indexP;
            this.isModel = ismodel;
            if (ismodel)
            {
                transform.localScale = new Vector3(0.2f, 0.18f, 0);
                
            }
        }
        void OnMouseDown()
        {
            lastPoint = Input.mousePosition;
        }
        void OnMouseUp()
        {
            if (isModel&&game.gamestate ==GameState.Play)
            {
                return;
            }            
            // A higher converted release point turns the column up (1); anything else, including
            // no movement, turns it down (0).
            if (Camera.main.WorldToScreenPoint(Input.mousePosition).y > Camera.main.WorldToScreenPoint(lastPoint).y)
            {
                Camera.main.GetComponent<Game04>().SetPos(1, parentIndex);
            }
            else
            {
                Camera.main.GetComponent<Game04>().SetPos(0, parentIndex);
            }
        }
        //改变动物里模特表情时使用
        public void ChangeColor()
        {
            // Colors run 1 to 5 and 5 wraps to 1.
            if (color == 5)
            {
                color = 1;
            }
            else
            {
                color++;
            }
        }
    }
}
