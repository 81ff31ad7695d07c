/*
 * The handler for the call-wave button. It finds the WaveSpawner and starts its next wave, and
 * labels the button with the wave number counted from 1.
 */
using UnityEngine;
using TMPro;

public class SpawnNextWaveButton : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI buttonText;

    public void OnNextWaveButtonPressed()
    {
        Debug.Log("Button pressed");
        // FindObjectOfType skips inactive objects by default, so nothing happens while the spawner
        // is deactivated.
        WaveSpawner spawner = Object.FindObjectOfType<WaveSpawner>();
        if (spawner != null)
        {
            Debug.Log("spawner found and call SpawnNextWave()");
            spawner.SpawnNewWave();
        }
    }
    public void UpdateUI(int waveIndex)
    {
        if (buttonText != null)
        {
            // Index 0 shows "Call wave 1".
            buttonText.text = $"Call wave {waveIndex + 1}";
        }
    }
}
