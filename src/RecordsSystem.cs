/*
 * Runs the end-of-round results screen from the static values left by RatingSystem. Start shows
 * the win or defeat panel according to isWin. On its first use, ShowScore hides both panels and
 * plays the counting animations; once they finish, later calls raise the Continue event. The score
 * is the rounded audience value, and the best score is kept in PlayerPrefs under one key, which
 * only the win path updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class RecordsSystem : MonoBehaviour
{
    public delegate void ScoreShowingEvent();
    public static event ScoreShowingEvent Continue;

    public GameObject WinUI;
    public GameObject DefeatUI;

    public GameObject NewRecordEffect;
    
    public TextMeshProUGUI TimerRemainingText;
    public TextMeshProUGUI BestRecordText;
    public TextMeshProUGUI NewBestRecordText;
    public TextMeshProUGUI ScoreText;

    private bool scoreShowed;
    private bool waitForScoreAnim;
    
    public static int GetBestRecord()
    {
        // Returns 0 when no record is stored, and the display routines treat 0 as having no
        // record.
        if (PlayerPrefs.HasKey("BestRecord"))
        {
            return PlayerPrefs.GetInt("BestRecord");
        }

        return 0;
    }
    void Start()
    {
        if (RatingSystem.isWin)
        {
            WinUI.SetActive(true);
        }
        else
        {
            DefeatUI.SetActive(true);
        }
    }

    public void ShowScore()
    {
        WinUI.SetActive(false);
        DefeatUI.SetActive(false);
        // Calls made while the animation is still running only hide the panels, so the routines
        // cannot start twice.
        if (!scoreShowed && !waitForScoreAnim)
        {
            waitForScoreAnim = true;
            if (RatingSystem.isWin)
            {
                StartCoroutine(WinScoreCalculate());

            }
            else
            {

                StartCoroutine(DefeatScoreCalculate());
            }
        }
        else if (scoreShowed)
        {
            Continue?.Invoke();
        }
    }

    public void TestNumbers()
    {
        RatingSystem.isWin = false;
        RatingSystem.audience = 60;
        RatingSystem.timer = 110;
    }

    IEnumerator DefeatScoreCalculate()
    {
        // The defeat path also counts up the remaining time but never saves a record.
        var Score = Mathf.RoundToInt(RatingSystem.audience);
        var Record = GetBestRecord();

        TimerRemainingText.gameObject.SetActive(true);
        yield return TotalTimeAnimation(TimerRemainingText, RatingSystem.timer);
        
        yield return new WaitForSeconds(.5f);
        
        ScoreText.gameObject.SetActive(true);
        yield return TotalScoreAnimation(ScoreText, Score);

        yield return new WaitForSeconds(.5f);
        
        BestRecordText.gameObject.SetActive(true);
        if (Record > 0)
        {
            yield return TotalScoreAnimation(BestRecordText, Record);
        }
        else
        {
            BestRecordText.text = "Нет рекорда";
        }

        scoreShowed = true;
    }
    
    IEnumerator WinScoreCalculate()
    {
        var Score = Mathf.RoundToInt(RatingSystem.audience);
        var Record = GetBestRecord();
        
        ScoreText.gameObject.SetActive(true);
        yield return TotalScoreAnimation(ScoreText, Score);
        
        yield return new WaitForSeconds(.5f);
        
        BestRecordText.gameObject.SetActive(true);
        if (Record > 0)
        {
            yield return TotalScoreAnimation(BestRecordText, Record);
        }
        else
        {
            BestRecordText.text = "Нет рекорда";
        }
        
        yield return new WaitForSeconds(.5f);
        
        // A win saves the score only if it beats the stored record; with no stored record, Record
        // is 0, so any positive score is saved.
        if (Score > Record)
        {
            NewBestRecord(Score);
        }
        
        scoreShowed = true;
    }

    IEnumerator TotalScoreAnimation(TextMeshProUGUI text, int score)
    {
        // The step is score/100, so the count takes about 100 steps of 0.02 s, roughly 2 s
        // whatever the score; a score of 0 or below skips the loop and prints the score directly.
        for (float i = 0; i < score; i += score / 100f)
        {
            text.text = Mathf.RoundToInt(i).ToString();
            yield return new WaitForSeconds(.02f);
        }
        text.text = score.ToString();
    }

    IEnumerator TotalTimeAnimation(TextMeshProUGUI text, float time)
    {
        text.text = TimeSpan.FromSeconds(0).ToString(@"mm\:ss");

        // Counts up in 2-second steps every 0.05 s; with 110 s remaining that is 55 steps, about
        // 2.75 s, before the exact time is shown as minutes and seconds.
        for (float i = 0; i < time; i += 2)
        {
            text.text = TimeSpan.FromSeconds(i).ToString(@"mm\:ss");
            yield return new WaitForSeconds(.05f);
        }
        text.text = TimeSpan.FromSeconds(time).ToString(@"mm\:ss");
    }
    

    void NewBestRecord(int score)
    {
        NewRecordEffect.SetActive(true);
        PlayerPrefs.SetInt("BestRecord", score);
        NewBestRecordText.text = score.ToString();
    }
}
