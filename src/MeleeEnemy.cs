/*
 * Melee enemy that deals damage at once, then plays a short lunge to the player's position and
 * back. It attacks when in range and its interval has passed. The timer works like the ranged
 * enemies': starting full allows an immediate first hit.
 */
using System.Collections;
using UnityEngine;

public class MeleeEnemy : Enemy
{
    private float timer;

    [SerializeField] private float timeBetweenAttacks;
    [SerializeField] private float attackSpeed;
    [SerializeField] private int damage;

    public override void Start()
    {
        base.Start();
        timer = timeBetweenAttacks;
    }

    public override void Update()
    {
        base.Update();
        
        if (isDead || Player.IsDead) return;
        
        timer += Time.deltaTime;
        if (CanAttack() && timeBetweenAttacks <= timer)
        {
            timer = 0;
            StartCoroutine("Attack");
        }
    }
    private IEnumerator Attack()
    {
        SoundManager.Instance.PlaySound(attackClip);
        // Damage lands before the lunge begins, whatever the lunge reaches.
        Player.Instance.TakeDamage(damage, 0);
        Vector2 originPos = transform.position;
        Vector2 playerPos = Player.Instance.transform.position;
        float percent = 0;
            
        while (percent < 1)
        {
            percent += Time.deltaTime * attackSpeed;
            // 4(p - p squared) is 0 at p = 0, 1 at p = 0.5 and 0 again at p = 1, so the enemy
            // reaches the player halfway. attackSpeed 2 makes the lunge take 0.5 seconds. A last p
            // above 1 gives a negative value, which Lerp clamps to the origin.
            float formula = (-Mathf.Pow(percent, 2) + percent) * 4;
            transform.position = Vector2.Lerp(originPos, playerPos, formula);
                
            yield return null;
        }
        
        yield return new WaitForSeconds(timeBetweenAttacks);
        
    }
}
