/*
 * Picks a quality level once at start from device memory and sets the static isLow flag that other
 * classes read. On low-end devices it also switches the listed materials to an unlit shader.
 */
using UnityEngine;

public class QualityManager : MonoBehaviour
{
	public static bool isLow = false;
	public Material[] materials;

	
	void Start()
	{
		DontDestroyOnLoad(this.gameObject);
		Screen.sleepTimeout = int.MaxValue;//刚进游戏不再自动休眠，游戏中再优化也可，此处为了方便查log

		Debug.Log("QualitySettings.currentLevel:"+QualitySettings.currentLevel +"SystemInfo.systemMemorySize:"+SystemInfo.systemMemorySize);

		//暂时根据内存判断QualityLevel
		string deviceModel = SystemInfo.deviceModel;
		// Under 600 MB, or one particular device model, counts as low-end: quality 0 and
		// AddNextMapDistance 20000, and AssetManager then pools one fewer copy of each road.
		if (Mathf.Abs(SystemInfo.systemMemorySize) < 600 || 
		    (deviceModel.Contains("vivo") && deviceModel.Contains("X1S")))
		{
			isLow = true;
			GroundManager.AddNextMapDistance = 20000;//开启低端机模式，不加载下一张地图
			QualitySettings.SetQualityLevel(0);
			
		}
		else if(Mathf.Abs(SystemInfo.systemMemorySize) < 1200)
		{
			isLow = false;
			QualitySettings.SetQualityLevel(2);

		}
		else
		{
			isLow = false;
			QualitySettings.SetQualityLevel(3);

		}

		if (isLow && materials != null)
		{
			for(int i = 0;i < materials.Length;i++)
			{
				materials[i].shader = Shader.Find("Unlit/Texture");
			}
		}
	}
}
