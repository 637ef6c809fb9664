/*
 * Holds one theme's road ids. GetRoadId returns them in list order, then random entries once the
 * index passes the end, and GetAllMapID counts how often each id appears so the loader knows how
 * many copies to keep.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 场景的地图列表：按顺序铺 roadIds，铺完后从中随机取
/// </summary>
[Serializable]
public class MapRandom
{
	public int themeId = 1;//地图主题，对应 Scene<themeId>/Road_<themeId>_<id>
	public int[] roadIds = new int[0];//场景地图顺序

	public int GetRoadId(int index)
	{
		if (index < roadIds.Length)
			return roadIds[index];
		// The int overload of Random.Range excludes the upper bound, so this picks any listed
		// index.
		return roadIds[UnityEngine.Random.Range(0, roadIds.Length)];
	}

	/// <summary>
	/// 主题ID -> (地图ID -> 加载信息)，num 为该地图在列表里出现的次数
	/// </summary>
	public Dictionary<int, Dictionary<int, LoadMapInfo>> GetAllMapID()
	{
		Dictionary<int, LoadMapInfo> maps = new Dictionary<int, LoadMapInfo>();
		foreach (int id in roadIds)
		{
			if (!maps.ContainsKey(id))
				maps.Add(id, new LoadMapInfo());
			// Example: roadIds {3, 5, 3} gives num 2 for id 3 and num 1 for id 5.
			maps[id].num++;
		}
		Dictionary<int, Dictionary<int, LoadMapInfo>> dic = new Dictionary<int, Dictionary<int, LoadMapInfo>>();
		dic.Add(themeId, maps);
		return dic;
	}
}
