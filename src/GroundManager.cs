/*
 * Keeps a chain of road pieces ahead of the player. Once the pool has loaded, each frame appends
 * roads until the last exit is at least AddNextMapDistance away, returns passed roads to
 * AssetManager's pool except the one just behind the player, and tracks which road the player is
 * on. Tutorial roads come first, then in kill-boss levels one boss road after the first scene map,
 * then ids from mapRandom. Each new road is turned and moved so its joint sits on the previous
 * road's exit. isReverse swaps which end of every road counts as entry and exit.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 跑道管理：从 AssetManager 的路池取路，首尾相接铺在玩家前方，走过的路还回路池。
/// </summary>
public class GroundManager : MonoBehaviour
{
	public static float AddNextMapDistance = 150f;//最后一段路的终点离玩家在此距离内就铺下一段
	public int SceneID = 1;//当前场景ID，从1开始
	public MapRandom mapRandom;//当前场景的地图列表
	public MapNode curGround;//玩家所在的路
	public GameObject[] bossRoads;//场景的Boss关地图，按场景ID排列
	private List<MapNode> grounds = new List<MapNode>();//已铺的路，按前进方向排列
	private bool isLoaded;
	private bool isReverse;//反向跑时后面的路接在上一段路的起点
	/// <summary>
	/// Also the index passed to mapRandom.GetRoadId, so once it passes roadIds.Length the ids come
	/// at random.
	/// </summary>
	private int mapIndex;//已铺的场景地图数
	private MapNode levelEndGround;//关卡模式下场景的最后一段路
	private bool isBossLevel;//杀Boss关卡，Boss路还没铺
	private static GroundManager instance;

	public static GroundManager Instance
	{
		get {
			// Looked up lazily, so Instance works even if another script asks before this object's
			// own code has run.
			if (instance == null)
				instance = GameObject.FindObjectOfType<GroundManager>();
			return instance;
		}
	}

	/// <summary>
	/// 加载路池，加载完先铺好前面的路再回调
	/// </summary>
	public void Init(OnAssetLoaded callBack)
	{
		AssetManager.Instance.SceneId = SceneID;
		AssetManager.Instance.BossRoadList = bossRoads;
		if (GameControl.Instance.isLevelMode)
		{
			LevelModelManager.Instance.sceneMapCount = mapRandom.roadIds.Length;
			// isBossLevel is only set in level mode; outside it no boss road is laid.
			isBossLevel = ModelLevelManager.instance.getModelLevelMessage().levelType == (int)LevelType.KillBoss;
		}
		// Roads ahead are laid before callBack runs, so the ground exists when the opening
		// animation starts.
		AssetManager.Instance.LoadAsset(delegate {
			isLoaded = true;
			UpdateGrounds();
			callBack();
		});
	}

	void Update()
	{
		if (isLoaded)
			UpdateGrounds();
	}

	private void UpdateGrounds()
	{
		Vector3 playerPos = PlayerControl.Instance.transform.position;
		// A loop rather than one call, because a single road may be shorter than
		// AddNextMapDistance; it also fills the empty list on the first call.
		while (grounds.Count == 0 || Vector3.Distance(EndOf(grounds[grounds.Count - 1]).position, playerPos) < AddNextMapDistance)
			AddGround();
		if (levelEndGround != null && IsPassed(levelEndGround, playerPos))
		{//跑过关卡的最后一段路，关卡结束
			levelEndGround = null;
			if (!LevelModelManager.Instance.isComplete)
				LevelModelManager.Instance.OnLevelEnd();
		}
		// 身后只留一段路，更早的还回路池
		while (grounds.Count > 1 && IsPassed(grounds[1], playerPos))
			RemoveGround(0);
		MapNode lastGround = curGround;
		// The player counts as being on grounds[1] once past the exit of grounds[0]; with one road
		// it stays grounds[0].
		curGround = grounds.Count > 1 && IsPassed(grounds[0], playerPos) ? grounds[1] : grounds[0];
		// Comparing with lastGround makes the spline run start once, on the frame the player first
		// reaches a curved road.
		if (curGround != lastGround && curGround.isCurve)
		{//跑上曲线路，沿路上的曲线跑，跑完自己回到 Running
			SplineRun splineRun = PlayerControl.Instance.GetComponent<SplineRun>();
			splineRun.Reset(curGround.GetComponentInChildren<SplineController>());
			GameEventDispatcher.dispatcherEvent(splineRun, new CharacterStateChangeEvent(CharacterStateType.SplineRun, PlayerControl.Instance));
		}
	}

	private void AddGround()
	{
		GameObject road;
		if (AssetManager.Instance.TutorialRoads != null && !AssetManager.Instance.IsTutorialEnd())
		{//先铺教学关地图
			road = AssetManager.Instance.GetTutorialRoad();
		}
		else if (isBossLevel && mapIndex == 1)
		{//杀Boss关卡：场景的第一段路后面铺一次Boss路
			isBossLevel = false;
			road = AssetManager.Instance.GetBossRoad();
		}
		else
		{
			road = AssetManager.Instance.GetRoad(mapRandom.themeId, mapRandom.GetRoadId(mapIndex++));
			if (road == null)
				return;//没加载到的路跳过，接着铺下一个地图ID
			// mapIndex was already incremented, so this matches the last listed id: with 3 ids,
			// laying the third makes mapIndex 3 and marks that road as the level end.
			if (GameControl.Instance.isLevelMode && mapIndex == mapRandom.roadIds.Length)
				levelEndGround = road.GetComponent<MapNode>();
		}
		MapNode ground = road.GetComponent<MapNode>();
		// 新路的接口（正向为起点，反向为终点）对到上一段路的出口上
		Transform from = grounds.Count == 0 ? transform : EndOf(grounds[grounds.Count - 1]);
		Transform joint = isReverse ? ground.EndPoint : ground.StartPoint;
		// Chosen so the road's rotation times the joint's local rotation equals from.rotation,
		// which lines the joint up with the exit when the joint is a direct child of the road.
		road.transform.rotation = from.rotation * Quaternion.Inverse(joint.localRotation);
		// Done after the rotation, because joint.position depends on the rotation just applied;
		// the shift moves the joint exactly onto the exit.
		road.transform.position += from.position - joint.position;
		grounds.Add(ground);
		foreach (PickupSpawnGroup group in road.GetComponentsInChildren<PickupSpawnGroup>())
			group.ShowPickup();
	}

	private void RemoveGround(int index)
	{
		// 没被吃掉的收集物还给 SpawnManager，路再用时重新生成
		foreach (PickupSpawnGroup group in grounds[index].GetComponentsInChildren<PickupSpawnGroup>())
			for (int i = 0; i < group.pickupArr.Length; i++)
				group.HidePickup(i);
		// Pickups are hidden before the road goes back to the pool.
		AssetManager.Instance.AddToRoadPool(grounds[index].gameObject);
		grounds.RemoveAt(index);
	}

	private Transform EndOf(MapNode ground)
	{
		return isReverse ? ground.StartPoint : ground.EndPoint;
	}

	private bool IsPassed(MapNode ground, Vector3 pos)
	{
		// A road is passed when pos lies ahead of its exit along the exit's local z; reversed, the
		// exit is StartPoint and the sign flips, so being behind it counts as passed.
		return EndOf(ground).InverseTransformPoint(pos).z * (isReverse ? -1 : 1) > 0;
	}

	/// <summary>
	/// 最远的一段路，还没铺路时为 null
	/// </summary>
	public MapNode GetLastTrackInfo()
	{
		return grounds.Count > 0 ? grounds[grounds.Count - 1] : null;
	}

	/// <summary>
	/// 反向：玩家掉头，前方已铺的路还回路池，后面的路往回铺
	/// </summary>
	public void ReverseMoveDirection(bool reverse)
	{
		if (reverse == isReverse)
			return;
		isReverse = reverse;
		// The player turns around in place; the roads behind the player are kept and reused for
		// the new direction.
		PlayerControl.Instance.transform.Rotate(0f, 180f, 0f);
		// Every road beyond curGround is returned to the pool, then the list is reversed so the
		// oldest road is first again and new roads attach after the new tail.
		while (grounds[grounds.Count - 1] != curGround)
			RemoveGround(grounds.Count - 1);
		grounds.Reverse();
	}
}
