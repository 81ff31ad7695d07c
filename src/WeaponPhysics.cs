using UnityEngine;

public class WeaponPhysics : MonoBehaviour
{
    [SerializeField] private Transform weaponSpriteTransform; // weaponSprite 연결
    [SerializeField] private Transform pivotPoint; // 회전 피벗 포인트 (보통 플레이어 위치)
    [SerializeField] private float rotationSpeed = 5f;

    private SpriteRenderer weaponSpriteRenderer; // weaponSprite의 SpriteRenderer

    void Start()
    {
        // weaponSprite가 설정되지 않았다면 자식에서 찾기
        if (weaponSpriteTransform == null)
        {
            weaponSpriteTransform = transform.Find("weaponSprite");
        }

        // weaponSprite의 SpriteRenderer 가져오기
        if (weaponSpriteTransform != null)
        {
            weaponSpriteRenderer = weaponSpriteTransform.GetComponent<SpriteRenderer>();
        }

        // pivotPoint가 null이면 자신을 피벗으로 사용
        if (pivotPoint == null)
        {
            pivotPoint = transform;
        }
    }

    void Update()
    {
        if(Player.InputBlock)
        {
            return;
        }

        HandleRotation();
    }

    void HandleRotation()
    {
        // 마우스 위치로 무기 회전
        if (Camera.main == null || weaponSpriteRenderer == null || pivotPoint == null)
            return;

        // The cast to Vector2 drops z, so the camera depth does not affect the direction.
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        
        // 피벗 위치에서 마우스까지의 방향
        Vector2 dir = (mousePos - (Vector2)pivotPoint.position);
        // Atan2 gives -180 to 180, so beyond ±90 the cursor is on the left.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

        // 무기 Y축 Flip (왼쪽을 바라볼 때 뒤집기)
        weaponSpriteRenderer.flipY = (angle > 90 || angle < -90);

        // 마우스 방향으로 부드럽게 회전
        Quaternion targetRot = Quaternion.AngleAxis(angle, Vector3.forward);
        // The weapon turns this fraction of the remaining angle each frame. At speed 5 and 60 fps
        // that is about 8%, and Slerp clamps anything above 1.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, rotationSpeed * Time.deltaTime);
    }
}
