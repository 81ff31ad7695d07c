/*
 * Flips the weapon sprite vertically when it points left, so it is not drawn upside down.
 */
using UnityEngine;

public class weapon_script : MonoBehaviour
{
    private SpriteRenderer spRenderer;

    private void Start()
    {
        spRenderer = GetComponent<SpriteRenderer>();
    }
    
    private void Update()
    {
        var zCoord = GetComponent<Transform>().eulerAngles.z;
        // eulerAngles.z lies between 0 and 360, and angles between 90 and 270 point to the left.
        if (zCoord > 90 && zCoord < 270)
        {
            spRenderer.flipY = true;
        }
        else
        {
            spRenderer.flipY = false;
        }
    }

}
