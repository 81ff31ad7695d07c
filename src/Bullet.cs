/*
 * A projectile that moves along its own right axis on every physics step and removes itself after
 * deathTime seconds. Walls destroy it. A Player bullet damages an Enemy, and an Enemy bullet
 * damages the Player, so the type field decides who it can hit. Enemy bullets marked isBat also
 * poison the player singleton.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField] private float deathTime;
    [SerializeField] private float speed;
    [SerializeField] private int bulletDamage;
    [SerializeField] private bool isBat;
    [SerializeField] private Type type;
    [System.Serializable]
    public enum Type
    {
        Player,
        Enemy
    }
    void Start()
    {
        // Death is scheduled once, at spawn, so the bullet's lifetime is fixed however far it
        // travels.
        Invoke("Death", deathTime);
    }

    void FixedUpdate()
    {
        // Translate works in local space by default, so the bullet's spawn rotation sets its
        // flight direction.
        transform.Translate(Vector3.right * Time.fixedDeltaTime * speed);
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Wall")
        {
            Death();
        }
        
        if(other.gameObject.tag == "Enemy" && type == Type.Player)
        {
            other.gameObject.GetComponent<Enemy>().TakeDamage(bulletDamage);
            Death();
        }
        
        if (other.gameObject.tag == "Player" && Type.Enemy == type)
        {
            if (isBat)
            {
                // The timer is reset only when no poison is active. A fresh poisoning therefore
                // waits a full interval before its first tick, while a repeat hit refreshes the
                // count to 3 without restarting the timer.
                if(Player.Instance.cntPoisonDamage == 0)
                {
                    Player.Instance.poisonTimer = 0f;
                }
                Player.Instance.cntPoisonDamage = 3;
            }    
            other.gameObject.GetComponent<Player>().TakeDamage(bulletDamage);
            Death();
        }
    }

    private void Death()
    {
        Destroy(gameObject);
    }

}
