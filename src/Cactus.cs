/*
 * Damages the player while they stand in the trigger. Entering starts a coroutine that hits at
 * once and then every damageInterval seconds, and leaving stops it. Staying 4 seconds with the
 * default 1.5 gives hits at 0, 1.5 and 3 seconds.
 */
using System.Collections;
using UnityEngine;

public class Cactus : MonoBehaviour
{
    [SerializeField] public int damage = 1;
    [SerializeField] public float damageInterval = 1.5f;

    private Coroutine _damageCoroutine;

    private void OnTriggerEnter2D(Collider2D other)
    {
        Player player = other.GetComponent<Player>();
        if (player != null && !Player.IsDead)
        {
            _damageCoroutine = StartCoroutine(DamageOverTime(player));
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (!Player.IsDead && other.GetComponent<Player>() != null)
        {
            if (_damageCoroutine != null)
            {
                StopCoroutine(_damageCoroutine);
                _damageCoroutine = null;
            }
        }
    }

    private IEnumerator DamageOverTime(Player player)
    {
        while (true)
        {
            player.TakeDamage(damage, 0);
            // The wait comes after the hit, so the first damage lands on the frame of entry.
            yield return new WaitForSeconds(damageInterval);
        }
    }
}
