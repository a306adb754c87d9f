/*
 * Refreshes the HUD every frame from RatingSystem's static values. It shows the rating as a
 * rounded percentage, the audience as a rounded number and the timer in mm:ss form. It also picks
 * one of five rating sprites according to which 20-point band the rounded rating falls in.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainGameUI : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI ratingText;

    [SerializeField]
    private TextMeshProUGUI audienceText;

    [SerializeField]
    private TextMeshProUGUI TimerText;

    [SerializeField]
    private Image ratingImage;
    [SerializeField]
    private List<Sprite> ratingSprites;
    
    
    private void Update()
    {
        var rating = Mathf.RoundToInt(RatingSystem.Rating);
        ratingText.text = $"{rating}%";
        audienceText.text = $"{Mathf.RoundToInt(RatingSystem.audience)}";

        // The mm part of the format is the minutes component of the TimeSpan, so whole hours are
        // not shown.
        TimerText.text = System.TimeSpan.FromSeconds(RatingSystem.timer).ToString(@"mm\:ss");
        
        // The bands are 20 or less, 21 to 40, 41 to 60, 61 to 80, and above 80. ratingSprites
        // needs at least five entries.
        if (rating <= 20)
        {
            ratingImage.sprite = ratingSprites[0];
        }
        else if (rating <= 40)
        {
            ratingImage.sprite = ratingSprites[1];
        }
        else if (rating <= 60)
        {
            ratingImage.sprite = ratingSprites[2];
        }
        else if (rating <= 80)
        {
            ratingImage.sprite = ratingSprites[3];
        }
        else
        {
            ratingImage.sprite = ratingSprites[4];
        }
    }
}
