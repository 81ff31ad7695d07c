/*
 * Ranged enemy that fires one bullet prefab toward the player at a fixed interval once base Enemy
 * movement puts it in attack range. The extra angle it adds to each shot is random. Update counts
 * time and calls Shoot, which aims shootPos and spawns the bullet with shootPos's rotation.
 */
using UnityEngine;

public class BatEnemy : Enemy
{
    private float timer;

    [SerializeField] private float timeBetweenAttacks;
    [SerializeField] private float attackSpeed;
    [SerializeField] private int damage;
    [SerializeField] private Transform shootPos;

    private Transform player;
    
    [SerializeField] private float minMagnitude;
    [SerializeField] private float maxMagnitude;
    [SerializeField] private GameObject bulletPrefab;

    public override void Start()
    {
        base.Start();
        // Starting the timer full lets the first shot fire as soon as CanAttack is true. The timer
        // keeps growing while out of range, so an enemy that waited a long time also shoots at
        // once.
        timer = timeBetweenAttacks;
        player = Player.Instance.transform; // Используем Transform вместо Vector2
    }

    public override void Update()
    {
        base.Update();
        
        if (isDead || Player.IsDead) return;
        
        timer += Time.deltaTime;
        if (CanAttack() && timeBetweenAttacks <= timer)
        {
            timer = 0;
            Shoot();
        }
    }

    private void Shoot()
    {
        SoundManager.Instance.PlaySound(attackClip);
        // Atan2 turns the offset into an angle about Z; a player straight above gives 90 degrees.
        Vector2 direction = player.position - transform.position;
        // Вычисляем угол в градусах
        Quaternion rot = Quaternion.AngleAxis(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg, Vector3.forward);
        
        // The spread is an angle in degrees around the aim, the same in every direction.
        rot *= Quaternion.AngleAxis(Random.Range(minMagnitude, maxMagnitude), Vector3.forward);
        
        // The bullet copies this rotation, so its facing includes the random extra angle between
        // minMagnitude and maxMagnitude.
        shootPos.rotation = rot;
        Instantiate(bulletPrefab, shootPos.position, shootPos.rotation);
    }
}
