/*
 * Lane-scanning AI for the NPC. Each call to checkRoadObstacle casts one forward ray per lane and
 * records the obstacle hit in that lane. An ordinary obstacle in the NPC's own lane may, on a
 * percentage roll, trigger the swipe that obstacle specifies. Otherwise, a prop in any lane may
 * steer the NPC one lane toward it. Each swipe starts a 0.1 s lockout during which scanning is
 * skipped, and Init must run before any scan.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// Per-lane scan record: the obstacle last seen in the lane, whether it counts as an ordinary
/// obstacle, the swipe it asks for, and the lane id.
/// </summary>
[System.Serializable]
public class CheckObstacleInfo
{
    public ObstacleComponent roadObjInfo = null;
    public bool isHaveObstacle = false; // 此路段是否有障碍物
    public SwipeDir dir = SwipeDir.None; // 可行走方向
    public int trackId = 0; // 路段Id
}

public class NPCRoadChecker : MonoBehaviour
{
    [HideInInspector]
    public NPCControl npcCtrl = null;
    
	/// <summary>
	/// AIWatchDistance 此值越大，则检查路段障碍物的距离越大，所以也就越容易发现下一个障碍物！
	/// </summary>
	public float AIWatchDistance = 0.7f;
	public int AIHideObsProbably = 80;//怪物绕开/躲避障碍物的概率，百分比，当值为0时则不会选择绕开/躲避障碍物，一定撞上障碍物
	public bool autoFindProp = true;
    public int AIFindPropProbably = 80; // NPC捡道具的概率，百分比，当值为0时不会捡道具
	public bool showRayLine = false;

    CheckObstacleInfo[] roadObsInfo = null;
    CheckObstacleInfo curRoadObsInfo = null;

    bool isMoving = false;
    int targetPath = 0;
    int nextPath = 0;
    Transform mTrans;
    int obstacleLayerMask;

	void initRoadInfos()
	{
		roadObsInfo = new CheckObstacleInfo[3];
		CheckObstacleInfo roadInfo = null;
		for (int i = 0; i < 3; i++)
		{
			roadInfo = new CheckObstacleInfo();
			// Array indices 0, 1 and 2 map to lane ids -1, 0 and 1.
			roadInfo.trackId = i - 1;
			roadObsInfo[i] = roadInfo;
		}
	}

    public void Init()
    {
        mTrans = transform;
        obstacleLayerMask = 1 << LayerMask.NameToLayer("Obstacle");

		initRoadInfos();
    }

    public void checkRoadObstacle()
    {
        if (isMoving) return;
        bool isPassAndTravelObs = false;
        bool isFindProp = false;
        for (int i = 0; i < roadObsInfo.Length; i++)
        {
			// Ray origin: subtract the NPC's lane offset to reach the centre lane, add (i - 1)
			// lane widths, then lift 0.5. For example, on lane 1 with width 2, the ray for i = 0
			// starts 4 units left of the NPC.
			Ray ray = new Ray(mTrans.position - mTrans.right * (npcCtrl.character.trackId) * npcCtrl.roadWidth + (i - 1) * npcCtrl.roadWidth * mTrans.right + mTrans.up * 0.5f, mTrans.forward);
			RaycastHit hitInfo;
			// Look-ahead scales with speed: at speed 20 and AIWatchDistance 0.7 the ray reaches 14
			// units.
			float rayDist = npcCtrl.currentSpeed * AIWatchDistance;
			if (showRayLine)
                Debug.DrawRay(mTrans.position - mTrans.right * (npcCtrl.character.trackId) * npcCtrl.roadWidth + (i - 1) * npcCtrl.roadWidth * mTrans.right + mTrans.up * 0.5f, mTrans.forward * rayDist, Color.yellow);
			if (Physics.Raycast(ray, out hitInfo, rayDist, obstacleLayerMask))
            {
                ObstacleComponent curObstacleComponent = GetObstacleComponentUpwards(hitInfo.collider.gameObject);
                if (curObstacleComponent != null)
                {
                    if (roadObsInfo[i].roadObjInfo != null)
                    {
                        // Seeing the same obstacle again in a lane ends the whole scan for this
                        // frame, so the decision and its roll happen only once per obstacle.
                        if (roadObsInfo[i].roadObjInfo == curObstacleComponent)
                        {
                            return;
                        }
                    }
                    roadObsInfo[i].roadObjInfo = curObstacleComponent;
                    if (roadObsInfo[i].roadObjInfo.GetAIType() == AIType.普通)
                    {
                        roadObsInfo[i].dir = (SwipeDir)roadObsInfo[i].roadObjInfo.GetMoveDir();
                        roadObsInfo[i].isHaveObstacle = true;

                        // Only the NPC's own lane sets up an avoidance. Ordinary obstacles in
                        // other lanes fall through to the reset below and are forgotten.
                        if ((i - 1) == npcCtrl.character.trackId)
                        {
                            isPassAndTravelObs = true;
                            curRoadObsInfo = roadObsInfo[i];
                            curRoadObsInfo.trackId = i - 1;
                            curRoadObsInfo.isHaveObstacle = true;
                            continue;
                        }
                    }
                    else if (autoFindProp && roadObsInfo[i].roadObjInfo.GetAIType() == AIType.道具)
                    {
                        isFindProp = true;
                        continue;
                    }
                }
            }
            // Lanes with no hit, no ObstacleComponent, or an obstacle that was not kept are
            // cleared, so the next hit there counts as new.
            roadObsInfo[i].dir = SwipeDir.None;
            roadObsInfo[i].isHaveObstacle = false;
            roadObsInfo[i].roadObjInfo = null;
        }
        // An avoidance in the NPC's own lane takes priority over props. A failed roll gives up on
        // that obstacle, because its repeat sighting returns early.
        if (isPassAndTravelObs)
        {
            if (!isPassThisObs())
                return;
            handleControl(curRoadObsInfo.dir);
        }
        else if (isFindProp)
        {
            if (!isFindThisProp())
                return;
            // The lowest-indexed lane holding a prop is chosen as the target.
            CheckObstacleInfo tmpRoadObsInfo = null;
            for (int i = 0; i < roadObsInfo.Length; i++)
            {
                if (roadObsInfo[i].roadObjInfo != null && roadObsInfo[i].roadObjInfo.GetAIType() == AIType.道具)
                {
                    tmpRoadObsInfo = roadObsInfo[i];
                    break;
                }
            }
            if (tmpRoadObsInfo != null)
            {
                targetPath = tmpRoadObsInfo.trackId;
                getNextPath();
            }
        }
    }

    ObstacleComponent GetObstacleComponentUpwards(GameObject col)
    {
        ObstacleComponent retComp = null;
        for (Transform tmpTrans = col.transform; tmpTrans != null; tmpTrans = tmpTrans.parent)
        {
            retComp = tmpTrans.GetComponent<ObstacleComponent>();
            if (retComp != null)
            {
                break;
            }
        }
        return retComp;
    }

    void handleControl(SwipeDir swipeType)
    {
        // Restarting the coroutine makes the 0.1 s lockout count from this swipe.
        StopCoroutine("startAction");
        StartCoroutine("startAction");
        npcCtrl.HandleControl(swipeType); 
    }

    void getNextPath()
    {
        if (Mathf.FloorToInt(npcCtrl.character.trackId) == targetPath)
            return;
        // The NPC moves one lane at a time. From lane -1 toward target 1, nextPath is 0 and a
        // Right swipe is sent.
        nextPath = 
            targetPath > Mathf.FloorToInt(npcCtrl.character.trackId) 
            ? Mathf.FloorToInt(npcCtrl.character.trackId) + 1 : Mathf.FloorToInt(npcCtrl.character.trackId) - 1;
        if (nextPath > npcCtrl.character.trackId)
        {
            handleControl(SwipeDir.Right);
        }
        else
        {
            handleControl(SwipeDir.Left);
        }
    }

    IEnumerator startAction()
    {
        isMoving = true;
        yield return new WaitForSeconds(0.1f);
        isMoving = false;
    }

    bool isFindThisProp()
    {
        // Range(0, 100) yields 0 to 99, so a probability of 80 succeeds on 80 of 100 rolls and 0
        // never succeeds.
        int dice = UnityEngine.Random.Range(0, 100);
        if (dice < AIFindPropProbably)
        {
            return true;
        }
        else
            return false;
    }

    bool isPassThisObs()
    {
        int dice = UnityEngine.Random.Range(0, 100);
        if (dice < AIHideObsProbably)
        {
            return true;
        }
        else
            return false;
    }
}
