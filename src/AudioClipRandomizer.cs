/*
 * Whenever this component is disabled, it gives the referenced AudioSource a random clip from the
 * list, a random volume and a random pitch within the configured ranges.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioClipRandomizer : MonoBehaviour
{
    public AudioSource source;
    public List<AudioClip> audioClips;
    public float minPitch = 0.7f;
    public float maxPitch = 1f;
    public float minVolume = 0.1f;
    public float maxVolume = 0.2f;

    public void OnDisable()
    {
        // The integer Random.Range excludes its upper bound, so every index from 0 to Count - 1
        // can be picked.
        source.clip = audioClips[Random.Range(0, audioClips.Count)];
        source.volume = Random.Range(minVolume, maxVolume);
        source.pitch = Random.Range(minPitch, maxPitch);
    }
}
