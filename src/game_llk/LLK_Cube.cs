/*
 * Holds one grid cell's type and draws it with a SpriteRenderer. It shows the Long sheet sprite
 * indexed by the type, or a rotated LinkLight piece while a route is drawn. Empty cells keep their
 * last sprite but are drawn at alpha 0.
 */
using UnityEngine;

namespace game_llk
{
    public class LLK_Cube : MonoBehaviour
    {
        public CubeType type;
        public Transform t;
        /// <summary>
        /// 精灵渲染
        /// </summary>
        private SpriteRenderer sr;
        private Sprite[] sprite;
        private Sprite[] line;

        void Awake()
        {
            t = transform;
            sr = GetComponent<SpriteRenderer>();
            sprite = Resources.LoadAll<Sprite>("LLK/Sprite/Long");
            line = Resources.LoadAll<Sprite>("LLK/Sprite/LinkLight");
            Init();
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void Init()
        {
            t.eulerAngles = new Vector3(0, 0, 0);
            type = CubeType.Null;
            SetColor();
        }

        public void Fresh(CubeType changetype)
        {
            t.eulerAngles = new Vector3(0, 0, 0);
            type = changetype;
            SetColor();
        }

        /// <summary>
        /// Replaces the type's look with a route piece and a Z rotation. Init or Fresh undo both by
        /// zeroing the angle and reapplying the type.
        /// </summary>
        public void SetLine(int index, int eular)
        {
            sr.sprite = line[index];
            t.eulerAngles = new Vector3(0, 0, eular);
            sr.color = new Color(1, 1, 1, 1);
        }

        private void SetColor()
        {
            if (type == CubeType.Null)
            {
                sr.color = new Color(1, 1, 1, 0);
            }
            else
            {
                // (int)type indexes the Long sheet, so each non-empty type needs a sprite at that
                // position.
                sr.sprite = sprite[(int)type];
                sr.color = new Color(1, 1, 1, 1);
            }
        }
    }
}
