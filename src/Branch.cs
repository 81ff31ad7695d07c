using UnityEngine;

/// <summary>
/// Puts the branch sprite behind or in front of the player by comparing their Y positions, so the
/// player can walk past on either side.
/// </summary>
public class Branch : MonoBehaviour
{
    public Transform player; // Сюда вставляем объект игрока
    private SpriteRenderer sr;

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        // Если игрок ниже ветки по Y, ставим ветку за игрока
        if (Player.IsDead)
        {
            return;
        }
        if (player.position.y < transform.position.y)
        {
            // Player is below the branch, so the branch is drawn behind.
            sr.sortingOrder = -100;
        }
        else
        {
            sr.sortingOrder = 100;
        }
    }
}
