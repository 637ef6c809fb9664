using UnityEngine;

/// <summary>
/// 游戏数据：每个 G_DataType 一个整数，以及收集物数量，都存在 PlayerPrefs 中
/// </summary>
public static class GameDataManager
{
    /// <summary>
    /// Unset pet keys read -1 (no pet), every other unset key 0. The flag does not change the result.
    /// </summary>
    public static int getVali(G_DataType key, bool flag = true)
    {
        int def = (key == G_DataType.BingPet || key == G_DataType.Data_Current_Pet || key == G_DataType.InGamePet) ? -1 : 0;
        return PlayerPrefs.GetInt(key.ToString(), def);
    }

    public static void setVal(G_DataType key, int val)
    {
        PlayerPrefs.SetInt(key.ToString(), val);
    }

    public static void addVal(G_DataType key, int num)
    {
        setVal(key, getVali(key) + num);
    }

    //收集物数量，键为 "PickUp_类型"
    public static void addVal(PickUpType type, int num)
    {
        string key = "PickUp_" + type;
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + num);
    }

    //按id存的收集物（电池），键为 "PickUp_类型_id"
    public static void addVal(PickUpType type, int id, int num)
    {
        string key = "PickUp_" + type + "_" + id;
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + num);
    }

    //当前宠物就是 Data_Current_Pet（拾取宠物道具时写入）
    public static int getCurrentPetIndex()
    {
        return getVali(G_DataType.Data_Current_Pet);
    }

    //当前角色序号（从0开始），由选角界面写入
    public static int getCurrentRoleIndex()
    {
        return PlayerPrefs.GetInt("CurrentRole", 0);
    }

    public static int getCurrentRoleId()
    {
        return RoleManager.instance.GetCurrentRole().ID;
    }
}
