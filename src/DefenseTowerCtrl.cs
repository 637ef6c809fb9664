/*
 * Tracks a tower's health and eases a material's _FillAmount toward the remaining fraction each
 * frame. Init must run first to fill health and mark the tower active; OnHurt lowers health and,
 * at zero or below, empties the bar and deactivates the tower.
 */
using UnityEngine;

public class DefenseTowerCtrl : MonoBehaviour {
    public Renderer render;
    public float Health = 5;
    private float health;
    private bool isActive;
    private float targetFill;
    private float curFill;

	public void Init()
	{
        health = Health;
        isActive = true;
        curFill = targetFill = 1;
        render.material.SetFloat("_FillAmount", 1);
	}
	
	public void Update () {
        if (render != null)
        {
            curFill = Mathf.Lerp(curFill, targetFill, Time.deltaTime * 2);
            render.material.SetFloat("_FillAmount", curFill);
        }
	}


    public bool IsActive
    {
        get
        {
            return isActive;
        }
    }

    public void OnHurt(float damage)
    {
        // Once health is at or below zero, further damage is ignored.
        if (health > 0)
        {
            health -= damage;
            if (health <= 0)
                OnDestroy();
            else
            {
                // With Health 5 and a hit of 2, the bar eases toward 0.6.
                targetFill = health / Health;
            }
        }
    }

    /// <summary>
    /// Unity also calls a method with this name when the object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        targetFill = 0;
        isActive = false;
    }
}
