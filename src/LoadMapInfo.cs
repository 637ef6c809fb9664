/// <summary>
/// 一种地图的加载信息
/// </summary>
[System.Serializable]
public class LoadMapInfo
{
	public int num;//场景里同时要用到的副本数
}
