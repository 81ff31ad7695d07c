/*
 * Base enemy behaviour shared by the melee, ranged, bat and exploding enemies. It keeps a band of
 * distance to the player, faces them, takes damage and fades out on death. FixedUpdate moves the
 * rigidbody toward or away from a randomly offset point near the player and sets canAttacking only
 * inside the band; subclasses read that through CanAttack. Death only flags the enemy and starts
 * the animation. The Destroy coroutine, once started, unregisters the sprite, fades it, pays coins
 * and removes the object.
 */
using UnityEngine;
using System;
using System.Collections;

public class Enemy : MonoBehaviour
{
    private Animator animator;

    [SerializeField] private float distanceRunToPlayer;
    [SerializeField] private float distanceRunOut;
    [SerializeField] private float speed;
    [SerializeField] private int health;
    [SerializeField] private int cntCoins;
    protected Player Player;
    [SerializeField] private GameObject hitEffect;
    private Vector3 addRandomPossition;
    private Rigidbody2D rigidbody;
    private SpriteRenderer spriteRenderer;

    protected bool isDead;

    private bool canAttacking;

    [Header("Звуки")]
    [SerializeField] private AudioClip hitClip;
    [Header("Звуки")]
    [SerializeField] private AudioClip deathClip;
    [SerializeField] protected AudioClip attackClip;
    
    public virtual void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        this.Player = Player.Instance;
        
        StartCoroutine("RandomMove");
        // EnemyOrderInLayerManager.Instance must already be set, which its Awake ensures before
        // any Start.
        EnemyOrderInLayerManager.Instance.Add(spriteRenderer);
    }

    public virtual void Update()
    {
        // Player here is the cached instance; Unity's null check also stops work once that object
        // is destroyed.
        if (isDead || !Player || !Player.Instance)
        {
            return; 
        }
        Scale(this.Player.transform.position);
    }

    private void FixedUpdate()
    {
        if (isDead)
        {
            return;
        }

        if (Player.IsDead)
        {
            animator.SetBool("Run", false);
            return;
        }

        // With distanceRunToPlayer 5 and distanceRunOut 2: at 6 it approaches, at 1 it backs off,
        // at 3 it stops and may attack. Distance is measured to the player itself, not to the
        // offset point.
        float distance = Vector2.Distance(transform.position, this.Player.transform.position);
        if (distance > distanceRunToPlayer)
        {
            Vector2 target = this.Player.transform.position + addRandomPossition;
            Vector2 newPos = Vector2.MoveTowards(rigidbody.position, target, speed * Time.fixedDeltaTime);
                    
            rigidbody.MovePosition(newPos);
            animator.SetBool("Run", true);
            canAttacking = false;
        }
        else if (distance < distanceRunOut)
        {
            Vector2 target = this.Player.transform.position + addRandomPossition;
            // A negative step makes MoveTowards move away from the target by speed per second.
            Vector2 newPos = Vector2.MoveTowards(rigidbody.position, target, -speed * Time.fixedDeltaTime);
                    
            rigidbody.MovePosition(newPos);
            animator.SetBool("Run", true);
            canAttacking = false;
        }
        else
        {
            animator.SetBool("Run", false);
            canAttacking = true;
        }
    }

    private IEnumerator RandomMove()
    {
        // Each axis falls within plus or minus distanceRunToPlayer; the z part is dropped when the
        // target becomes a Vector2.
        addRandomPossition =  new Vector3(UnityEngine.Random.Range(-distanceRunToPlayer, distanceRunToPlayer),
            UnityEngine.Random.Range(-distanceRunToPlayer, distanceRunToPlayer),
            UnityEngine.Random.Range(-distanceRunToPlayer, distanceRunToPlayer));
        
        yield return new WaitForSeconds(1.5f);
        
        // Each pass starts a fresh coroutine and then ends, so the offset changes every 1.5
        // seconds for the enemy's life.
        StartCoroutine(RandomMove());
    }
    
    public void TakeDamage(int damage)
    {
        SoundManager.Instance.PlaySound(hitClip);
        Instantiate(hitEffect, transform.position, Quaternion.identity);
        // Health is clamped at zero, and Death runs when it reaches zero; Death returns early on
        // later calls.
        health = Mathf.Max(0,health - damage);
        if (health == 0)
        {
            Death();
        }
        
    }

    private void Scale(Vector3 position)
    {
        if (position.x > transform.position.x)
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            // A 180 degree turn about Y mirrors the enemy to face left.
            transform.rotation = Quaternion.Euler(0, 180, 0);
        }
    }

    protected void Death()
    {
        if (isDead) return;
        // Setting isDead stops Update, FixedUpdate and CanAttack, so the body stays where it died.
        isDead = true;
        SoundManager.Instance.PlaySound(deathClip);
        animator.SetTrigger("Death");
       
    }

    void OnDestroy()
    {
        EnemyOrderInLayerManager.Instance.Remove(spriteRenderer);
    }
    
    public IEnumerator Destroy()
    {
        Debug.Log("start destroy enemy");
        // Unregistering here updates the enemy counter before the fade. When Unity later calls
        // OnDestroy, Remove finds nothing and the count is not sent again.
        OnDestroy();
        // Alpha drops by 0.1 every 0.1 seconds, so an opaque sprite fades in about ten steps,
        // roughly one second.
        while(spriteRenderer.color.a > 0f)
        {
            float alpha = spriteRenderer.color.a;
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha-0.1f);
            yield return new WaitForSeconds(0.1f);
        }
        
        // Coins are given only after the fade ends.
        Player.CoinState(cntCoins);
        
        Destroy(gameObject);
    }

    protected virtual bool CanAttack()
    {
        // Subclasses add their own timers on top of this; a dashing player suspends all attacks.
        return canAttacking && !isDead && !Player.IsDead && !this.Player.isDashing;
    }
}
