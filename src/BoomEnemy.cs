/*
 * Exploding enemy: as soon as the base class allows an attack, it damages every Player collider
 * within attackRadius on the whatIsPlayer layers. It then spawns the explosion prefab and dies.
 */
using UnityEngine;

public class BoomEnemy : Enemy
{
    [SerializeField] private float attackRadius;
    [SerializeField] private LayerMask whatIsPlayer;
    [SerializeField] private int damage;
    [SerializeField] private GameObject boomPrefab;
    
    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
        
        if (isDead || Player.IsDead) return;
        
        if (CanAttack())
        {
            BoomAttack();
        }
    }
    private void BoomAttack()
    {
        SoundManager.Instance.PlaySound(attackClip);
        // Only colliders on the whatIsPlayer layers are returned, and each is hit once per blast.
        Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, attackRadius, whatIsPlayer);
        
        foreach (var player in hits)
        {
           
            player?.GetComponent<Player>()?.TakeDamage(damage, 0);
        }
        
        Instantiate(boomPrefab,transform.position,Quaternion.identity);
        // Death sets isDead, so Update returns from the next frame and the blast happens only
        // once.
        Death();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position,attackRadius);
    }
}
