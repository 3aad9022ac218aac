/*
 * Draws the current score and the best score as digit sprites on a row of sprite renderers. Awake
 * hides every renderer through ResetSprite and zeroes all three counters. Each frame Update moves
 * the shown score toward tagscore and then writes the digits from the last one backwards into the
 * renderers. The shown score's digits start at number[0], and the best score's digits start at
 * number[4].
 */
using UnityEngine;

namespace cu_ScoreShowing
{
    public class ScoreShowing : MonoBehaviour
    {
        /// <summary>
        /// 本次游戏目前的得分
        /// </summary>
        public int tagscore;
        /// <summary>
        /// 历史最高得分
        /// </summary>
        public int highest_score;
        /// <summary>
        /// 目前正在显示的得分
        /// </summary>
        private int showscore;
        /// <summary>
        /// 数字精灵数组
        /// </summary>
        public Sprite[] pic_score;
        /// <summary>
        /// plane上显示得分的8个位置（可增加）
        /// </summary>
        public SpriteRenderer[] number;

        void Awake()
        {
            ResetSprite();
            tagscore = 0;
            highest_score = 0;
            showscore = 0;
        }
        void Start()
        {

        }
        void Update()
        {
            /**将分数换成字符
             * i.index为第几位，tagscore.Substring将倒数开始的的第i位分离，
             * int.Parse（string）将字符转成int
             * 最后显示在对应位置
             * **/
            if (showscore < tagscore)
            {
                // The shown score climbs by 10 per frame and snaps to the target once the gap is
                // under 10. For example, going from 0 to 25 shows 10, then 20, then 25.
                if (tagscore - showscore < 10)
                {
                    showscore = tagscore;
                }
                else
                {
                    showscore += 10;
                }
            }
            string temp = showscore.ToString();
            for (int i = 0; i < temp.Length; i++)
            {
                number[i].enabled = true;
                // Renderer i gets the i-th digit counted from the right. For 305, number[0] shows
                // 5, number[1] shows 0 and number[2] shows 3. So pic_score must be ordered so that
                // index d is the sprite for digit d.
                number[i].sprite = pic_score[int.Parse(temp.Substring(temp.Length - i - 1, 1))];
            }

            temp = highest_score.ToString();
            for (int i = 0; i < temp.Length; i++)
            {
                // The best score uses the same right-to-left layout, shifted four renderers along,
                // so the shown score should stay within four digits.
                number[i + 4].enabled = true;
                number[i + 4].sprite = pic_score[int.Parse(temp.Substring(temp.Length - i - 1, 1))];
            }

        }

        public void ResetSprite()
        {
            foreach (SpriteRenderer item in number)
            {
                item.enabled = false;
            }
        }
    }
}
