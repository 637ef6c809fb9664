using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 角色管理：从 data/roles 读取角色。属性列：attr1 攻击力，attr2 暴击几率，attr3 暴击伤害系数，
/// attr4 道具时间加成，attr5 每局免费复活次数。
/// </summary>
public class RoleManager
{
    private static RoleManager _instance;
    public static RoleManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new RoleManager();
            return _instance;
        }
    }

    public List<RoleModel> roles;

    public RoleManager()
    {
        roles = new ParserUtil().parserRoles();
    }

    public RoleModel GetCurrentRole()
    {
        return roles[GameDataManager.getCurrentRoleIndex()];
    }

    //当前角色属性（LTUIInterface.GetRolePropertyValue 用）
    public RolePropertyValues GetRolePropertyValues()
    {
        RoleModel role = GetCurrentRole();
        RolePropertyValues values = new RolePropertyValues();
        values.attackForce = float.Parse(role.attr1, CultureInfo.InvariantCulture);
        values.criticalRate = float.Parse(role.attr2, CultureInfo.InvariantCulture);
        values.criticalDamage = float.Parse(role.attr3, CultureInfo.InvariantCulture);
        values.propTimeAdd = float.Parse(role.attr4, CultureInfo.InvariantCulture);
        return values;
    }

    //角色升级等级，默认1级
    public int GetRoleLevel(int roleId)
    {
        return PlayerPrefs.GetInt("RoleLevel_" + roleId, 1);
    }

    /// <summary>
    /// Free revive from the role's data: attr5 is the number of free revives per run, so a role
    /// with "1" revives for free while no revive has been used yet (revivesUsed 0), once.
    /// </summary>
    public bool PlayerResurrectAdd(int revivesUsed)
    {
        return revivesUsed < int.Parse(GetCurrentRole().attr5);
    }
}
