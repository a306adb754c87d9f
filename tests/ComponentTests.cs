/*
 * Runs single game components in scenes built by hand inside Host.Build, then drives them with
 * Host.Step and Host.Run and checks what they show or how they move after a known span of game
 * time. Each test declares its references as nulls, fills them inside the Build callback and only
 * reads them once Build has returned. Fields named by string are filled with Set inside that
 * callback, before any step runs.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Xunit;

public class ComponentTests : World
{
    [Fact]
    public void Job17_ShowControllerShowsScoreAndCountsTheTimerDownToItsEnd()
    {
        // These stay null until the Build callback assigns them, so no assert may come before
        // Build.
        ShowController show = null;
        TextMeshProUGUI score = null, timer = null;
        Host.Build(() =>
        {
            var go = Scenes.Make("Show");
            show = go.AddComponent<ShowController>()
                .Set("scoreText", score = Scenes.Text("", go.transform)).Set("timerText", timer = Scenes.Text("", go.transform));
        });
        show.Score = 7;
        Assert.Equal("7", score.text);
        // One step shows 89 and a further second shows 88, so the timer's text drops by one per
        // second of game time.
        Host.Step();
        Assert.Equal("89", timer.text);
        Host.Run(1f);
        Assert.Equal("88", timer.text);

        var ended = false;
        show.TimerEnded += () => ended = true;
        // StartTimer(2) restarts the count: at 1.9 s the text already reads 0 but TimerEnded has
        // not fired, and only the extra 0.2 s, which crosses 2 s, raises it.
        show.StartTimer(2);
        Host.Run(1.9f);
        Assert.Equal("0", timer.text);
        Assert.False(ended);
        Host.Run(0.2f);
        Assert.True(ended);
    }

    [Fact]
    public void Job18_BouncingTurnsBackAtTheCameraEdgeAndOffTriggersFasterAndRestartsAfterLeavingThroughTheTop()
    {
        Rigidbody2D ball = null, rocket = null;
        Host.Build(() =>
        {
            Scenes.Camera();
            // Gravity is off, so only Bouncing moves these bodies; the ball heads right and the
            // rocket heads up.
            ball = Body("Ball", new Vector2(1, 0));
            rocket = Body("Rocket", new Vector2(0, 1));
            rocket.transform.position = new Vector3(-5, 0);
            var wall = Scenes.Make("Wall", null, 3, 0).AddComponent<BoxCollider2D>();
            wall.isTrigger = true;
        });
        // Speed goes from the unit start direction to 15 on the turn, and the turn falls between x
        // 1.5 and 2.6, short of the trigger wall at x 3.
        Host.Run(1f, () => ball.linearVelocityX < 0);
        Assert.Equal(-15f, ball.linearVelocityX, 3);
        Assert.InRange(ball.transform.position.x, 1.5f, 2.6f);
        Host.Run(1f, () => ball.linearVelocityX > 0);
        Assert.Equal(15f, ball.linearVelocityX, 3);
        // The second turn happens only past x -8, at the camera's other side.
        Assert.True(ball.transform.position.x < -8f);

        // The rocket must pass y 7 going up and then come back below y 1 within 0.2 s, landing
        // between 0 and 0.25 while still moving up at 10.
        Host.Run(1f, () => rocket.transform.position.y > 7f);
        Host.Run(0.2f, () => rocket.transform.position.y < 1f);
        Assert.InRange(rocket.transform.position.y, 0f, 0.25f);
        Assert.Equal(10f, rocket.linearVelocityY, 3);
    }

    /// <summary>
    /// The collider lets the body meet other colliders; the start direction goes into Bouncing's
    /// startDirection field.
    /// </summary>
    private static Rigidbody2D Body(string name, Vector2 direction)
    {
        var go = Scenes.Make(name);
        var body = go.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Bouncing>().Set("startDirection", direction);
        return body;
    }

    [Fact]
    public void Job19_SpinningTurnsAroundItsPivot()
    {
        Transform spinner = null;
        // The spinner starts at (1, 0); after one second it is at (0, 1), a quarter turn
        // anticlockwise about the origin.
        Host.Build(() => spinner = Scenes.Make("Spinner", null, 1, 0).AddComponent<Spinning>().transform);
        Host.Run(1f);
        Assert.Equal(0f, spinner.position.x, 2);
        Assert.Equal(1f, spinner.position.y, 2);
    }

    [Fact]
    public void Job20_SpriteAnimatorCyclesFramesAndStopShowsTheFirst()
    {
        SpriteAnimator animator = null;
        SpriteRenderer sprite = null;
        Host.Build(() =>
        {
            var go = Scenes.Make("Animated");
            animator = go.AddComponent<SpriteAnimator>().Set("spriteRenderer", sprite = go.AddComponent<SpriteRenderer>());
            animator.animations = new List<SpriteAnimList> { new() { sprites = Scenes.Sprites("frame", 3), time = 0.1f } };
        });
        animator.StartAnimation(0);
        var frames = "";
        for (var i = 0; i < 4; i++)
        {
            // Substring(6) drops the "frame " prefix and leaves the number; each 0.12 s run is
            // longer than the 0.1 s frame time, so the frames read 1, 2, 3 and then wrap to 1.
            frames += sprite.sprite.name.Substring(6);
            Host.Run(0.12f);
        }
        Assert.Equal("1231", frames);
        animator.StopAnimation(0);
        // Once stopped, the animation stays on the first frame even after 0.3 s, longer than three
        // frame times.
        Host.Run(0.3f);
        Assert.Equal("frame 1", sprite.sprite.name);
    }

    [Fact]
    public void Job21_AudioClipRandomizerPicksClipVolumeAndPitchWithinRanges()
    {
        AudioClipRandomizer randomizer = null;
        Host.Build(() =>
        {
            randomizer = Scenes.Make("Sound").AddComponent<AudioClipRandomizer>();
            randomizer.source = randomizer.gameObject.AddComponent<AudioSource>();
            randomizer.audioClips = new List<AudioClip> { Scenes.Clip("a"), Scenes.Clip("b") };
        });
        // After deactivation the source must hold one of the two clips, a volume from 0.1 to 0.2
        // and a pitch from 0.7 to 1.
        randomizer.gameObject.SetActive(false);
        Assert.Contains(randomizer.source.clip, randomizer.audioClips);
        Assert.InRange(randomizer.source.volume, 0.1f, 0.2f);
        Assert.InRange(randomizer.source.pitch, 0.7f, 1f);
    }
}
