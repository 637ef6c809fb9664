/*
 * Tracks a hostage's health and shows it as a bar that shrinks along x and turns toward the main
 * camera. OnHurt lowers health and sets the game state to Die when health reaches zero. Update
 * eases the displayed value toward the target value. A resurrection event restores full health at
 * once.
 */
using UnityEngine;

/// <summary>
/// hostage 人质
/// </summary>
public class HostageControl : MonoBehaviour
{
    /// <summary>
    /// hp进度条
    /// </summary>
    public Transform hpBar;
    public float health = 5f;

    float curValue;
    float targetValue;
    float maxValue;
    Vector3 hpScale;
    Transform mainCam;

    public void OnEnable()
    {
        hpScale = hpBar.localScale;
        maxValue = health;
        targetValue = health;
        curValue = health;
        mainCam = Camera.mainCamera.transform;
        GameEventDispatcher.addListener("CHARACTER_RESURRECTION_EVT", OnResurrection);

    }

    public void OnDisable()
    {
        GameEventDispatcher.removeListener("CHARACTER_RESURRECTION_EVT", OnResurrection);
    }

    public void OnHurt(float damage)
    {
        if (health > 0)
        {
            health -= damage;
            if (health <= 0)
            {
                targetValue = 0;
                Master.GameState = GameState.Die;
            }
            else
                targetValue = health;
        }
    }

    public void Update()
    {
        curValue = Mathf.Lerp(curValue, targetValue, Time.deltaTime*5f);
        // Bar width is proportional to the displayed value. With max health 5 and a displayed
        // value of 2.5, the x scale is half the scale captured in OnEnable.
        hpBar.localScale = new Vector3(hpScale.x * curValue / maxValue, hpScale.y, hpScale.z);
        hpBar.LookAt(mainCam);
    }

    public void OnResurrection(object obj, GameEvent gameEvent)
    {
        health = maxValue;
        curValue = health;
        targetValue = health;
    }
}
