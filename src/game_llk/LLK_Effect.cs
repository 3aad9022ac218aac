/*
 * Plays a short tinted dust animation where a cube was removed. StarAnimal colours the sprite by
 * cube type and starts EffectAnimal. EffectAnimal steps through the effect sheet from the last
 * frame toward the first and then hides the object. index persists between runs and is reset to
 * the last frame at the end of each one.
 */
using UnityEngine;
using System.Collections;

namespace game_llk
{
    public class LLK_Effect : MonoBehaviour
    {
        public Transform t;
        private SpriteRenderer sr;
        private Sprite[] sprite;
        private int index;
        void Awake()
        {
            t = transform;
            sr = GetComponent<SpriteRenderer>();
            sprite = Resources.LoadAll<Sprite>("LLK/Effect/effect");
            t.gameObject.SetActive(false);
            index = sprite.Length - 1;
            sr.sprite = sprite[index];
        }

        public void StarAnimal(CubeType type)
        {
            // Types without a case keep the tint from the previous run.
            switch (type)
            {
                case CubeType.Glass:
                    sr.color = new Color(0f, 0.5f, 1f, 1f);
                    break;
                case CubeType.Steel:
                    sr.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                    break;
                case CubeType.Cheese:
                    sr.color = new Color(1f, 0.9f, 0f, 1f);
                    break;
                case CubeType.Brick:
                    sr.color = new Color(1f, 0f, 0f, 1f);
                    break;
                case CubeType.Snow:
                    sr.color = new Color(1f, 1f, 1f, 1f);
                    break;
                case CubeType.Leaf:
                    sr.color = new Color(0f, 0.65f, 0f, 1f);
                    break;
            }
            t.gameObject.SetActive(true);
            StartCoroutine("EffectAnimal");
        }

        /// <summary>
        /// 尘土飞扬动画
        /// </summary>
        private IEnumerator EffectAnimal()
        {
            // With n frames this shows frames n-1 down to 1 at 0.02 s each. For example, 10 frames
            // take 9 * 0.02 = 0.18 s.
            while (index > 0)
            {
                yield return new WaitForSeconds(0.02f);
                sr.sprite = sprite[index];
                index--;
            }
            index = sprite.Length - 1;
            t.gameObject.SetActive(false);
            yield return null;
        }
    }
}
