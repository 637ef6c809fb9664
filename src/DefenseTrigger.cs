/*
 * On the player's first entry, hands control to a defense-tower sequence. Input, track and skills
 * are switched off. The tower, its starting health and this object's MonsterGeneratorManager go to
 * the player's attack controller, and a hunker animation plays.
 */
using UnityEngine;

/// <summary>
/// 防守塔触发器
/// </summary>
public class DefenseTrigger : MonoBehaviour
{
    public DefenseTowerCtrl defenseTower;
    public float towerHealth = 0;
    public int driverID;
    /// <summary>
    /// Reset in OnEnable, so the trigger fires once per activation even if the player re-enters.
    /// </summary>
    private bool isTriggered;

    void OnEnable()
    {
        isTriggered = false;
    }

    void OnTriggerEnter(Collider col)
    {
        if (isTriggered)
            return;

        if (col.CompareTag("Player"))
        {
            isTriggered = true;

            PlayerControl.Instance.EnableInput = false;
            PlayerControl.Instance.character.trackId = 0;
            PlayerControl.Instance.attackCtrl.driverId = driverID;
            SkillManager.Instance.canUseSkill = false;
            if (LTUIInterface.instance != null)
                LTUIInterface.instance.HideSkillBtn();

            PlayerControl.Instance.attackCtrl.defenseTowerCtrl = defenseTower;
            if (defenseTower != null)
                defenseTower.Health = towerHealth;
            PlayerControl.Instance.attackCtrl.monsterGenManager = GetComponent<MonsterGeneratorManager>();
            PlayerControl.Instance.playerAnimCtrl.PlayHunkerAnim();

            if (GameControl.Instance.isLevelMode && LTUIInterface.instance != null)
                LTUIInterface.instance.ChangeTarget();
        }
    }
}
