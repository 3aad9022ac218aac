/*
 * Base for a timed minigame scene: it holds the state, score, elapsed time and UI panels that
 * subclasses drive. A round starts with the ReadyGo coroutine, which shows the ready and go
 * prompts before switching the state to Play. It ends through Timeup or GameOver, which stop input
 * and music, play a short prompt and then hand the score and stored high score to EndScore.Show on
 * endUI. Subclasses call UpdateScoreSprite and UpdateTimeValue each frame to redraw the score
 * digits and the time bar.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

public class Game : MonoBehaviour
{
    private const int standard_width = 20;//游戏窗体的标准宽度 20
    private const int standard_height = 32;//游戏窗体的标准高度 32
	protected const int timelimit = 60;//总时间的数值
	public GameState gamestate;//游戏状态
    public float cur_time; //当前游戏时间
    public int score;//当前游戏分数
    public int showscore;
    public int coin; //当前的金币
    public Sprite[] number;
    public GameObject timevalue;
    public Rect timerect;
    public Vector3 timep,times;
    public GameObject[] score_num;
    public GameObject playUI;
    public GameObject pauseUI;
    public GameObject helpUI;
    public GameObject endUI;
    public GameObject errorUI;
	public GameObject ready,go, timeup, gameover, playarea;
    public AudioSource m_audio;
    public AudioClip ready_audio, go_audio;
    public Vector3 screenpoint,scale;

    public float scale_min;//最小的缩放系数
	public virtual void	Star()
	{
		helpUI.SetActive (false);
		playUI.GetComponent<GraphicRaycaster>().enabled = true;
		
	}
	public virtual void Pause(bool bepause)
	{
        if (bepause)
        {
            // A time scale of 0 stops Time.deltaTime-based progress and scaled WaitForSeconds, and
            // disabling the raycaster blocks clicks on the play UI while paused.
            Time.timeScale = 0;
            playUI.GetComponent<GraphicRaycaster>().enabled = false;
            gamestate = GameState.Pause;
        }
        else
        {
            Time.timeScale = 1F;
            playUI.GetComponent<GraphicRaycaster>().enabled = true;
            gamestate = GameState.Play;
        }
		pauseUI.SetActive (bepause);
	}
	public virtual void Replay()
	{

	}
    public virtual void Exit()
    {
        Application.LoadLevel(1);

    }
    public void UpdateScoreSprite()
    {

		if (showscore < score) 
		{
			// Moves the shown score at most 5 points per call, e.g. 0 toward 23 goes 5, 10, 15,
			// 20, 23.
			showscore += Mathf.Min(5,score - showscore);
			string str = showscore.ToString ();
			// Pads to six digits so 42 becomes 000042 and each slot has a digit to show.
			while (str.Length < 6)
			{
				str = "0" + str;
			}
			for (int i = 0; i < score_num.Length; i++)
			{
				
				score_num [i].GetComponent<Image> ().sprite = number [int.Parse (str.Substring (str.Length - 1 - i, 1))];
			}
		}
		else 
		{
			// Also runs when the two are equal, where the step is 0 and the digits are just
			// redrawn.
			showscore -= Mathf.Min(5,showscore - score);
			string str = showscore.ToString ();
			while (str.Length < 6)
			{
				str = "0" + str;
			}
			for (int i = 0; i < score_num.Length; i++)
			{
				
				score_num [i].GetComponent<Image> ().sprite = number [int.Parse (str.Substring (str.Length - 1 - i, 1))];
			}
		}
	   
    }
	public void UpdateTimeValue(float p)
	{
		// p is the fraction of time left; the bar is scaled on x only.
		timevalue.GetComponent<RectTransform > ().localScale = new Vector3 (p, 1, 1);
	}
	public void ProperScreen()
	{
		// Twice the corner's absolute coordinates serve as the visible width and height, compared
		// with the standard 20 by 32 so the play area is fitted by the smaller ratio.
		screenpoint = Camera.main.ScreenToWorldPoint (new Vector3(0,0,0));//左下角的世界坐标点
		scale = new Vector3 (Mathf.Abs (screenpoint.x * 2) / standard_width,Mathf.Abs (screenpoint.y * 2 / standard_height),1);//和标准槽宽度的比
		scale_min = Mathf.Min (scale.x, scale.y);//标准缩放比
		playarea.transform.localScale = new Vector3 (scale_min, scale_min, 1);

		float bottom = 80.5f * scale_min / 100;//下面文字部分距离底部距离
		float change = 919.5f * scale_min / 100;
		playarea.transform.position = new Vector3 (0,-Mathf.Abs (screenpoint.y) + bottom +change, 1);
	}
	public virtual void InitData()
	{
        gamestate = GameState.Begin;
        cur_time = 0;
        score = 0;
        showscore = 0;
		for (int i = 0; i < score_num.Length; i++)
		{
			
			score_num [i].GetComponent<Image> ().sprite = number [0];
		}
		
	}
	public void Timeup()
	{
		gamestate = GameState.Stop;
		m_audio.Stop ();
		playUI.GetComponent<GraphicRaycaster>().enabled = false;
		// The string form of StartCoroutine needs the name to match the coroutine method exactly.
		StartCoroutine( "TimeUpAnimal");
	}
	public void GameOver()
	{
		gamestate = GameState.Stop;
		m_audio.Stop ();
		playUI.GetComponent<GraphicRaycaster>().enabled = false;
		StartCoroutine( "GameOverAnimal");
	}
    public void ShowMenuButton()
    {
        endUI.GetComponent<EndScore>().ShowMenuButton();
        endUI.GetComponent<GraphicRaycaster>().enabled = true;
    }
    IEnumerator ReadyGo()
    { 
		ready.SetActive (true);
		if (StaticData.GetData ().Se) 
		{
			m_audio.PlayOneShot (ready_audio);
		}
		// The two prompts take 2.2 seconds of scaled time in total before the state becomes Play.
		yield return new WaitForSeconds (1.5f);
		ready.SetActive (false);
		go.SetActive (true);
		if (StaticData.GetData ().Se) 
		{
			m_audio.PlayOneShot (go_audio);
		}
		yield return new WaitForSeconds (0.7f);
		go.SetActive (false);
		gamestate = GameState.Play;
        yield return null;
    } 
	
	IEnumerator TimeUpAnimal()
	{
		timeup.SetActive (true);
		yield return new WaitForSeconds (1.5f);
		timeup.SetActive (false);
		endUI.GetComponent<EndScore> ().Show (score, StaticData.GetData ().CurHighScore (),coin);
        ShowMenuButton();
        yield return null ;
	}
	IEnumerator GameOverAnimal()
	{
		gameover.SetActive (true);
		yield return new WaitForSeconds (1.5f);
		gameover.SetActive (false);
        endUI.GetComponent<EndScore>().Show(score, StaticData.GetData().CurHighScore(), coin);
        ShowMenuButton();
        yield return null;
	}
}
