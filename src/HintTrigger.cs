using UnityEngine;

/// <summary>
/// Shows a hint once each time the player comes within showDistance. The key hides it, and the hint
/// can show again only after the player leaves range.
/// </summary>
public class HintTrigger : MonoBehaviour
{
    public Transform player;         // Ссылка на игрока
    public GameObject hintUI;        // UI-пояснение (Canvas или Panel)
    public float showDistance = 12f;  // Дистанция, при которой показывается UI
    [SerializeField] public KeyCode keyToShow = KeyCode.E; // Клавиша, чтобы закрыть UI

    private bool isPlayerInRange;
    private bool wasShown;

    void Update()
    {
        if (Player.IsDead)
        {
            // Clearing this on death lets the hint show again after respawn.
            wasShown = false;
            return;
        }
        float distance = Vector3.Distance(transform.position, player.position);
        isPlayerInRange = distance <= showDistance;

        if (isPlayerInRange)
        {
            // Игрок вошёл в радиус — показать UI, если не было закрыто
            if (!hintUI.activeSelf && !wasShown)
            {
                hintUI.SetActive(true);
                // Hiding it with the key does not bring it back on this visit.
                wasShown = true; // теперь ждём, чтобы закрыть
            }

            // Если нажали кнопку — закрыть UI
            if (Input.GetKeyDown(keyToShow))
            {
                hintUI.SetActive(false);
            }
        }
        else
        {
            // Игрок вышел — сбросить, чтобы при возвращении снова показывалось
            if (wasShown)
            {
                if (hintUI.activeSelf)
                {
                    hintUI.SetActive(false);
                }
                // Leaving range resets the flag, so the hint shows again on return.
                wasShown = false;
            }
        }
    }
}
