/*
 * Shows a combo count with the digit sprites in num. Counts 1 to 9 use the single image o_one, and
 * 10 to 99 use the pair t_two and t_one. A count of zero deactivates the whole object, and unused
 * images are hidden with alpha 0 rather than disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CombeUI : MonoBehaviour
{
    public Sprite[] num;
    public Image o_one, t_one, t_two;

    void Awake()
    {
        gameObject.SetActive(false);
        o_one.color = new Color(1, 1, 1, 0);
        t_one.color = new Color(1, 1, 1, 0);
        t_two.color = new Color(1, 1, 1, 0);
    }
    /// <summary>
    /// 显示连击数
    /// </summary>
    public void SetNum(int num)
    {
        if (num > 99)
            num = 99;
        else if (num == 0)
            gameObject.SetActive(false);
        else if (num < 10)
        {
            gameObject.SetActive(true);
            o_one.color = new Color(1, 1, 1, 1);
            t_one.color = new Color(1, 1, 1, 0);
            t_two.color = new Color(1, 1, 1, 0);
            o_one.sprite = this.num[num];
        }
        else
        {
            gameObject.SetActive(true);
            o_one.color = new Color(1, 1, 1, 0);
            t_one.color = new Color(1, 1, 1, 1);
            t_two.color = new Color(1, 1, 1, 1);
            // The two-digit count is split through its string form. For example, 37 becomes "37",
            // so t_two shows num[3] and t_one shows num[7].
            string temp = num.ToString();
            t_two.sprite = this.num[int.Parse(temp.Substring(0, 1))];
            t_one.sprite = this.num[int.Parse(temp.Substring(1, 1))];
        }

    }
}
