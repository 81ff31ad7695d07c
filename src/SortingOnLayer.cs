/*
 * Each frame, sets this sprite's sorting order from the player's height relative to a compare
 * point, so the player appears in front of or behind the object.
 */
using UnityEngine;

public class SortingOnLayer : MonoBehaviour
{
    public Transform player;
    public Transform comparePoint;
    private SpriteRenderer sr;
    public int orderBehind = -100;
    public int orderInFront = 100;
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        if (comparePoint == null)
            comparePoint = transform; // fallback to own position
    }
    void Update()
    {
        if(Player.IsDead) { return; }
        // When the player is lower on screen than the point, this sprite takes orderBehind and
        // draws under the player. Otherwise it draws on top.
        if (player.position.y < comparePoint.position.y)
        {
            sr.sortingOrder = orderBehind;
        }
        else
        {
            sr.sortingOrder = orderInFront;
        }
    }
}
