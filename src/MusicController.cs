/*
 * Each physics step, sets the music volume between 0.05 and 0.2 in proportion to the current
 * rating's share of the maximum rating.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    public RatingSystem ratingSystem;

    public AudioSource music;

    private void FixedUpdate()
    {
        // Lerp clamps its fraction to 0 to 1. A rating at half the maximum gives 0.125.
        music.volume = Mathf.Lerp(0.05f, 0.2f, RatingSystem.Rating / ratingSystem.GetMaxRating());
    }
}
