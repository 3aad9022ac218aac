/*
 * Shows the end-of-round score panel. Show saves a new best score through StaticData when the
 * round score beats it, draws the best score's digits into the first half of number_sprite and
 * starts a count-up. Update then raises the shown score each frame until it reaches the round
 * score, drawing its digits into the second half. Digits are written from the ones place upward,
 * one Image per digit.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndScore : MonoBehaviour
{
	public Sprite[] number_res;
	public GameObject[] number_sprite;
    public GameObject[] coin_sprite;
	public int tagscore;
	public int highest_score;
    public int coin;
    int showscore;
    int showcoin;
    bool begin;
    public AudioSource m_audio;
    public AudioClip coin_audio;
    public GameObject menubutton;
    public int addscore, addcoin;
	// Use this for initialization
    void Awake()
    {
        tagscore = 0;
        highest_score = 0;
        showscore = 0;
        showcoin= 0;
        addscore = 0;
        addcoin = 0;
        coin = 0;
        begin = false;
    }
    void Start()
    {
      
    }
	// Update is called once per frame
	void Update ()
    {
        if (begin)
        {
            if (showscore < tagscore)
            {
                // When the gap left is no larger than the step, it snaps to the target instead of
                // overshooting: with tagscore 1234 the step is 24, so after 51 frames showscore is
                // 1224 and the next frame sets 1234.
                if (tagscore - showscore <= addscore)
                {
                    showscore  = tagscore;
                }
                else
                {
                    showscore += addscore;
                }
            }
            //贴图片
            string scorestr = showscore.ToString();
            for (int i = 0; i < scorestr.Length; i++)
            {
                // Slot half+i gets the digit i places from the right, so 305 puts 5 in the first
                // slot of the second half.
                number_sprite[i + number_sprite.Length / 2].GetComponent<Image>().sprite = number_res[int.Parse(scorestr.Substring(scorestr.Length - i - 1, 1))];
            }
        }
	}
    public void Show(int tag,int high,int coin)
    {
		// Random.Range(0, 100) returns 0 to 99, so 85 of its 100 values call SpotSDK.ShowSpot.
		if (Random.Range (0, 100) < 85) 
		{
			SpotSDK.ShowSpot();
		}
        gameObject.SetActive(true);
        if (tag > high)
        {
            high = tag;
            StaticData.GetData().SetHighscore(tag);
        }
        this.tagscore = tag;
        this.highest_score = high;
        this.coin = coin;
        showscore = 0;
        showcoin = 0;
        // Makes the count-up take about 50 frames, at least one a frame.
        addscore = Mathf.Max(1, tag / 50);
        addcoin = 1;
        begin = true;
        string scorestr = this.highest_score.ToString();
        for (int i = 0; i < scorestr.Length; i++)
        {
           number_sprite[i].GetComponent<Image>().sprite = number_res[int.Parse(scorestr.Substring(scorestr.Length - i - 1, 1))];
        }
        ShowMenuButton();
    }
    public void ShowMenuButton()
    {
        menubutton.SetActive(true);
    }
   
}
