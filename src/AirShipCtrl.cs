/*
 * Hides every fire point when the ship is enabled; when the start animation ends, hides each
 * weapon's renderer and shows its fire point, so firePoints must be at least as long as weapons.
 */
using UnityEngine;

class AirShipCtrl : MonoBehaviour {
    public float aniSpeed = 2;
    public Transform[] firePoints;
    public Transform[] weapons;

    public void OnEnable()
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            firePoints[i].gameObject.SetActive(false);
        }
    }

    public void OnStartAnimOver()
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].renderer.enabled = false;
            firePoints[i].gameObject.SetActive(true);
        }
    }
}
