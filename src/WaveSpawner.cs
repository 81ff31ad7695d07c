/*
 * Runs the arena waves. SpawnNewWave, triggered from the button, spawns a shuffled list of the
 * current wave's enemies at random spawn points, one at a time. Other scripts report the living
 * count through UpdateCounter. When that count reaches 0 after spawning, the wave index advances,
 * and after the last wave the NPC dialogue advances. While idle, Update shows the call-wave button
 * or the clear text and saves the player's coins. The teleport scripts read isSpawnFinished and
 * aliveEnemies and call OpenUI and CloseUI on entry and exit.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using TMPro;
using UnityEngine;

public class WaveSpawner : MonoBehaviour
{
    [Header("UI данные")]
    [SerializeField] private TextMeshProUGUI waveText;
    [SerializeField] private TextMeshProUGUI enemyCounterText;
    [SerializeField] public SpawnNextWaveButton callWaveButton;
    [SerializeField] public TextMeshProUGUI clearText;

    [Header("Параметры спавнера")]
    [SerializeField] private Enemy[] enemies;
    [SerializeField] private GameObject spawnParticle;
    [SerializeField] private Transform[] spawnPoints;

    [Header("Волны")]
    [SerializeField] private Wave[] waves;
    /// <summary>
    /// Delay between the wave starting and its first enemy appearing.
    /// </summary>
    [SerializeField] private float timeBeforeStartWave;
    
    [Header("Звуки")]
    [SerializeField] private AudioClip compliteWave;

    private Wave _currentWave;
    private int _currentWaveIndex;
    private Transform _player;

    public int aliveEnemies = 0;
    /// <summary>
    /// While true, Update does nothing, so no button or clear text appears.
    /// </summary>
    public bool reset = false;
    /// <summary>
    /// Starts true so that an idle arena counts as cleared.
    /// </summary>
    public bool isSpawnFinished = true;

    void Start()
    {
        _player = Player.Instance.transform;
    }

    public void SpawnNewWave()
    {
        if (_currentWaveIndex == waves.Length)
        {
            Debug.LogError("кнопка нажалась после всех волн");
        }
        callWaveButton.gameObject.SetActive(false);
        Debug.Log("spawning new wave");
        StartCoroutine(CallNextWave());
    }

    IEnumerator CallNextWave()
    {
        waveText.text = $"Волна {_currentWaveIndex + 1}";
        // Shows the count from before this wave's enemies spawn.
        enemyCounterText.text = $"Врагов {aliveEnemies}";
        waveText.gameObject.SetActive(true);
        enemyCounterText.gameObject.SetActive(true);
        yield return SpawnWave(_currentWaveIndex);
    }

    IEnumerator SpawnWave(int waveIndex)
    {
        // While false, Update shows no button and UpdateCounter does not advance the wave, even if
        // every enemy spawned so far has died.
        isSpawnFinished = false;
        _currentWave = waves[waveIndex];

        List<int> enemiesIndexes = new List<int>();

        // countEnemies holds one count per enemy type, from 0 to 3. For example {2,1,0,0} becomes
        // [0,0,1] before shuffling.
        for(int i = 0; i < 4; i++)
        {
            for(int j = 0; j < _currentWave.countEnemies[i]; j++)
            {
                enemiesIndexes.Add(i);
            }
        }
        ShuffleEnemies(enemiesIndexes);
        yield return new WaitForSeconds(timeBeforeStartWave);
        for (int i = 0; i < enemiesIndexes.Count; i++)
        {
            // Stops once the player's object is destroyed; isSpawnFinished then stays false.
            if (!_player)
                yield break;

            var randomEnemy = enemies[enemiesIndexes[i]];
            // A spawn point is picked for each enemy, so points can repeat.
            var randomPoint = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)];
            Instantiate(spawnParticle, randomPoint.position, Quaternion.identity);
            Instantiate(randomEnemy, randomPoint.position, Quaternion.identity);
            
            yield return new WaitForSeconds(_currentWave.timeBetweenSpawns);
        }
        isSpawnFinished = true;
        // Re-reports the current count. If every spawned enemy is already dead, the wave completes
        // here.
        UpdateCounter(aliveEnemies);
    }

    private void Update()
    {
        if (reset) { return; }
        if (isSpawnFinished && aliveEnemies == 0 && !Player.IsDead)
        {
            if (_currentWaveIndex < waves.Length)
            {
                // Called every idle frame, so the saved coins match the amount held once the arena
                // is clear.
                Player.Instance.SaveCoins();
                callWaveButton.gameObject.SetActive(true);
                callWaveButton.UpdateUI(_currentWaveIndex);
            }
            else
            {
                Player.Instance.SaveCoins();
                clearText.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Receives the full current count, not a change; reaching 0 once the wave has finished
    /// spawning advances the wave index exactly once per call.
    /// </summary>
    public void UpdateCounter(int correctCntEnemies)
    {
        aliveEnemies = correctCntEnemies;
        // With 3 waves, clearing the last one raises the index to 3, which equals waves.Length.
        // That advances the dialogue, and Update shows the clear text.
        if (aliveEnemies == 0 && isSpawnFinished)
        {
            waveText.gameObject.SetActive(false);
            enemyCounterText.gameObject.SetActive(false);
            _currentWaveIndex++;
            SoundManager.Instance.PlaySound(compliteWave);
            if (_currentWaveIndex == waves.Length)
            {
                NPCDialogue.Instance.AdvanceStage();
            }
        }
        else
        {
            waveText.text = $"Волна {_currentWaveIndex + 1}";
            enemyCounterText.text = $"Врагов {aliveEnemies}";
        }
    }


    public void CloseUI()
    {
        reset = true;
        callWaveButton.gameObject.SetActive(false);
        clearText.gameObject.SetActive(false);
    }
    public void OpenUI()
    {
        // Treats the arena as empty, so Update shows the call-wave button on the next frame.
        reset = false;
        isSpawnFinished = true;
        aliveEnemies = 0;
    }

    /// <summary>
    /// A Fisher–Yates shuffle: working down from the last slot, each slot swaps with a random slot
    /// from 0 up to itself, which makes every order equally likely.
    /// </summary>
    public void ShuffleEnemies(List<int> enemiesIndexes)
    {
        System.Random rng = new System.Random();
        int n = enemiesIndexes.Count;

        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);

            int temp = enemiesIndexes[k];
            enemiesIndexes[k] = enemiesIndexes[n];
            enemiesIndexes[n] = temp;
        }
    }

    /// <summary>
    /// Serializable so waves can be edited in the inspector. countEnemies needs at least 4 entries
    /// for SpawnWave.
    /// </summary>
    [Serializable]
    public struct Wave
    {
        public int[] countEnemies;
        public float timeBetweenSpawns;
    }
}
