/*
 * A portal out of the arena. It works only with enough key level, a finished spawn and no living
 * enemies. At full black it closes and deactivates the wave spawner, saves coins and puts guns
 * away, then moves the player and camera to portalExit. InputBlock stays set until the fade
 * clears.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

public class TeleportExit : MonoBehaviour
{
    [SerializeField] private ScreenFader screenFader;
        
    [SerializeField] public Transform portalEnter;
    [SerializeField] public Transform portalExit;
    [SerializeField] public Transform playerTarget;
    [SerializeField] public Transform cameraTarget;
    [SerializeField] public float activationDistance;
    [SerializeField] private int needKeyLvL;

    [SerializeField] private Player player;
    [SerializeField] private WaveSpawner spawner;

    [SerializeField] private AudioClip teleportSound;

    private void Update()
    {
        if (Player.IsDead || Player.InputBlock) { return; }
        float distance = Vector2.Distance(portalEnter.position, playerTarget.position);
        if (distance > 3 * activationDistance)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Return) && CanTeleport())
        {
            if (distance <= activationDistance)
            { 
                StartCoroutine(TeleportRoutine());
            }
        }
    }

    private IEnumerator TeleportRoutine()
    {
        Player.InputBlock = true;
        // Unlike the entry portal, the short delay comes before the sound.
        yield return new WaitForSeconds(0.1f);
        SoundManager.Instance.PlaySound(teleportSound);
        yield return StartCoroutine(screenFader.FadeOutIn(() =>
        {
            // CloseUI sets reset, which keeps the spawner's Update from showing the call-wave
            // button until OpenUI clears it on the next entry.
            spawner.CloseUI();
            spawner.gameObject.SetActive(false);
            player.saveCoins = player.coins;
            player.CloseGuns();
            player.UpdateGunState();
            playerTarget.position = portalExit.position;
            cameraTarget.position = portalExit.position;
        }));
        Player.InputBlock = false;
        Debug.Log("finished teleporting");
    }

    private bool CanTeleport()
    {
        // Leaving mid-wave is blocked: all enemies must have spawned and aliveEnemies must be 0.
        if (player.keyLvL >= needKeyLvL && spawner.isSpawnFinished && spawner.aliveEnemies == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
