/// <summary>
/// 一个关卡的数据，由选关设置
/// </summary>
[System.Serializable]
public class ModelLevelMessage
{
	/// <summary>
	/// Serializable level settings; the getters return the stored fields, and for arrays the array
	/// itself, so changing a returned array changes the level data.
	/// </summary>
	public int levelID;
	public int levelType;//LevelType
	public int[] targetIds = new int[0];//计数的目标物品/NPC/怪物ID
	public int finishNum;//完成需要的数量
	public int[] stars = new int[3];//1、2、3星需要的进度
	public int limitTime;//限制时间（秒），0为不限时

	public int[] GetTargetIdArray()
	{
		return targetIds;
	}

	public int getFinishGameNumber()
	{
		return finishNum;
	}

	public int[] getStarCondition()
	{
		return stars;
	}

	public int getLimitTime()
	{
		return limitTime;
	}
}
