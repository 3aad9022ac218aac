/*
 * One cube of the PPL game, drawn from a sprite array passed to Fresh. Entry 1 is the resting
 * frame, entry 2 the frame of the short animation, and entry 3 the falling frame. Once filled,
 * Update starts that animation at random, and it shows frame 2 for 0.2 s. Fall hands the cube to
 * 2D physics and destroys it two seconds later, while Init empties it and stops any running
 * animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace game_ppl
{
    public class PPL_Cube : MonoBehaviour
    {
        /// <summary>
        /// 格子种类
        /// </summary>
        public CubeType type;
        /// <summary>
        /// 方块在游戏场景中的位置
        /// </summary>
        public Transform t;
        /// <summary>
        /// 精灵渲染
        /// </summary>
        private SpriteRenderer sr;
        /// <summary>
        /// 毛动画精灵列表
        /// </summary>
        public Sprite[] sprite;

        /// <summary>
        /// beanimal enables the random animation, and animal marks one in progress so that another
        /// does not start over it.
        /// </summary>
        private bool beanimal;
        private bool animal;//正在执行毛动画

        void Awake()
        {
            t = transform;
            sr = GetComponent<SpriteRenderer>();
            Init();
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            // Integer Random.Range(0, 300) returns 0 to 299, so only 299 passes: a 1 in 300 chance
            // per frame.
            if (beanimal && !animal)
                if (UnityEngine.Random.Range(0, 300) > 298)
                    StarAnimal();
        }

        public void Init()
        {
            // After Init the sprite array is null, so Fall and the animation need a prior Fresh.
            sprite = null;
            type = CubeType.Null;
            sr.color = new Color(1, 1, 1, 0);
            StopAnimal();
            beanimal = false;
        }

        /// <summary>
        /// 执行毛动画
        /// </summary>
        private void StarAnimal()
        {
            animal = true;
            StartCoroutine("Animal");
        }

        /// <summary>
        /// 停止毛动画
        /// </summary>
        private void StopAnimal()
        {
            animal = false;
            StopCoroutine("Animal");
        }

        /// <summary>
        /// 刷新动画格子
        /// </summary>
        /// <param name="changetype"></param>
        public void Fresh(CubeType changetype, Sprite[] sprite)
        {
            // The array reference is kept as given. It needs at least two entries here and four
            // for Fall.
            this.sprite = sprite;
            sr.color = new Color(1, 1, 1, 1);
            sr.sprite = sprite[1];
            type = changetype;
            beanimal = true;
        }

        public void Fall()
        {
            // Turning off isKinematic lets gravity and collisions move the Rigidbody2D.
            rigidbody2D.isKinematic = false;
            sr.sprite = sprite[3];
            sr.color = new Color(1, 1, 1, 1);
            StartCoroutine(FallAnimal());
        }

        private System.Collections.IEnumerator FallAnimal()
        {
            yield return new WaitForSeconds(2f);
            UnityEngine.Object.Destroy(gameObject);
        }
        /// <summary>
        /// 毛动画
        /// </summary>
        /// <returns></returns>
        private System.Collections.IEnumerator Animal()
        {
            // The coroutine is started and stopped by name, so StopAnimal can cut it off before
            // frame 1 is restored.
            sr.sprite = sprite[2];
            yield return new WaitForSeconds(0.2f);
            sr.sprite = sprite[1];
            yield return null;
            animal = false;
        }
    }
}
