using UnityEngine;

/// <summary>
/// 宠物模型的创建，从 Resources 的 Players/Pets/Pet_N 加载。
/// </summary>
public class PetModelManager {
    private static PetModelManager instance;

    public static PetModelManager SharedPetModelManager()
    {
        if (instance == null) instance = new PetModelManager();
        return instance;
    }

    // petId 从 0 开始，对应 Pet_(petId+1)；没有这个宠物返回 null。游戏里只用 InGame 模型
    public GameObject GetPetModel(int petId, ModelType type)
    {
        Object prefab = Resources.Load(WordConfig.PET_MODEL_RESOURCE_PATH + (petId + 1), typeof(GameObject));
        if (prefab == null) return null;
        return Object.Instantiate(prefab) as GameObject;
    }
}
