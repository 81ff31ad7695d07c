/*
 * Trigger that kills the player on contact: an object tagged Player gets Dead unless already dead.
 */
using UnityEngine;

public class DeadZone : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log(other.gameObject.name);
        if (other.CompareTag("Player")) {
            Player player = other.GetComponent<Player>();
            if (!Player.IsDead)
            {
                player.Dead();
            }
        }
    }
}
