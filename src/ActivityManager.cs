/*
 * Holds which activity mode is active and which NPC was caught this round; while the game runs in
 * NPC mode, each frame hands off to NPCManager's activity logic.
 */
using UnityEngine;

/// <summary>
/// 活动玩法管理，只在活动中存在
/// </summary>
public class ActivityManager : MonoBehaviour
{
	public static ActivityManager Instance;
	public GameModel gameModel;//当前活动玩法
	public int catchNPCID = -1;//本局追上的NPC，-1为没有

	void Awake()
	{
		Instance = this;
	}

	//NPC玩法：每个跑动帧看分数是否超过NPC
	void Update()
	{
		if (Master.GameState == GameState.Running && IsGameMode(GameModel.NPC))
			NPCManager.Instance.ActivityLogic();
	}

	public bool IsGameMode(GameModel mode)
	{
		return gameModel == mode;
	}

	public void PlayerCatchNPC(int npcID)
	{
		catchNPCID = npcID;
	}
}
