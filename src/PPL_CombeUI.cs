/*
 * Shows the same digit-sprite combo counter as CombeUI, but also hides itself once 2 seconds pass
 * without a new count. SetNum resets the timer that Update advances.
 */
using UnityEngine;
using UnityEngine.UI;

public class PPL_CombeUI : MonoBehaviour
{
    public Sprite[] num;
    public Image o_one, t_one, t_two;
    private float showtime;

    // Use this for initialization
    void Awake()
    {
        gameObject.SetActive(false);
        o_one.color = new Color(1, 1, 1, 0);
        t_one.color = new Color(1, 1, 1, 0);
        t_two.color = new Color(1, 1, 1, 0);
        showtime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // showtime grows only while the object is active. Once it passes 2 seconds the counter
        // hides and the timer restarts at zero.
        if(gameObject.activeSelf)
            showtime += Time.deltaTime;
        if (showtime > 2)
        {
            gameObject.SetActive(false);
            showtime = 0;
        }
    }

    public void SetNum(int num)
    {
        // Each new count restarts the 2-second display window, so the counter stays up 2 seconds
        // after the latest update.
        showtime = 0;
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
            // For example, 42 becomes "42": the first character picks t_two's sprite num[4] and
            // the second picks t_one's sprite num[2].
            string temp = num.ToString();
            t_two.sprite = this.num[int.Parse(temp.Substring(0, 1))];
            t_one.sprite = this.num[int.Parse(temp.Substring(1, 1))];
        }

    }
}
