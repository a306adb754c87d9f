/*
 * Drives Level1's rating system, the HUD and music that follow it, and the Records scene that ends
 * a level. Level loads the stage and lets a few frames run; by default it zeroes the rating's fall
 * speed and audience weight so the tests can set values and expect them back exactly. The static
 * fields of RatingSystem carry the rating, audience, timer and win flag from Level1 into Records,
 * and the tests set or read them directly. Record checks go through PlayerPrefs under the
 * BestRecord key.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RatingTests : World
{
    // Level1 after its first frames, NPCs on the stage, the rating held still unless a test lets it move.
    private static RatingSystem Level(bool still = true)
    {
        Level1(laser: false);
        Host.Run(0.04f);
        var rating = Find<RatingSystem>();
        // With both at zero, Rating set by a test does not drift between steps, so exact prices
        // and bands can be asserted.
        if (still)
            rating.ratingFallSpeed = rating.audiencePositiveWeight = 0;
        return rating;
    }

    [Fact]
    public void Job11_RatingFallsAudienceFollowsAndTimerCountsDown()
    {
        // After one second the rating reads 79, the timer 59 and the audience between 58 and 60.
        Level(still: false);
        Host.Run(1f);
        Assert.Equal(79f, RatingSystem.Rating, 1);
        Assert.InRange(RatingSystem.audience, 58f, 60f);
        Assert.Equal(59f, RatingSystem.timer, 1);
    }

    [Fact]
    public void Job11_KilledNpcsMoveRatingByTheirPriceOnceAndSpeakerReactsByKind()
    {
        var rating = Level();
        var npcs = FindAll<Level1NPC>();
        // The prices traced from 50: Normal adds 1 (51), Target adds 2 (53), Indulgence takes 1
        // (52) and Death changes nothing (52).
        RatingSystem.Rating = 50;
        npcs.First(n => n.state == NPCState.Normal).Kill();
        Assert.Equal(51f, RatingSystem.Rating);
        npcs.First(n => n.state == NPCState.Target).Kill();
        Assert.Equal(53f, RatingSystem.Rating);
        npcs.First(n => n.state == NPCState.Indulgence).Kill();
        Assert.Equal(52f, RatingSystem.Rating);
        npcs.First(n => n.state == NPCState.Death).Kill();
        Assert.Equal(52f, RatingSystem.Rating);

        Host.Run(0.3f);
        // Within 0.3 s the clouds must include a line from each of the three speaker reaction
        // lists.
        Assert.Contains(Clouds(), rating.speakerNormalReaction.Contains);
        Assert.Contains(Clouds(), rating.speakerTargetReaction.Contains);
        Assert.Contains(Clouds(), rating.speakerIndulgenceReaction.Contains);

        // 99.5 plus a target's 2 would be 101.5, but the rating is capped at 100.
        RatingSystem.Rating = 99.5f;
        npcs.Last(n => n.state == NPCState.Target).Kill();
        Host.Step();
        Assert.Equal(100f, RatingSystem.Rating);

        // The level loaded again: the rating system of the last one is gone and counts no more deaths.
        Level();
        // Only the new level's rating system may count this kill: 50 becomes 51 and not 52.
        RatingSystem.Rating = 50;
        FindAll<Level1NPC>().First(n => n.state == NPCState.Normal).Kill();
        Assert.Equal(51f, RatingSystem.Rating);
    }

    /// <summary>
    /// Each value maps to one band, so 20, 40, 60 and 80 belong to the lower band and 81 is the
    /// first perfect value; the run waits up to 5.1 s for a cloud.
    /// </summary>
    [Theory]
    [InlineData(20, nameof(RatingSystem.audienceBadReaction))]
    [InlineData(40, nameof(RatingSystem.audienceNormalReaction))]
    [InlineData(60, nameof(RatingSystem.audienceGoodReaction))]
    [InlineData(80, nameof(RatingSystem.audienceGreateReaction))]
    [InlineData(81, nameof(RatingSystem.audiencePerfectReaction))]
    public void Job11_AudienceReactsByRatingBand(float value, string band)
    {
        var rating = Level();
        RatingSystem.Rating = value;
        Host.Run(5.1f, () => Clouds().Any());
        Assert.Contains(Clouds().Single(), rating.Get<List<string>>(band));
    }

    [Theory]
    [InlineData("player")]
    [InlineData("rating")]
    [InlineData("audience")]
    public void Job11_Job15_DefeatEndsTheLevelIntoRecords(string cause)
    {
        Level();
        // Killing the player, a rating of 0 or an audience of 0 each end the level into Records
        // within one step, as a defeat.
        if (cause == "player")
            FindAll<Level1NPC>().Single(n => n.state == NPCState.Player).Kill();
        else if (cause == "rating")
            RatingSystem.Rating = 0;
        else
            RatingSystem.audience = 0;
        Host.Step();
        Assert.Equal("Records", Host.scene);
        Assert.False(RatingSystem.isWin);
    }

    [Fact]
    public void Job11_Job15_Job16_TimerEndIsAWinWhoseScoreBeatsTheRecordAndShowsInMainMenu()
    {
        PlayerPrefs.SetInt("BestRecord", 1);
        Level1(laser: false);
        // A one-second timer lets the level end within the two-second run.
        Find<RatingSystem>().Set("timerTime", 1f);
        Host.Run(2f, () => Host.scene == "Records");
        Assert.True(RatingSystem.isWin);
        Host.Step();
        var records = Find<RecordsSystem>();
        Assert.True(records.WinUI.activeSelf);
        // The first ShowScore hides the win panel; after 15 s the score is the rounded audience,
        // the old best of 1 is shown, the new record effect is on and the score is saved.
        records.ShowScore();
        Assert.False(records.WinUI.activeSelf);
        Host.Run(15f);
        var score = Mathf.RoundToInt(RatingSystem.audience);
        Assert.True(score > 1);
        Assert.Equal(score.ToString(), records.ScoreText.text);
        Assert.Equal("1", records.BestRecordText.text);
        Assert.True(records.NewRecordEffect.activeSelf);
        Assert.Equal(score, PlayerPrefs.GetInt("BestRecord"));

        // The second ShowScore leads to MainMenu, which then shows the saved score.
        records.ShowScore();
        Host.Run(0.04f);
        Assert.Equal("MainMenu", Host.scene);
        Assert.Equal($"Лучший счёт: {score}", Find<MainMenuBestRecordUI>().BestRecordText.text);
    }

    [Fact]
    public void Job16_DefeatCountsTimeLeftAndScoreWithNoRecordAndSavesNothing()
    {
        // The statics are set before Records loads, as a lost level would leave them.
        RatingSystem.isWin = false;
        RatingSystem.audience = 30;
        RatingSystem.timer = 20.4f;
        Load("Records");
        Host.Step();
        var records = Find<RecordsSystem>();
        Assert.True(records.DefeatUI.activeSelf);
        Assert.False(records.WinUI.activeSelf);
        records.ShowScore();
        Host.Run(10f);
        // 20.4 s left shows as 00:20 in minutes and seconds; a defeat shows no record and writes
        // no BestRecord key.
        Assert.Equal("00:20", records.TimerRemainingText.text);
        Assert.Equal("30", records.ScoreText.text);
        Assert.Equal("Нет рекорда", records.BestRecordText.text);
        Assert.False(records.NewRecordEffect.activeSelf);
        Assert.False(PlayerPrefs.HasKey("BestRecord"));
    }

    [Fact]
    public void Job16_WinNotAboveTheRecordKeepsIt()
    {
        // A win of 30 under a best of 1000 leaves both the text and the saved record at 1000.
        PlayerPrefs.SetInt("BestRecord", 1000);
        RatingSystem.isWin = true;
        RatingSystem.audience = 30;
        Load("Records");
        Host.Step();
        var records = Find<RecordsSystem>();
        records.ShowScore();
        Host.Run(15f);
        Assert.Equal("1000", records.BestRecordText.text);
        Assert.False(records.NewRecordEffect.activeSelf);
        Assert.Equal(1000, PlayerPrefs.GetInt("BestRecord"));
    }

    [Fact]
    public void Job13_HudShowsRatingAudienceTimerAndTheSpriteOfTheRatingBand()
    {
        Level();
        var hud = Find<MainGameUI>();
        RatingSystem.audience = 123.4f;
        RatingSystem.timer = 75.5f;
        // Sprites follow the same bands as the audience: 20 is sprite 1, 21 and 40 sprite 2, then
        // 3, 4 and 5 for 60, 80 and 81.
        foreach (var (value, sprite) in new[] { (20, 1), (21, 2), (40, 2), (60, 3), (80, 4), (81, 5) })
        {
            RatingSystem.Rating = value;
            Host.Step();
            Assert.Equal($"rating {sprite}", hud.Get<Image>("ratingImage").sprite.name);
        }
        // The rating shows with a percent sign, the audience 123.4 as "123", and the timer 75.5 as
        // "01:15".
        Assert.Equal("81%", hud.Get<TextMeshProUGUI>("ratingText").text);
        Assert.Equal("123", hud.Get<TextMeshProUGUI>("audienceText").text);
        Assert.Equal("01:15", hud.Get<TextMeshProUGUI>("TimerText").text);
    }

    [Fact]
    public void Job14_MusicVolumeFollowsRatingOverMaxRating()
    {
        Level();
        RatingSystem.Rating = 50;
        Host.Step();
        // A rating of 50 must give a music volume of 0.125.
        Assert.Equal(0.125f, Find<MusicController>().music.volume, 4);
    }
}
