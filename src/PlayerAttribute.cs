/*
 * Holds the player's combat multipliers, filled from the UI's role property values.
 * GetAttackDamage rolls a critical hit from them.
 */
using UnityEngine;

//用于记录玩家一些属性
[System.Serializable]
public class PlayerAttribute
{
    public float attackForce;//攻击力
    public float criticalRate;//暴击几率系数
    public float criticalDamage;//暴击伤害系数
    public float propTimeAdd;//道具持续时间系数
    public float coidAdd;//金币系数

    public void Init()
    {
        // Without an LTUIInterface the fields keep their serialized values.
        if (LTUIInterface.instance != null)
        {
            RolePropertyValues rolePropertyValue = LTUIInterface.instance.GetRolePropertyValue();
            criticalRate = rolePropertyValue.criticalRate;
            criticalDamage = rolePropertyValue.criticalDamage;
            propTimeAdd = rolePropertyValue.propTimeAdd;
            attackForce = rolePropertyValue.attackForce;
        }
    }

    //获取玩家攻击力（因技能、武器、角色属性改变）
    public float GetAttackDamage(ref bool isCrit)
    {
        // The roll is an integer from 1 to 100, and a crit happens when it is at most criticalRate
        // × 100. Example: a rate of 0.25 crits on rolls 1 to 25; attackForce 10 with
        // criticalDamage 2 gives 20 and sets isCrit.
        float damage = attackForce;
        isCrit = false;
        if (Random.RandomRange(1, 101) <= criticalRate * 100)
        {
            damage *= criticalDamage;
            isCrit = true;
        }
        return damage;
    }
}
