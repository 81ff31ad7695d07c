/*
 * Turns the weapon toward the mouse each frame unless the player is dead. The sprite child is
 * flipped vertically when aiming left.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
    [SerializeField] private float rotationSpeed;
    private SpriteRenderer spRendererGunSprite;
    
    void Start()
    {
        // Needs a child named weaponSprite with a SpriteRenderer.
        spRendererGunSprite = transform.Find("weaponSprite").GetComponent<SpriteRenderer>();
    }
    
    void Update()
    {
        if (Player.IsDead)
        {
            return;
        }
        GunRotation();
    }

    private void GunRotation()
    {
        Vector2 direction = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        
        // Beyond plus or minus 90 degrees the aim points left, and without flipY the sprite would
        // show upside down.
        if (angle > 90 || angle < -90)
        {
            spRendererGunSprite.flipY = true;
        }
        else
        {
            spRendererGunSprite.flipY = false;
        }
        
        Quaternion rotGoal = Quaternion.AngleAxis(angle, Vector3.forward);
        // Slerp covers rotationSpeed times deltaTime of the remaining turn each frame, e.g. 10
        // times 0.016 = 0.16, easing into the aim.
        transform.rotation = Quaternion.Slerp(transform.rotation, rotGoal, rotationSpeed * Time.deltaTime);  
    }
}
