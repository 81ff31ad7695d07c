/*
 * Controls the player: movement and dash input, poison ticks, damage and the health bar, showing
 * the gun objects chosen through the inherited inventory, and death and respawn. Other scripts
 * read the static Instance, and the static InputBlock and IsDead flags pause this script's input
 * handling. Dying plays a fading coroutine that ends on the death menu. ReZeroPlayer then restores
 * the player at the respawn point behind a screen fade. Respawn resets coins to saveCoins, so
 * SaveCoins marks the amount kept after a death.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using UnityEngine.UI;

public class Player : PlayerInventory
{
    [Header("Параметры игрока")]
    [SerializeField] private float speed;
    [SerializeField] private int health;
    [SerializeField] private GameObject Gun1;
    [SerializeField] private GameObject Gun2;
    [SerializeField] private GameObject Gun3;
    [SerializeField] public int poisonDamage = 2;
    /// <summary>
    /// Static and shared, so the shop and teleport scripts can block input for the single player.
    /// </summary>
    public static bool InputBlock = false;
    private int _maxHealth;
    private Rigidbody2D _rigidbody;
    private Vector2 _moveVelocity;
    private Animator _anim;
    private SpriteRenderer _spRenderer;
    [SerializeField] private TextMeshProUGUI PlayTimeText;


    /// <summary>
    /// Assigned in Awake, so other scripts can read it safely from their own Start.
    /// </summary>
    public static Player Instance;
    public static bool IsDead;
    [SerializeField] private GameObject hitEffect;

    [SerializeField] private float dashForce;
    [SerializeField] private float timeBetweenDashes;
    [SerializeField] private float dashTime;
    private float _dashTimer;
    public bool isDashing = false;
    private Vector2 _moveInput;

    [Header("Звуки")]
    [SerializeField] public AudioClip shootClip;
    [Header("Звуки")]
    [SerializeField] public AudioClip hitClip;
    [Header("Звуки")]
    [SerializeField] public AudioClip deathClip;
    [Header("Звуки")]
    [SerializeField] public AudioClip dashClip;
    [SerializeField] private AudioClip[] footStepClips;
    private AudioSource audioSource;

    [Header("UI данные")]
    [SerializeField] private Slider healthSlider;
    [SerializeField] private Slider dashSlider;
    [SerializeField] private TextMeshProUGUI coinText;
    [SerializeField] private DeathMenuController menuController;
    [SerializeField] private ScreenFader screenFader;

    [SerializeField] public GameObject poisonEffect;

    /// <summary>
    /// Remaining poison ticks; an isBat Bullet sets it to 3.
    /// </summary>
    [SerializeField] public int cntPoisonDamage = 0;
    /// <summary>
    /// Seconds since the last poison tick, or since Bullet reset it when poisoning began.
    /// </summary>
    public float poisonTimer = 0f;

    void Awake()
    {
        Instance = this;
        // Stores the inspector value before any damage. The health ratio, full heals and
        // half-health respawns are all measured against it.
        _maxHealth = health;
    }
    private void Start()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _anim = GetComponent<Animator>();
        _spRenderer = GetComponent<SpriteRenderer>();
        audioSource = GetComponent<AudioSource>();
        UpdateHealthBar();
        CoinState(0);
    }
    void Update()
    {
        
        if (InputBlock || IsDead) { return; }

        poisonTimer += Time.deltaTime;

        // One tick every 2 seconds. With a count of 3 and poisonDamage 2, the player loses 6
        // health over about 6 seconds. Poison passes typeDamage 1, so dash immunity does not block
        // it.
        if (poisonTimer >= 2 && cntPoisonDamage > 0)
        {
            cntPoisonDamage -= 1;
            TakeDamage(poisonDamage, 1);
            poisonTimer = 0f;
        }

        HandleGunInput();
        UpdateGunState();

        // The cooldown only fills once a dash is bought. At level 0 the timer stays at 0, the
        // slider stays empty, and the dash key check below needs the timer to reach
        // timeBetweenDashes.
        if (dashLvL > 0)
        {
            _dashTimer += Time.deltaTime;
        }
        dashSlider.value = _dashTimer / timeBetweenDashes;

        if (Input.GetKeyDown(KeyCode.LeftShift) && _dashTimer >= timeBetweenDashes)
        {
            ActivateDash();
            _dashTimer = 0f;
        }

        // Time.time is scaled time, so the shown play time stops while the shop sets timeScale to
        // 0.
        PlayTimeText.text = Mathf.Round(Time.time).ToString();
    }

    private void Dash()
    {
        // Pushes the player toward the last movement input on every physics step while isDashing
        // is set. With zero input there is no push.
        _rigidbody.AddForce(_moveInput * Time.fixedDeltaTime * dashForce*1000f);
    }
    private void ActivateDash()
    {
        isDashing = true;
        SoundManager.Instance.PlaySound(dashClip);
        // isDashing stays true for dashTime seconds; during that window FixedUpdate calls Dash on
        // every step.
        Invoke(nameof(DeactivateDash), dashTime);
    }
    private void DeactivateDash()
    {
        isDashing = false;

    }
    float timerHP = 0;
    void FixedUpdate()
    {
        timerHP += Time.fixedDeltaTime;

        // timerHP is not reset here, so after 5 seconds the bar refreshes on every physics step,
        // even while dead or blocked.
        if(timerHP > 5f)
        {
            UpdateHealthBar();
        }

        if (InputBlock || IsDead) { return; }

        Move();
        
        if (isDashing)
        {
            Dash();
        }
    }

    void Move()
    {
        _moveInput = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));

        if(_moveInput != Vector2.zero)
        {
            // A new random footstep plays only when the source is idle, so steps never overlap.
            if (!audioSource.isPlaying)
            {
                audioSource.clip = footStepClips[Random.Range(0, footStepClips.Length)];
                audioSource.Play();
            }
            _anim.SetBool("Run", true);
        }
        else
        {
            _anim.SetBool("Run", false);
        }
        
        ScalePlayer(_moveInput.x);
        // Normalizing keeps diagonals from being faster: input (1,1) becomes about (0.707,0.707)
        // times speed.
        _moveVelocity = _moveInput.normalized * speed;
        _rigidbody.MovePosition(_rigidbody.position + _moveVelocity * Time.fixedDeltaTime);
    }

    void ScalePlayer(float x)
    {
        // The int cast truncates, so only full-strength horizontal input flips the sprite. Zero
        // input keeps the current facing.
        if ((int)x == 1)
        {
            _spRenderer.flipX = false;
        }
        else if ((int)x == -1)
        {
            _spRenderer.flipX = true;
        }
    }

    /// <summary>
    /// typeDamage 1 is poison: no hit sound, camera shake or dash immunity. Any other value is a
    /// hit, which is ignored while dashing at dash level 2.
    /// </summary>
    public void TakeDamage(int damage, int typeDamage = 0)
    {
        if (typeDamage == 1)
        {
            health = Mathf.Max(0, health - damage);
            Instantiate(poisonEffect, transform.position, Quaternion.identity);
        }
        else
        {
            if (dashLvL >= 2 && isDashing) { return; }
            SoundManager.Instance.PlaySound(hitClip);
            health = Mathf.Max(0, health - damage);
            Instantiate(hitEffect, transform.position, Quaternion.identity);
            CameraFollow.instance.TriggerShake();
        }
        UpdateHealthBar();

        // Health is clamped at 0 above, so this equality catches every lethal hit; a player who is
        // already dying is not killed again.
        if (health == 0 && !IsDead)
        {
            Dead();
        }
    }
    public void Dead()
    {
        StartCoroutine(KillPlayer());
    }
    /// <summary>
    /// Lowers alpha by 0.1 every 0.07 seconds. From alpha 1 that takes about 10 steps, roughly 0.7
    /// seconds, before the death screen appears. IsDead is set first, so input stops during the
    /// fade.
    /// </summary>
    IEnumerator KillPlayer()
    {
        SoundManager.Instance.PlaySound(deathClip);
        
        health = 0;
        UpdateHealthBar();

        IsDead = true;
        // CloseGuns sets nowGun to 0, so UpdateGunState then hides all three guns.
        CloseGuns();
        UpdateGunState();
        while (_spRenderer.color.a > 0)
        {
            var alpha = _spRenderer.color.a;
            _spRenderer.color = new Color(_spRenderer.color.r, _spRenderer.color.g, _spRenderer.color.b, alpha - 0.1f);
            yield return new WaitForSeconds(0.07f);
        }
        menuController.ShowDeathScreen();
    }
    /// <summary>
    /// The state reset runs while the screen is fully black, which holds for 1 second. (_maxHealth
    /// + 1)/2 rounds up: a maximum of 5 respawns with 3.
    /// </summary>
    public IEnumerator ReZeroPlayer()
    {
        yield return StartCoroutine(screenFader.FadeOutIn(() =>
        {
            health = (_maxHealth + 1)/2;
            UpdateHealthBar();
            // Coins gained after the last save are lost here.
            coins = saveCoins;
            coinText.text = coins.ToString();
            _spRenderer.color = new Color(_spRenderer.color.r, _spRenderer.color.g, _spRenderer.color.b, 1);
            _spRenderer.gameObject.SetActive(true);
            IsDead = false;
            cntPoisonDamage = 0;
            InputBlock = false;
            isDashing = false;
            transform.position = menuController.respawnPoint.position;
            CameraFollow.instance.transform.position = menuController.respawnPoint.position;
        }, 1f));
    }

    public void UpdateHealthBar()
    {
        // The cast keeps integer division from turning every partial value into 0.
        healthSlider.value = (float)health/_maxHealth;
    }
    void HandleGunInput()
    {
        // A number key selects a gun only once it is unlocked; key 0 always holsters.
        if (canUseGun1 && Input.GetKeyDown(KeyCode.Alpha1))
        {
            nowGun = 1;
        }
        if (canUseGun2 && Input.GetKeyDown(KeyCode.Alpha2))
        {
            nowGun = 2;
        }
        if (canUseGun3 && Input.GetKeyDown(KeyCode.Alpha3))
        {
            nowGun = 3;
        }
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            nowGun = 0;
        }
    }
    public void UpdateGunState()
    {
        // A gun shows only if it is both selected and unlocked, so selecting a locked gun shows
        // nothing.
        Gun1.SetActive(nowGun == 1 && canUseGun1);
        Gun2.SetActive(nowGun == 2 && canUseGun2);
        Gun3.SetActive(nowGun == 3 && canUseGun3);
        if(nowGun == 0)
        {
            Gun1.SetActive(false);
            Gun2.SetActive(false);
            Gun3.SetActive(false);
        }
    }
    public void SaveCoins()
    {
        saveCoins = coins;
    }
    public void Heal()
    {
        health = _maxHealth;
        UpdateHealthBar();
    }
    /// <summary>
    /// Takes a signed change. A price passed as a negative is subtracted, and UpdCoins keeps the
    /// total from going below 0.
    /// </summary>
    public void CoinState(int cntCoins = 0)
    {
        UpdCoins(cntCoins);
        coinText.text = coins.ToString();
    }
}
