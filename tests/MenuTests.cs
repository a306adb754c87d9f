/*
 * Loads the MainMenu scene and checks its UI: the best record line, the volume slider with its
 * mixer decibels and saved setting, the slider buttons, the settings window's glide, link opening
 * and the hover sound. A camera aspect component is also built by hand. MainMenu loads the scene
 * and steps once, so every test starts from components that have run a frame.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests : World
{
    private static void MainMenu()
    {
        Load("MainMenu");
        Host.Step();
    }

    private static float MixerDb()
    {
        // The decibels are read from the MasterVolume parameter of the mixer held in the slider's
        // audioMixer field.
        Find<VolumeSlider>().Get<AudioMixer>("audioMixer").GetFloat("MasterVolume", out var db);
        return db;
    }

    [Fact]
    public void Job1_BestRecordShownAboveZeroElseHidden()
    {
        MainMenu();
        Assert.False(Find<MainMenuBestRecordUI>().BestRecordText.gameObject.activeSelf);

        // With no saved record the line is hidden; after saving 42 and reloading it is shown with
        // the number.
        PlayerPrefs.SetInt("BestRecord", 42);
        MainMenu();
        var text = Find<MainMenuBestRecordUI>().BestRecordText;
        Assert.True(text.gameObject.activeSelf);
        Assert.Equal("Лучший счёт: 42", text.text);
    }

    [Fact]
    public void Job2_VolumeSliderSetsMixerDecibelsAndRestoresThemOnNextStart()
    {
        MainMenu();
        Find<Slider>().value = 0.25f;
        // Decibels are 20 times log10 of the value, so 0.25 gives about -12.04; after a reload the
        // slider and the mixer both come back with it.
        Assert.Equal(20 * MathF.Log10(0.25f), MixerDb(), 3);

        MainMenu();
        Assert.Equal(0.25f, Find<Slider>().value);
        Assert.Equal(20 * MathF.Log10(0.25f), MixerDb(), 3);
    }

    [Fact]
    public void VolumeAtOrBelowOneThousandthIsMinus80Decibels()
    {
        MainMenu();
        // 20 times log10 of 0.001 would be -60, yet -80 is expected in the mixer and in the saved
        // setting: at or below a thousandth the volume is pinned to -80.
        Find<Slider>().value = 0.001f;
        Assert.Equal(-80f, MixerDb());
        Assert.Equal(-80f, PlayerPrefs.GetFloat("Settings_MasterVolume"));
    }

    [Fact]
    public void Job3_SliderButtonsMoveByControlPercentWithinRange()
    {
        MainMenu();
        var slider = Find<Slider>();
        var buttons = Find<SliderController>();
        // From 0.5 each press moves the slider by 0.1, and presses stop at 1 and at 0 instead of
        // going past them.
        buttons.IncreaseByPercent();
        Assert.Equal(0.6f, slider.value, 4);
        buttons.DecreaseByPercent();
        buttons.DecreaseByPercent();
        Assert.Equal(0.4f, slider.value, 4);
        slider.value = 0.95f;
        buttons.IncreaseByPercent();
        Assert.Equal(1f, slider.value);
        slider.value = 0.05f;
        buttons.DecreaseByPercent();
        Assert.Equal(0f, slider.value);
    }

    [Fact]
    public void Job4_SettingsWindowGlidesToZeroAndBack()
    {
        MainMenu();
        var window = Find<WindowMovement>();
        // After 0.2 s the window is between 0.5 and 9.5, so it glides over several frames,
        // reaching 0 when shown and 10 when closed.
        window.ShowWindow();
        Host.Run(0.2f);
        Assert.InRange(window.transform.position.y, 0.5f, 9.5f);
        Host.Run(2f);
        Assert.Equal(0f, window.transform.position.y, 1);
        window.CloseWindow();
        Host.Run(2f);
        Assert.Equal(10f, window.transform.position.y, 1);
    }

    [Fact]
    public void Job5_LinkOpenerHandsTheUrlToOpenURL()
    {
        MainMenu();
        // The URL handed to OpenLink must reach OpenURL unchanged, as seen in the captured console
        // text.
        Assert.Contains("OpenURL: https://itch.io", Output(() => Find<LinkOpener>().OpenLink("https://itch.io")));
    }

    [Fact]
    public void Job6_HoverSoundPlaysWhilePointerIsOver()
    {
        MainMenu();
        var hover = Find<PlaySoundOnMouseHover>();
        var source = hover.GetComponent<AudioSource>();
        // Entering starts the Hover clip looping; leaving stops it.
        hover.OnPointerEnter(new PointerEventData());
        Assert.True(source.isPlaying);
        Assert.True(source.loop);
        Assert.Equal("Hover", source.clip.name);
        hover.OnPointerExit(new PointerEventData());
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void Job22_FixedAspectSetsTheCamerasAspect()
    {
        Camera camera = null;
        Host.Build(() =>
        {
            camera = Scenes.Make("Camera").AddComponent<Camera>();
            camera.aspect = 1f;
            // The component's aspect of 4/3 must replace the 1 set on the camera.
            camera.gameObject.AddComponent<FixedAspectRatio>().Set("aspect", 4f / 3);
        });
        Assert.Equal(4f / 3, camera.aspect);
    }
}
