/*
 * A portal into the arena. Pressing Return within activationDistance, with keyLvL at least
 * needKeyLvL, fades the screen and moves the player and camera to portalExit. At full black it
 * enables and resets the wave spawner, saves coins and gives back guns. InputBlock stays set for
 * the whole routine, which also stops this Update from starting a second teleport.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class TeleportEnter : MonoBehaviour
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
    [SerializeField] private GameObject status;

    [SerializeField] private AudioClip teleportSound;

    private void Update()
    {
        if (Player.IsDead || Player.InputBlock) { return; }
        float distance = Vector2.Distance(portalEnter.position, playerTarget.position);
        // Beyond three times the activation distance the key check is skipped. Between one and
        // three times, Return is read but nothing starts.
        if (distance > 3*activationDistance)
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
        Debug.Log("starting teleport");
        
        SoundManager.Instance.PlaySound(teleportSound);
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(screenFader.FadeOutIn(() =>
        {
            spawner.gameObject.SetActive(true);
            spawner.OpenUI();
            // Saving here means a death inside the arena restores the coins held on entry.
            player.saveCoins = player.coins;
            player.OpenGuns();
            player.UpdateGunState();
            playerTarget.position = portalExit.position;
            // The camera target moves with the player, so the view jumps rather than panning
            // across.
            cameraTarget.position = portalExit.position;
        }));
        
        // Input returns only after the fade back in has finished.
        Player.InputBlock = false;
        Debug.Log("finished teleporting");
    }

    private bool CanTeleport()
    {
        if(player.keyLvL >= needKeyLvL)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
