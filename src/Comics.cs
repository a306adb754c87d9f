using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Shows the sprites in order on this object's Image, advancing on a left click only once cooldown
/// seconds have passed since the last accepted click. A click on the last sprite loads level 1.
/// </summary>
public class Comics : MonoBehaviour
{
    // Параметры
    [Header("Изображения")]
    [SerializeField] private List<Sprite> images = new List<Sprite>(); // Список изображений для переключения
    [SerializeField] private float fadeDuration = 0.3f;                // Длительность плавного перехода
    [SerializeField] private float cooldown = 3f;                      // Задержка между click

    // Ссылки на компоненты
    [Header("UI")][SerializeField] private Image continueIndicatorImage;

    // Состояние
    private int currentIndex = 0;       // Текущий индекс изображения
    private Image displayImage;         // Компонент Image для отображения
    private Coroutine transitionCoroutine; // Ссылка на текущую корутину перехода

    /// <summary>
    /// Starts at 0, so the first click is accepted only after Time.time reaches cooldown.
    /// </summary>
    private float lastClickTime;

    private void Start()
    {
        // Получаем компонент Image и устанавливаем первое изображение
        displayImage = GetComponent<Image>();
        if (images.Count > 0)
        {
            displayImage.sprite = images[0];
        }
    }

    private void Update()
    {
        Color baseColor = continueIndicatorImage.color;
        // The indicator is fully opaque while clicks are accepted and hidden during the cooldown.
        if(Time.time - lastClickTime >= cooldown)
        {
            continueIndicatorImage.color = new Color(baseColor.r, baseColor.g, baseColor.b, 1f);

            if (Mouse.current != null && Mouse.current.leftButton.wasPressedThisFrame)
            {
                lastClickTime = Time.time;
                // Проверяем, есть ли следующее изображение
                if (currentIndex + 1 < images.Count)
                {
                    NextImage();
                }
                else
                {
                    // Reached on a click at the last sprite, or at once when the list is empty.
                    // Needs a SceneSwitcher in the scene.
                    FindAnyObjectByType<SceneSwitcher>().OnLevel1();
                }
            }
        }
        else
            continueIndicatorImage.color = new Color(baseColor.r, baseColor.g, baseColor.b, 0f);
    }

    // Метод для переключения к следующему изображению
    public void NextImage()
    {
        // Makes calls past the last sprite do nothing, so currentIndex stays a valid index.
        if (images.Count == 0 || images.Count == (currentIndex + 1))
            return;

        currentIndex++;
        ChangeImageWithFade(images[currentIndex]);
    }

    // Метод для переключения к предыдущему изображению
    public void PreviousImage()
    {
        if (images.Count == 0 || currentIndex == 0)
            return;

        currentIndex--;
        ChangeImageWithFade(images[currentIndex]);
    }

    // Метод для запуска плавного перехода
    private void ChangeImageWithFade(Sprite newSprite)
    {
        // Если уже есть активная корутина, останавливаем её
        if (transitionCoroutine != null)
            StopCoroutine(transitionCoroutine);

        // The running fade is stopped first so that two coroutines never write alpha at once. The
        // new fade restarts from full opacity.
        transitionCoroutine = StartCoroutine(FadeTransition(newSprite));
    }

    // Корутиня для анимации смены изображения
    private IEnumerator FadeTransition(Sprite newSprite)
    {
        // Сохраняем исходный цвет
        float elapsed = 0f;
        // Only rgb is kept. Alpha is forced to 1 at the end even if the Image started translucent.
        Color baseColor = displayImage.color;

        // Фаза 1: Уменьшение непрозрачности (fade-out)
        while (elapsed < fadeDuration / 2)
        {
            elapsed += Time.deltaTime;
            // Each half lasts fadeDuration / 2, for example 0.15 s at 0.3. The last frame can push
            // elapsed past that, and Lerp clamps t to 1. With fadeDuration 0, both loops are
            // skipped and the sprite swaps instantly.
            float alpha = Mathf.Lerp(1f, 0f, elapsed / (fadeDuration / 2));
            displayImage.color = new Color(baseColor.r, baseColor.g, baseColor.b, alpha);
            yield return null;
        }

        // Меняем изображение
        displayImage.sprite = newSprite;

        // Фаза 2: Увеличение непрозрачности (fade-in)
        elapsed = 0f;
        while (elapsed < fadeDuration / 2)
        {
            elapsed += Time.deltaTime;
            float alpha = Mathf.Lerp(0f, 1f, elapsed / (fadeDuration / 2));
            displayImage.color = new Color(baseColor.r, baseColor.g, baseColor.b, alpha);
            yield return null;
        }

        // Убедимся, что цвет точно совпадает с исходным
        displayImage.color = new Color(baseColor.r, baseColor.g, baseColor.b, 1f);

        // Завершаем корутину
        transitionCoroutine = null;
    }
}
