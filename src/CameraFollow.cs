/*
 * Camera that eases toward a target clamped to a rectangle, or shakes for half a second after
 * TriggerShake. Both run in FixedUpdate. While shaking, following stops and the camera jitters
 * around the position saved when the shake began.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [SerializeField] private float minX;
    [SerializeField] private float maxX;
    [SerializeField] private float minY;
    [SerializeField] private float maxY;
    [SerializeField] private Transform target;
    [SerializeField] private float followSpeed;
    private Animator _animator;

    public static CameraFollow instance;

    // Параметры тряски
    private const float shakeDuration = 0.5f;
    private const float shakeMagnitude = 0.5f;
    private const float dampingSpeed = 1f;

    private float shakeTimeRemaining;
    private Vector3 initialPosition;

    private void Awake()
    {
        // Set in Awake so other scripts can call TriggerShake through instance from their Start
        // onward.
        instance = this;
    }

    public void Start()
    {
        _animator = GetComponent<Animator>();
    }

    public void FixedUpdate()
    {
        if (!target) return;

        // When not shaking, each step covers fixedDeltaTime times followSpeed of the gap, e.g.
        // 0.02 times 5 = 0.1, with z held at -10.
        if (shakeTimeRemaining > 0)
        {
            // Тряска камеры
            transform.localPosition = initialPosition + Random.insideUnitSphere * shakeMagnitude;
            // With dampingSpeed 1 the shake lasts shakeDuration, 0.5 seconds of fixed steps.
            shakeTimeRemaining -= Time.fixedDeltaTime * dampingSpeed;
        }
        else
        {
            // Обычное следование только по X и Y
            transform.position = Vector3.Lerp(
                transform.position,
                new Vector3(
                    Mathf.Clamp(target.position.x, minX, maxX),
                    Mathf.Clamp(target.position.y, minY, maxY),
                    -10
                ),
                Time.fixedDeltaTime * followSpeed
            );
        }
    }

    public void TriggerShake()
    {
        // Each call resaves the centre and restarts the full duration.
        initialPosition = transform.localPosition;
        shakeTimeRemaining = shakeDuration;
    }
}
