/*
 * Shows a teleport hint when the player is within showDistance and their keyLvL reaches keyLVL. If
 * one of the named spawner objects exists, the hint waits until that spawner has finished and no
 * enemies are alive. wasShown is set only once the hint appears, so the check repeats every frame
 * until then. A dead player clears wasShown.
 */
using UnityEngine;

public class HintTriggerTeleport : MonoBehaviour
{
    public Transform player;         // Ссылка на игрока
    public GameObject hintUI;        // UI-пояснение (Canvas или Panel)
    [SerializeField] public int keyLVL;
    public float showDistance = 12f;  // Дистанция, при которой показывается UI
    [SerializeField] public KeyCode keyToShow = KeyCode.Return; // Клавиша, чтобы закрыть UI

    private bool isPlayerInRange;
    private bool wasShown;

    void Update()
    {
        if (Player.IsDead)
        {
            wasShown = false;
            return;
        }
        float distance = Vector3.Distance(transform.position, player.position);
        isPlayerInRange = distance <= showDistance;

        // Once shown on this visit the hint is not shown again until the player leaves range, and
        // the key hides it.
        if (isPlayerInRange)
        {
            
            // With keyLVL 2 and a player keyLvL of 1, nothing is shown and the key does nothing.
            if (Player.Instance.keyLvL >= keyLVL)
            {
                if (!hintUI.activeSelf && !wasShown)
                {
                    GameObject spawnerObj = null;

                    // Only the first found of SpawnerLoc1, SpawnerLoc2 and SpawnerLoc3 is checked,
                    // in that order. GameObject.Find sees only active objects, so a deactivated
                    // spawner counts as absent.
                    if (GameObject.Find("SpawnerLoc1") != null)
                        spawnerObj = GameObject.Find("SpawnerLoc1");
                    else if (GameObject.Find("SpawnerLoc2") != null)
                        spawnerObj = GameObject.Find("SpawnerLoc2");
                    else if (GameObject.Find("SpawnerLoc3") != null)
                        spawnerObj = GameObject.Find("SpawnerLoc3");

                    if (spawnerObj != null)
                    {
                        WaveSpawner spawner = spawnerObj.GetComponent<WaveSpawner>();
                        Debug.Log("spawner " + spawner.isSpawnFinished.ToString() + " " + spawner.aliveEnemies.ToString());
                        if (spawner.isSpawnFinished && spawner.aliveEnemies == 0)
                        {
                            hintUI.SetActive(true);
                            wasShown = true;
                        }
                    }
                    else
                    {
                        // With no spawner found, the hint appears at once.
                        hintUI.SetActive(true);
                        wasShown = true;
                    }
                }

                if (Input.GetKeyDown(keyToShow))
                {
                    hintUI.SetActive(false);
                    
                }
            }

        }

        if (!isPlayerInRange)
        {
            if (wasShown)
            {
                if (hintUI.activeSelf)
                {
                    hintUI.SetActive(false);
                }
                wasShown = false;
            }
        }
    }
}
