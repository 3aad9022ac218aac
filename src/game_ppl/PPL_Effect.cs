/*
 * Plays a one-shot dust animation from a sprite array given by the caller. It steps from the last
 * frame toward the first every 0.02 s, then destroys its own object, so each instance serves one
 * effect.
 */
using UnityEngine;
using System.Collections;
namespace game_ppl
{
    public class PPL_Effect : MonoBehaviour
    {
        public Transform t;
        /// <summary>
        /// 精灵渲染
        /// </summary>
        private SpriteRenderer sr;
        private int index;

        void Awake()
        {
            t = transform;
            sr = GetComponent<SpriteRenderer>();
            t.gameObject.SetActive(false);
        }

        /// <summary>
        /// 设置尘土飞扬动画
        /// </summary>
        public void SetEffect(Sprite[] s)
        {
            t.gameObject.SetActive(true);
            // index starts at the last entry of s on each call, so that frame is shown first.
            index = s.Length - 1;
            sr.sprite = s[index];
            StartCoroutine(EffectAnimal(s));
        }

        /// <summary>
        /// 尘土飞扬动画
        /// </summary>
        private IEnumerator EffectAnimal(Sprite[] s)
        {
            while (index > 0)
            {
                yield return new WaitForSeconds(0.02f);
                sr.sprite = s[index];
                index--;
            }
            yield return null;
            Destroy(gameObject);
        }
    }
}
