/*
 * Shows a score and a one-second countdown on optional text fields and raises TimerEnded when the
 * countdown finishes. Setting Score refreshes its text. StartTimer replaces any running countdown,
 * so only the latest one can raise the event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class ShowController : MonoBehaviour
{
    public delegate void EventHandler();

    [SerializeField] private TextMeshProUGUI scoreText;
    [SerializeField] private TextMeshProUGUI timerText;

    private int score;
    private Coroutine timerRoutine;

    public int Score
    {
        get => score;
        set
        {
            score = value;
            UpdateScore(score);
        }
    }


    public event EventHandler TimerEnded;

    void UpdateScore(int count)
    {
        if (scoreText != null)
        {
            scoreText.text = count.ToString();
        }
    }

    void UpdateTimer(int seconds)
    {
        if (timerText != null)
        {
            timerText.text = seconds.ToString();
        }
    }

    IEnumerator TimerRoutine(int seconds)
    {
        // The count is decremented before it is displayed, so a 3-second timer shows 2, 1 and 0,
        // each for one second, before the event fires.
        while (seconds-- > 0)
        {
            UpdateTimer(seconds);
            yield return new WaitForSeconds(1f);
        }
        TimerEnded?.Invoke();
    }

    public void StartTimer(int seconds)
    {
        if (timerRoutine != null)
        {
            StopCoroutine(timerRoutine);
        }

        timerRoutine = StartCoroutine(TimerRoutine(seconds));
    }
    
    // Start is called before the first frame update
    void Start()
    {
        // The first countdown runs up to its first wait and shows 179; the second call then stops
        // it and starts the 90-second countdown.
        StartTimer(180);
        StartTimer(90);
    }
}
