/// <summary>
/// 角色属性值
/// </summary>
public class RolePropertyValues
{
    /// <summary>
    /// Each field is parsed in order from attr1 to attr4 of the current role.
    /// </summary>
    public float attackForce;
    public float criticalRate;
    public float criticalDamage;
    public float propTimeAdd;
}
