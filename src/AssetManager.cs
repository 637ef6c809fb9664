/*
 * Loads every road prefab the map randomizer needs, makes several copies of each, and keeps them
 * in a name-keyed pool that hands roads out and takes them back. LoadAsset starts a coroutine that
 * counts the roads, instantiates the copies and, when the tutorial is due, the tutorial roads,
 * raising LoadPercent as it goes. It calls the stored callback only once everything is created.
 * GetRoad, GetBossRoad and GetRoadFromPool take roads out of the pool, and AddToRoadPool puts them
 * back. Tutorial roads are kept in a separate array and handed out in order.
 */
using System;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetManager : MonoBehaviour
{
	//Key是地图名称，Value是该地图已实例化的对象列表
	public Dictionary<string,List<GameObject>> dicArrys;
	public int tutorialRoadsNum = 3;//教学关地图数量
	public int SceneId=1;//当前场景ID
	[HideInInspector]
	public GameObject[] BossRoadList;//Boss关地图数组
	[HideInInspector]
	public GameObject[] TutorialRoads;//教学关地图数组
	/// <summary>
	/// Pooled roads wait at this point, far above the play area; AddToRoadPool moves every returned
	/// road here.
	/// </summary>
	private Vector3 initLocation = new Vector3(0f,10000f,0f);
	private Transform self;
	/// <summary>
	/// Index of the next tutorial road GetTutorialRoad hands out; this class never resets it, so
	/// IsTutorialEnd stays true once it reaches tutorialRoadsNum.
	/// </summary>
	private int tutorialId;//教学地图下标
	private float loadPercent = 0f;
	private static AssetManager instance;
	public OnAssetLoaded assetLoadedCallBack;
	/// <summary>
	/// The pool dictionary is created here and used by AddToRoadPool and GetRoadFromPool without a
	/// null check, so LoadAsset must run after Awake.
	/// </summary>
	private void Awake()
	{
		self = transform;
		dicArrys = new Dictionary<string, List<GameObject>>();
	}
	public void LoadAsset(OnAssetLoaded callBack)
	{
		assetLoadedCallBack = callBack;
		loadPercent=0f;
		StartCoroutine(LoadSceneAsset());
	}

	IEnumerator LoadSceneAsset()
	{
		Debug.Log("StartCoroutine LoadSceneAsset");
		Dictionary<int,Dictionary<int,LoadMapInfo>> dic = GroundManager.Instance.mapRandom.GetAllMapID();
		// total counts distinct road ids across all themes, e.g. themes with 3 and 4 roads give 7,
		// so each loaded road adds 0.9/7 to the progress.
		int total =0;
		foreach (int key in dic.Keys)
		{
			total+=dic[key].Keys.Count;
		}
		int loadedNum = 0;
		foreach (int themeId in dic.Keys)
		{//加载之前，要确定当前场景的所有不同地图id
			Dictionary<int,LoadMapInfo> roadInfos = dic[themeId];
			foreach(int roadId in roadInfos.Keys)
			{
				GameObject roadPrefab = (GameObject)Resources.Load(RoadAssetPath(themeId,roadId), typeof(GameObject));//获得地图Mapsence/Map_x_xx中songmap,以此类推加载每一个地图
				if(roadPrefab != null)
				{
					// One copy more than the map info's num, or exactly num on low-quality
					// devices: num 2 gives 3 copies normally and 2 when QualityManager.isLow is
					// set.
					int loadNum=roadInfos[roadId].num+1;
					if (QualityManager.isLow) loadNum=roadInfos[roadId].num;
					for(int i = 1; i <= loadNum ;i++)
					{//随机地图用的Road共loadNum个副本
						GameObject road = (GameObject)Instantiate(roadPrefab);
						// Instantiate appends "(Clone)" to the name; restoring the prefab name
						// keeps the pool key equal to the name GetRoad builds.
						road.name = roadPrefab.name;
						AddToRoadPool(road);
						loadedNum++;
					}
					loadPercent +=(0.9f)/total;
					// Waiting 0.1 s after each road spreads the instantiation over several frames.
					yield return new WaitForSeconds(0.1f);
				}
				else
				{
					// A missing prefab is only logged and adds nothing to loadPercent.
					Debug.LogError("Scene"+themeId+"/Road_"+themeId+"_"+ roadId +" 不存在！");
				}
			}
		}
		// Tutorial roads go into their own array, not the pool.
		if(TutorialManager.Instance.IsTutorialByPlayerPrefs)
		{//加载教学关地图
			TutorialRoads = new GameObject[tutorialRoadsNum];
			for(int id = 1;id <= tutorialRoadsNum; id ++)
			{
				GameObject tutorialPrefab = (GameObject)Resources.Load(TutorialRoadAssetPath(id), typeof(GameObject));
				if( tutorialPrefab != null)
				{
					GameObject tutorialRoad = (GameObject)Instantiate(tutorialPrefab);
					tutorialRoad.SetActive(false);//铺路时 GetTutorialRoad 才激活
					TutorialRoads[id-1] = tutorialRoad;
					loadedNum=loadedNum+1;
					Debug.Log("Instantiate road:" + tutorialPrefab.name);
					yield return 1;
				}
				else
				{
					Debug.LogError(TutorialRoadAssetPath(id)+" 不存在！");
				}
			}
		}
		
		// Progress is set to 0.9 whatever was skipped; this class never raises it higher.
		loadPercent = 0.9f;
		Resources.UnloadUnusedAssets();
		Debug.Log("LoadSceneAsset End! Total Loaded Num : " +loadedNum);
		assetLoadedCallBack();
	}

	private string RoadAssetPath(int sceneID, int mapID)
	{
		return "Scene"+sceneID+"/Road_"+sceneID+"_"+mapID;
	}
	private string TutorialRoadAssetPath(int roadID)
	{
		return "Tutorial/Tutorial_"+roadID;
	}
	
	/// <summary>
	/// Parks the road at initLocation under this object and files it under its name; a road already
	/// in its list only triggers a warning, so it is never pooled twice.
	/// </summary>
	public void AddToRoadPool(GameObject roadObj)
	{
		roadObj.transform.position = initLocation;
		roadObj.transform.parent = self;//self为专门管理Road的object
		List<GameObject> tempList;
		if(dicArrys.TryGetValue(roadObj.name, out tempList))
		{//如果已在此名称的列表中，输出警告
			if(tempList.Contains(roadObj))
			{
				Debug.LogWarning(roadObj +"already exist");
			}
			else
			{
				tempList.Add(roadObj);
			}
		}
		else
		{//新建一个此名称的列表
			tempList = new List<GameObject>();
			tempList.Add(roadObj);
			dicArrys.Add(roadObj.name,tempList);
		}
	}

	/// <summary>
	/// Hands out the oldest pooled copy and detaches it from this object; with no pooled copy it
	/// loads the prefab and instantiates a new one, which joins the pool only when it is later
	/// passed to AddToRoadPool. Returns null if the prefab cannot be loaded.
	/// </summary>
	public GameObject GetRoadFromPool(string roadName)
	{
		GameObject RoadObj ;

		List<GameObject> tempList;
		if(dicArrys.TryGetValue(roadName, out tempList))
		{//如果已在此名称的列表中
			if(tempList.Count>0)
			{
				RoadObj = tempList[0];
				tempList.RemoveAt(0);
				RoadObj.transform.parent = null;
				return RoadObj;
			}
		}
		
		// The theme is the second underscore-separated part of the name: "Road_2_5" gives 2 and
		// loads "Scene2/Road_2_5"; a name without a numeric second part throws here.
		int themeId = int.Parse(roadName.Split('_')[1]);
		GameObject resRoad =(GameObject)Resources.Load("Scene"+themeId+"/"+roadName, typeof(GameObject));
		if(resRoad != null)
		{//如果不在列表中去新实例化一个
			RoadObj = (GameObject)Instantiate(resRoad);
			RoadObj.name = resRoad.name;
			Resources.UnloadUnusedAssets();
			Debug.Log("Instantiate road:" + roadName);
			return RoadObj; 
		}
		Debug.Log("Scene"+themeId+"/"+roadName + " 不存在!");
		return null;
	}
	public GameObject GetRoad(int themeId,int id=1)
	{
        return GetRoadFromPool("Road_" + themeId + "_" + id);
	}
	public GameObject GetBossRoad ()
	{
		// SceneId is 1-based: SceneId 1 takes BossRoadList[0], whose prefab name is the pool key.
		return GetRoadFromPool(BossRoadList[SceneId-1].name);
	}

	/// <summary>
	/// Activates and returns tutorial roads in order; once tutorialId passes the end of the array,
	/// it keeps returning the first road.
	/// </summary>
	public GameObject GetTutorialRoad ()
	{

		GameObject roadObj = TutorialRoads[0];
		if(tutorialId<TutorialRoads.Length)
		{
			roadObj = TutorialRoads[tutorialId++];
		}
		roadObj.SetActive(true);
		return roadObj;
	}

	public bool IsTutorialEnd()
	{
		return tutorialId>=tutorialRoadsNum;
	}
	public float LoadPercent
	{
		get{return loadPercent;}
	}

	/// <summary>
	/// Finds the component in the scene on first use and caches it; stays null while none exists.
	/// </summary>
	public static AssetManager Instance
	{
		get {
			if (instance == null)
				instance = GameObject.FindObjectOfType<AssetManager>();
			return instance;
		}
	}

}
