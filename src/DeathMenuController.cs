/*
 * Resets the level after the player dies. It hides the panel, destroys every Enemy-tagged object,
 * hides the listed UI, closes and deactivates each spawner, and starts the player's ReZeroPlayer
 * coroutine. ShowDeathScreen runs that reset directly.
 */
using UnityEngine;


public class DeathMenuController : MonoBehaviour
{
    [SerializeField] private GameObject deathPanel; // Сама панель смерти
    [SerializeField] public Transform respawnPoint; // Точка возрождения

    [SerializeField] private WaveSpawner[] spawners;
    [SerializeField] private GameObject[] uiInterface;
    
    public void ShowDeathScreen()
    {
        OnRespawnButton();
    }

    // Кнопка Возродиться
    public void OnRespawnButton()
    {
        deathPanel.SetActive(false);
        Debug.Log("start");
        
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject enemy in enemies)
        {
            Destroy(enemy);
        }
        Debug.Log("destroy enemy");

        foreach (GameObject ui in uiInterface)
        {
            ui.SetActive(false);
        }

        foreach (WaveSpawner spawner in spawners)
        {
            spawner.CloseUI();
            spawner.gameObject.SetActive(false);
        }
        
        Debug.Log("Start respawn");
        // The coroutine runs on this component, so it stops if this object is disabled or
        // destroyed.
        StartCoroutine(Player.Instance.ReZeroPlayer());
    }
}
