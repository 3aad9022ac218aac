/*
 * Shows one grid cell as a sprite set chosen by its type: frame 1 is idle, frame 2 a short blink,
 * frame 0 the target look and frame 3 the chosen look. Init hides the cell by setting alpha 0 and
 * type Null. A destroy plays effect frames in reverse before returning to idle.
 */
using UnityEngine;
using System.Collections;

namespace game_pye
{
    public class PYE_Cube : MonoBehaviour
    {
        public CubeType type;
        public Transform t;

        private SpriteRenderer sr;
        private Sprite[] sprite;
        private Sprite[] effect;
        private bool beanimal;
        private bool animal;
        private int effectindex;

        void Awake()
        {
            t = transform;
            sr = GetComponent<SpriteRenderer>();
            Init();
        }

        void Start()
        {

        }

        void Update()
        {
            // Random.Range over ints excludes 300, so only 299 passes the check and an idle cell
            // starts a blink with a 1 in 300 chance per frame.
            if (beanimal && !animal && Random.Range(0, 300) > 298)
            {
                StarAnimal();
            }
        }

        //初始化
        public void Init()
        {
            sprite = null;
            effect = null;
            type = CubeType.Null;
            sr.color = new Color(1, 1, 1, 0);
            effectindex = -1;
            beanimal = false;
            StopAnimal();
        }

        //刷新
        public void Fresh(CubeType changetype, Sprite[] sprite, bool des)
        {
            this.sprite = sprite;
            sr.color = new Color(1, 1, 1, 1);
            if (des)
            {
                // The effect frames come from the type held before changetype is assigned at the
                // end of the method.
                effect = Resources.LoadAll<Sprite>("PYE/Effect/" + (int)type);
                DestroyAnimal();
            }
            else
            {
                sr.sprite = sprite[1];
                beanimal = true;
            }
            type = changetype;
        }

        //设置目标
        public void SetTarget()
        {
            StopAnimal();
            // Frame 0 needs a sprite set already given by Fresh; SetChoose needs at least four
            // frames.
            sr.sprite = sprite[0];
        }

        private void StopAnimal()
        {
            beanimal = false;
            animal = false;
            // The name-based StopCoroutine matches the name-based StartCoroutine in StarAnimal.
            StopCoroutine("Animal");
        }

        private void StarAnimal()
        {
            animal = true;
            StartCoroutine("Animal");
        }

        //设置所达到的目标
        public void SetChoose()
        {
            StopAnimal();
            sr.sprite = sprite[3];
        }

        //取消设置
        public void CancelChoose()
        {
            beanimal = true;
            sr.sprite = sprite[1];
        }

        //消除动画
        public void DestroyAnimal()
        {
            StopAnimal();
            beanimal = false;
            StartCoroutine("DesAnimal");
        }

        IEnumerator Animal()
        {
            sr.sprite = sprite[2];
            yield return new WaitForSeconds(0.2f);
            sr.sprite = sprite[1];
            yield return null;
            animal = false;
        }

        IEnumerator DesAnimal()
        {
            // Plays the frames from last to first at 0.05 seconds each, so eight frames take 0.4
            // seconds; an empty set goes straight back to idle.
            while (effectindex < effect.Length - 1)
            {
                effectindex++;
                sr.sprite = effect[effect.Length - 1 - effectindex];
                yield return new WaitForSeconds(0.05f);
            }
            effectindex = -1;
            sr.sprite = sprite[1];
            beanimal = true;
            yield return null;
        }
    }
}
