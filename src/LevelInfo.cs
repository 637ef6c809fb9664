using UnityEngine;

/// <summary>
/// 关卡信息，挂在 GroundManager 下名为 Level<关卡ID> 的物体上
/// </summary>
public class LevelInfo : MonoBehaviour
{
	public float npcShowDistance = 200f;//NPC出现的距离
	public GameObject prefab;//本关的NPC，为空时用NPCManager上的
}
