/*
 * Reads the best score from RecordsSystem at scene start and shows it, or hides the text when the
 * score is zero or less.
 */
using UnityEngine;
using TMPro;

public class MainMenuBestRecordUI : MonoBehaviour
{
    public TextMeshProUGUI BestRecordText;

    // Start вызывается до первого кадра игры
    void Start()
    {
        int value = RecordsSystem.GetBestRecord();
        if (value > 0)
            BestRecordText.text = $"Лучший счёт: {value}";
        else
            BestRecordText.gameObject.SetActive(false);
    }
}
