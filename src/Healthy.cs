/*
 * Tracks the player's hit points from hurt events. Init registers OnGetHurt and must run before
 * any hurt event, because it sets the controller and character that handler reads. Each accepted
 * hit subtracts damage, calls the controller's OnHurt and starts a short invincible spell that
 * Update counts down while blinking the model.
 */
using UnityEngine;

/// <summary>
/// 玩家的生命值。受伤事件扣血，无敌（自身计时、character.isInvicinble 或 isShield）时不扣；
/// 扣到 0 时死亡，和 DeadTrigger 一样发 CharacterDieEvent。
/// </summary>
public class Healthy : MonoBehaviour
{
    public static Healthy instance;

    public int maxHealthy = 100;
    public int HealthyValue;
    public bool isDie = false;
    public float blinkInterval = 0.1f;
    public float hurtInvincible = 1f; // 受伤后短暂无敌，免得连续扣血
    [HideInInspector]
    public SkinnedMeshRenderer[] renders;

    private CharacterControl ctrl;
    private Character character;
    private float invincibleTime = 0f;
    private float blinkTime = 0f;

    public void Init()
    {
        instance = this;
        ctrl = PlayerControl.Instance;
        character = ctrl.GetComponent<Character>();
        ResetHealth();
        isDie = false;
        GameEventDispatcher.addListener(CharacterGetHurtEvent.Name, OnGetHurt);
    }

    void OnDestroy()
    {
        GameEventDispatcher.removeListener(CharacterGetHurtEvent.Name, OnGetHurt);
    }

    public void ResetHealth()
    {
        HealthyValue = maxHealthy;
    }

    public void OnResurrection()
    {
        ResetHealth();
        isDie = false;
        // Two seconds of protection after resurrecting, with the same blinking as after a hit.
        SetInvincible(2f);
    }

    public void SetInvincible(float sec)
    {
        invincibleTime = sec;
        // Restarting blinkTime makes each invincible spell begin on the hidden phase.
        blinkTime = 0f;
    }

    private bool IsInvincible
    {
        get { return invincibleTime > 0 || character.isInvicinble || character.isShield; }
    }

    private void OnGetHurt(object sender, GameEvent evt)
    {
        CharacterGetHurtEvent e = evt as CharacterGetHurtEvent;
        // Hits on others, hits after death and hits during any invincibility are ignored; isDie
        // also keeps the die event from being sent twice.
        if (!e.toPlayer || isDie || IsInvincible) return;
        HealthyValue -= e.damage;
        ctrl.OnHurt();
        SetInvincible(hurtInvincible);
        if (HealthyValue <= 0)
        {
            HealthyValue = 0;
            isDie = true;
            GameEventDispatcher.dispatcherEvent(ctrl, new CharacterDieEvent());
        }
    }

    // 无敌期间模型闪烁，结束时恢复显示
    void Update()
    {
        if (invincibleTime <= 0) return;
        invincibleTime -= Time.deltaTime;
        blinkTime += Time.deltaTime;
        // Example with interval 0.1: blinkTime 0.05 gives 0 and hides the model, 0.15 gives 1 and
        // shows it; once the timer runs out show is true, so the model is left visible.
        bool show = invincibleTime <= 0 || (int)(blinkTime / blinkInterval) % 2 == 1;
        if (renders != null)
            foreach (SkinnedMeshRenderer r in renders)
                r.enabled = show;
    }
}
