/*
 * A one-shot effect object that hides itself on Awake. SetEffect loads the frames for a piece type
 * and plays them from last to first at 0.05 seconds each, then hides the object again.
 */
using UnityEngine;
using System.Collections;

namespace game_pye
{
    public class PYE_Effect : MonoBehaviour
    {

        private Sprite[] effect;
        private int effectindex;
        private SpriteRenderer sr;
        private Transform t;

        void Awake()
        {
            t = transform;
            sr = GetComponent<SpriteRenderer>();
            gameObject.SetActive(false);
        }

        void Start()
        {
        }

        void Update()
        {
            
        }

        //设置特效
        public void SetEffect(CubeType changetype)
        {
            // Loads the frames, shows the object and plays them from the first step.
            effect = Resources.LoadAll<Sprite>("PYE/Effect/" + (int)changetype);
            effectindex = -1;
            // Activation has to come before StartCoroutine, because Unity will not start a
            // coroutine on an inactive object.
            gameObject.SetActive(true);
            StartCoroutine(EffectAnimal());
        }

        IEnumerator EffectAnimal()
        {
            while (effectindex < effect.Length - 1)
            {
                effectindex++;
                sr.sprite = effect[effect.Length - 1 - effectindex];
                yield return new WaitForSeconds(0.05f);
            }
            // Resetting the index and hiding the object lets a later SetEffect call reuse it.
            effectindex = -1;
            gameObject.SetActive(false);
            yield return null;
        }
    }
}
