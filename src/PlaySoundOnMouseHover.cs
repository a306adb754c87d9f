/*
 * Plays the assigned clip on an AudioSource while the UI pointer is over this object and stops it
 * when the pointer leaves; the handlers run only when an EventSystem delivers pointer events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlaySoundOnMouseHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private AudioSource audioSource; // Источник звука
    [SerializeField] private AudioClip hoverSound;    // Звук при наведении
    [SerializeField] private bool loopSound = true;   // Зацикливать ли звук

    // Событие входа курсора
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (audioSource != null && hoverSound != null)
        {
            audioSource.clip = hoverSound;
            // With looping on, the clip repeats until OnPointerExit stops it.
            audioSource.loop = loopSound;
            audioSource.Play();
        }
    }

    // Событие выхода курсора
    public void OnPointerExit(PointerEventData eventData)
    {
        if (audioSource != null && audioSource.isPlaying)
        {
            audioSource.Stop();
        }
    }
}
