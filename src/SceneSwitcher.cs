/*
 * Loads scenes in answer to static game events. The rating system's defeat or timer end loads
 * Records, Continue from the records loads MainMenu, and OnLevel1 loads Level1 when called.
 * Handlers are attached on enable and detached on disable.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneSwitcher : MonoBehaviour
{
    private void OnEnable()
    {
        RatingSystem.Defeat += OnRecords;
        RatingSystem.TimerEnd += OnRecords;
        RecordsSystem.Continue += OnMainMenu;
    }

    private void OnDisable()
    {
        RatingSystem.Defeat -= OnRecords;
        RatingSystem.TimerEnd -= OnRecords;
        RecordsSystem.Continue -= OnMainMenu;
    }

    public void OnLevel1()
    {
        SceneManager.LoadScene("Level1");
    }

    private void OnRecords()
    {
        SceneManager.LoadScene("Records");
    }

    private void OnMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
