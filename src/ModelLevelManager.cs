/*
 * Kept across scene loads and holds the chosen level's data, which GroundManager reads when it
 * starts. The finish, time-over and death calls each store a result and a star count, then open
 * the win panel if at least one star was earned, or the fail panel otherwise.
 */
using UnityEngine;

/// <summary>
/// 关卡模式：保留选关选中的关卡，显示进度和结果
/// </summary>
public class ModelLevelManager : MonoBehaviour
{
	public static ModelLevelManager instance;
	public ModelLevelMessage levelMessage;//当前关卡，由选关设置
	public string result;//本关结果：Finish、TimeOver、Dead
	public int star;//得到的星数，0为失败

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public ModelLevelMessage getModelLevelMessage()
	{
		return levelMessage;
	}

	public void UpdateGameUI(float showNum)
	{
		UIManager.instance.CallPanelFunction("ModelLevelGamePanel", "UpdateNum", showNum);
	}

	/// <summary>
	/// 按进度评星，不到1星为失败；计数关卡（杀Boss、抓NPC、骑乘、杀怪）只在完成时结束，至少1星；
	/// 杀Boss、抓NPC、骑乘显示的是用时，用时不超过标准才得星
	/// </summary>
	public void GameFinish(float showNum)
	{
		int num = 0;
		// byTime covers the LevelType values from KillBoss through CatchRide; for these showNum is
		// a time, and lower is better.
		bool byTime = levelMessage.levelType >= (int)LevelType.KillBoss && levelMessage.levelType <= (int)LevelType.CatchRide;
		foreach (int s in levelMessage.getStarCondition())
		{
			// Example for a time level with stars {60, 45, 30} and 40 seconds: 60 and 45 pass, so
			// 2 stars.
			if (byTime ? showNum <= s : showNum >= s)
				num++;
		}
		// Every type from KillBoss upward gets at least one star, so finishing it always wins.
		if (levelMessage.levelType >= (int)LevelType.KillBoss)
			num = Mathf.Max(num, 1);
		ShowResult("Finish", num);
	}

	public void GameTimeOver(float showNum)
	{
		ShowResult("TimeOver", 0);
	}

	public void GameDead(float showNum)
	{
		ShowResult("Dead", 0);
	}

	private void ShowResult(string res, int starNum)
	{
		result = res;
		star = starNum;
		UIManager.instance.ShowPanel(star > 0 ? "LevelWinPanel" : "LevelFailPanel");
	}
}
