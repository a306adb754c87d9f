// Plays one session as the engine and the player would: the scenes' frames, the clicks and the button presses.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// Holds the scene name printed last; Play compares it with the current scene before each frame, so
// the first frame of every newly loaded scene is printed once.
string shown = null;
Scenes.Register();
SceneManager.LoadScene("MainMenu");
Play(0.1f);
BestRecord();

Object.FindAnyObjectByType<WindowMovement>().ShowWindow();
Play(1f);
Console.WriteLine($"Settings window at y = {Object.FindAnyObjectByType<WindowMovement>().transform.position.y:F2}");
Object.FindAnyObjectByType<SliderController>().IncreaseByPercent();
var volume = Object.FindAnyObjectByType<VolumeSlider>();
volume.Get<AudioMixer>("audioMixer").GetFloat("MasterVolume", out var db);
Console.WriteLine($"Volume + : slider {volume.GetComponent<UnityEngine.UI.Slider>().value:F2}, mixer {db:F1} dB");
var hover = Object.FindAnyObjectByType<PlaySoundOnMouseHover>();
hover.OnPointerEnter(new PointerEventData());
Console.WriteLine($"Hover on Play: sound playing = {hover.GetComponent<AudioSource>().isPlaying}");
hover.OnPointerExit(new PointerEventData());
SceneManager.LoadScene("Comics");
Play(0.1f);

// Each pass waits 1.1 s (55 frames of 0.02 s), clicks, then runs one frame more. The loop ends
// once a click has moved the game out of Comics.
while (Host.scene == "Comics")
{
    Play(1.1f);
    Console.WriteLine($"Comics shows {Object.FindAnyObjectByType<Comics>().GetComponent<UnityEngine.UI.Image>().sprite.name}, click");
    Host.Click();
    Play(0.02f);
}

Level1Events.level1NPCDeathEvent += npc => Console.WriteLine($"[{Time.time,6:F1} s] {npc.state} NPC dies at ({npc.transform.position.x:F1}, {npc.transform.position.y:F1})");

// Up to 30000 frames. The until test runs before each frame, so play stops on the first frame when
// Level1 is no longer the scene.
Play(600f, () => Host.scene != "Level1");
Console.WriteLine(RatingSystem.isWin ? "Level won: the timer ran out" : "Level lost");

Play(0.1f);
var records = Object.FindAnyObjectByType<RecordsSystem>();
records.ShowScore();
Play(15f);
records.ShowScore();
Play(0.1f);
BestRecord();
return 0;

static void BestRecord()
{
    var best = Object.FindAnyObjectByType<MainMenuBestRecordUI>().BestRecordText;
    // Prints the text only while its own object is active.
    Console.WriteLine(best.gameObject.activeSelf ? best.text : "Best record hidden: none saved");
}

// Runs frames; prints the screen once a scene has started, and every 10 simulated seconds.
void Play(float seconds, Func<bool> until = null)
{
    // The frame count is seconds / 0.02, rounded: 1.1 s gives 55. A null until never ends the loop
    // early.
    for (var i = 0; i < Mathf.RoundToInt(seconds / Time.fixedDeltaTime) && !(until?.Invoke() ?? false); i++)
    {
        var loaded = Host.scene != shown;
        shown = Host.scene;
        Host.Step();
        // Time.time is the frame count × 0.02, so rounding it back recovers that count. Every
        // 500th frame, which is every 10 simulated seconds, is printed.
        if (loaded || Mathf.RoundToInt(Time.time / Time.fixedDeltaTime) % 500 == 0)
            Screen(shown);
    }
}

static void Screen(string scene)
{
    // Empty texts are dropped, so the line lists only labels that hold text.
    var texts = Object.FindObjectsByType<TextMeshProUGUI>(FindObjectsSortMode.None).Select(t => t.text).Where(t => t != "");
    Console.WriteLine($"[{Time.time,6:F1} s] {scene}: {string.Join(" | ", texts)}");
}
