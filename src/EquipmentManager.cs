/*
 * Reads the weapon level from PlayerPrefs on every call, giving level 1 when none is stored.
 */
using UnityEngine;

/// <summary>
/// 装备：武器等级
/// </summary>
public class EquipmentManager : MonoBehaviour
{
    public static EquipmentManager instance;

    void Awake()
    {
        instance = this;
    }

    public int GetWeaponLevel()
    {
        return PlayerPrefs.GetInt("WeaponLevel", 1);
    }
}
