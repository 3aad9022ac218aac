/*
 * Shows one lamp of the Bulb game. SetType activates it with a type's sprite array, position and
 * light colour, and Init blanks it to the white sprite with the light off. Choose restores the
 * type's look after a correct press or shows sprite 2 after a mistake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game_blub
{
    public class Bulb_Sprite : MonoBehaviour
    {

        public Image image;
        public RectTransform rt;
        
        public Sprite white;
        private Sprite[] r_sp;
        public Image light;

        private Color c;


        private void Awake()
        {
        }

        public void SetType(Sprite[] sprite, Vector3 p, Color c)
        {
            gameObject.SetActive(true);
            r_sp = sprite;
            image.sprite = r_sp[0];
            rt.localPosition = p;
            light.gameObject.SetActive(true);
            this.c = c;
            light.color = this.c;
        }

        //静态
        public void Init()
        {
            image.sprite = this.white; 
            // Sets y to -24, whereas SetType and Choose use -25; Bulb adds 5 after calling this.
            rt.localPosition = new Vector3(rt.localPosition.x, -24f, 0f);
            light.gameObject.SetActive(false);
        }

        //选中
        public void Choose(bool r)
        {
            //正确
            if (r)
            {
                image.sprite = r_sp[0];
                rt.localPosition = new Vector3(rt.localPosition.x, -25f, 0f);
                light.gameObject.SetActive(true);
                light.color = c;
            }
            //错误
            else
            {
                image.sprite = r_sp[2];
            }

        }
    }

}
