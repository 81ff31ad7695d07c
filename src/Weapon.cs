/*
 * Spawns one bullet or an evenly spread fan of bullets from a shoot point on left-click, then
 * shows a random muzzle-flash sprite for a short time. A single timer gates firing: Update adds
 * frame time to it, and each shot resets it to zero. ForceShoot uses the same cooldown but skips
 * the mouse, input-block and player checks.
 */
using System.Collections;
using UnityEngine;

public class Weapon : MonoBehaviour
{
    [Header("Weapon Settings")]
    public GameObject bulletPrefab;
    public Transform shootPoint;
    
    public int bulletCount = 1;           // 발사할 총알 개수
    public float spreadAngle = 30f;       // 퍼지는 각도
    public float shootCooldown = 0.3f;    // 발사 입력을 받는 최소 간격
    
    [Header("Muzzle Flash")]
    public Sprite[] muzzleFlashSprites;   // 머즐 플래시 스프라이트들
    public SpriteRenderer muzzleFlashRenderer;  // 플래시를 표시할 Sprite Renderer
    public float muzzleFlashTime = 0.1f;  // 플래시가 보이는 시간

    private float _shootTimer = 0f;

    private void Start()
    {
        // Starting the timer at the full cooldown lets the first click fire at once.
        _shootTimer = shootCooldown;
        muzzleFlashRenderer.enabled = false;  // 시작할 때 플래시 숨기기
    }

    void Update()
    {
        // The timer advances before the input-block check, so the cooldown still elapses while
        // input is blocked.
        _shootTimer += Time.deltaTime;
        
        if (Player.InputBlock)
        {
            return;
        }
        
        if (Player.Instance.canChangeGun)
        {
            // GetMouseButtonDown is true only on the frame of the press, so holding the button
            // does not auto-fire.
            if (Input.GetMouseButtonDown(0) && _shootTimer >= shootCooldown)
            {
                Shoot();
                _shootTimer = 0;
            }
        }
    }

    void Shoot()
    {
        SoundManager.Instance.PlaySound(Player.Instance.shootClip);

        if (bulletCount <= 1)
        {
            // 기본 발사 (중심으로)
            Instantiate(bulletPrefab, shootPoint.position, shootPoint.rotation);
        }
        else
        {
            // 여러 방향으로 발사
            float angleStep = spreadAngle / (bulletCount - 1);
            float startAngle = -spreadAngle / 2;
            
            for (int i = 0; i < bulletCount; i++)
            {
                // With 3 bullets and a 30 degree spread, the step is 15 and the angles are -15, 0
                // and 15.
                float currentAngle = startAngle + (angleStep * i);
                // The extra Z rotation is applied in the shoot point's local frame.
                Quaternion bulletRotation = shootPoint.rotation * Quaternion.Euler(0, 0, currentAngle);
                
                Instantiate(bulletPrefab, shootPoint.position, bulletRotation);
            }
        }
        
        // 머즐 플래시 표시
        StartCoroutine(ShowMuzzleFlash());
    }
    
    private IEnumerator ShowMuzzleFlash()
    {
        if (muzzleFlashSprites.Length > 0 && muzzleFlashRenderer != null)
        {
            // 랜덤하게 스프라이트 선택
            muzzleFlashRenderer.enabled = true;
            muzzleFlashRenderer.sprite = muzzleFlashSprites[Random.Range(0, muzzleFlashSprites.Length)];
            
            yield return new WaitForSeconds(muzzleFlashTime);
            
            muzzleFlashRenderer.enabled = false;
        }
    }
    
    public void ForceShoot()
    {
        if (_shootTimer >= shootCooldown)
        {
            Shoot();
            _shootTimer = 0;
        }
    }
    
    public void ResetCooldown()
    {
        // Setting the timer to the full cooldown lets the next click or ForceShoot fire
        // immediately.
        _shootTimer = shootCooldown;
    }
}
