/*
 * Runs a timed level. Initialize reads the level's type, target ids, goal amount, one-star amount
 * and time limit, and Update checks progress each frame while the game is Running. GetCurNum reads
 * a different counter for each level type. Kill and catch types finish on the kill counter, and
 * the other types are settled by OnLevelEnd against the one-star amount. Completion or failure
 * sets isComplete, which stops further checks, and plays a delayed sequence before the result is
 * reported to ModelLevelManager.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 管理贺岁限时玩法
/// </summary>
public class LevelModelManager : MonoBehaviour
{
	public LevelType type;
	public int levelID;//当前登录关卡
	private int targetID;//目标物品id
	/// <summary>
	/// The value that is judged: the kill counter for kill and catch types, otherwise a copy of
	/// showNum that OnLevelEnd checks.
	/// </summary>
	private float curNum;//目标进度
	public float showNum;//UI显示的目标进度
	public float targetNum;//完成任务需要的目标进度数量
	public float minStartNum;//满足此进度数就可通过此关
	/// <summary>
	/// Run-time limit; 0 or less means no limit, see IsFailed.
	/// </summary>
	private float timeLimit;//任务时间限制
	public bool isComplete;
	private static LevelModelManager instance;
	private NPCManager npcManager;
	private LevelInfo levelInfo;
	/// <summary>
	/// Built only when a ModelLevelManager exists, so CompareTarget checks it for null.
	/// </summary>
	private Dictionary<int,bool> targetIDDic;
	public int sceneMapCount;//当前场景地图数量,由GroundManger.Init()提供赋值
	public bool showFinishCGAnim;
	public static LevelModelManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = GameObject.FindObjectOfType<LevelModelManager>();
			}
			return instance;
		}
	}


	/// <summary>
	/// 游戏初始化
	/// </summary>
	public void Initialize ()
	{
		// Both counters are cleared first so a previous run's progress does not carry over.
		GameDataManager.setVal(G_DataType.LEVEL_KILLNUM_NUM,0);
		GameDataManager.setVal(G_DataType.CUR_LEVEL_TARGET_NUM,0);
		if (ModelLevelManager.instance != null) 
		{
			ModelLevelMessage levelModelMsg = ModelLevelManager.instance.getModelLevelMessage();//获取当前登录的关卡信息

			type = (LevelType)levelModelMsg.levelType;//类型

			int[] targetIDArray = levelModelMsg.GetTargetIdArray();//获取目标NPC和Monster数组
			targetIDDic = new Dictionary<int, bool>();
			for (int i = 0; i < targetIDArray.Length; i++)
			{//构建 id -> bool 映射
				targetIDDic.Add(targetIDArray[i],true);
			}

			targetNum = levelModelMsg.getFinishGameNumber();//完成状态需要达到的数量

			minStartNum = levelModelMsg.getStarCondition()[0];//1星的达到数量

			timeLimit = (float)levelModelMsg.getLimitTime();//限制时间

			isComplete = false;

			levelID = levelModelMsg.levelID;

			Debug.Log("LevelModelManager Initialize:" + type + "  num:" + targetNum +"  minStartNum:"
			          +minStartNum +"  timeLimit:" +timeLimit+ "   levelID:" +levelID);

			InitLevelType();
		} 
		else //设置成此数值可以直接结束游戏强制直接报错，用以测试
		{
			targetNum = 1;
			InitLevelType();
		}
		showFinishCGAnim = true;
	}

	/// <summary>
	/// Clears the progress counters again for the real level after the tutorial, then shows the
	/// level panel.
	/// </summary>
	public void StartLevelAfterTutorial()
	{
		GameDataManager.setVal(G_DataType.CUR_LEVEL_TARGET_NUM,0);
		DynamicData.UsePropTime = 0f;
		DynamicData.RunDistance = 0f;
		DynamicData.RunTime = 0f;
		Instance.InitLevelModelUI();
		UIManager.instance.ShowPanel("ModelLevelGamePanel");
	}
	
	private void Update ()
	{
		if (Master.GameState == GameState.Running)
		{
			UpdateLevelTypeLogic();
			if (!isComplete)
			{
				showNum = GetCurNum();//获取当前进度数量
				if (ModelLevelManager.instance != null)
					ModelLevelManager.instance.UpdateGameUI(showNum);

				// For these types, completion is measured on LEVEL_KILLNUM_NUM, not on the value shown
				// in the UI.
				if(type == LevelType.CatchNPC ||type == LevelType.CatchRide ||type == LevelType.KillBoss ||type == LevelType.KillMonster)
				{
					curNum = GameDataManager.getVali(G_DataType.LEVEL_KILLNUM_NUM);

					if(IsComplete(curNum))
					{
						//显示进度完成界面
						OnLevelComplete();
					}
					else if(IsFailed())
					{
						// Marking complete here stops later frames from starting the failure
						// sequence again.
						isComplete = true;
						if(type != LevelType.KillBoss)
						{
							StartCoroutine ("ShowGameFailedDelay");//不直接调用ModelLevelManager.instance.GameTimeOver(showNum)给角色一点延迟
						}
						else //特别处理boss关卡冲刺结束也是游戏失败，不隐藏界面
						{
							Master.GameState = GameState.Pause;
							if (ModelLevelManager.instance != null)
								ModelLevelManager.instance.GameTimeOver(showNum);

						}
					}
				}
				else
				{
					// These types are settled by OnLevelEnd, which compares this copy with
					// minStartNum.
					curNum = showNum;
				}
			}
		}		
	}
	
	/// <summary>
	/// The catch and boss types show run time as their progress; unknown types give 0.
	/// </summary>
	public float GetCurNum()
	{
		switch(type)
		{
		case LevelType.GetPickup:
		case LevelType.GetObstacle:
			return GameDataManager.getVali(G_DataType.CUR_LEVEL_TARGET_NUM);//动态获取对应物品数量
		case LevelType.GetProp:
			return DynamicData.UsePropTime;//道具使用总时间
		case LevelType.RunDistance:
			return DynamicData.RunDistance;//米数
		case LevelType.RunTime:
		case LevelType.KillBoss:
		case LevelType.CatchNPC:
		case LevelType.CatchRide:
			return DynamicData.RunTime;//时间
		case LevelType.KillMonster:
			return GameDataManager.getVali(G_DataType.LEVEL_KILLNUM_NUM);
		default: 
			return 0;
		}
	}

	/// <summary>
	/// 进度完成判断
	/// </summary>
	/// <returns><c>true</c>, if complete was ised, <c>false</c> otherwise.</returns>
	/// <param name="num">Number.</param>
	private bool IsComplete(float num)
	{
		// Reaching the goal exactly is enough: a kill counter of 10 with targetNum 10 completes.
		if (num >= targetNum) {
			return true;		
		} else {
			return false;
		}
	}

	public void SetTargetNum(int num)
	{
		// Only kill-monster levels accept a new goal while running.
		if(type == LevelType.KillMonster)
		{
			Debug.Log("SetTargetNum : "+ num);
			targetNum = num;
		}
	}

	private bool IsFailed()
	{
		// Limit 60 with RunTime 60.5 fails; a limit of 0 never fails.
		if(timeLimit>0 && timeLimit < DynamicData.RunTime)
			return true;
		return false;
	}

	/// <summary>
	/// Catch-NPC levels look for a child "Level"+levelID under GroundManager and pass its LevelInfo
	/// to the NPCManager on this object; if there is no such child, levelInfo keeps its earlier
	/// value.
	/// </summary>
	private void InitLevelType()
	{
		if (type == LevelType.CatchNPC) 
		{
			//查找 Level<XXX> 对象，获得LevelInfo
			Transform levelTran = GroundManager.Instance.transform.FindChild("Level"+levelID);
			GameObject levelGo = levelTran!=null?levelTran.gameObject:null;

			if(levelGo!=null)
			{
				levelInfo = levelGo.GetComponent<LevelInfo>();
			}

			npcManager = GetComponent<NPCManager>();
			npcManager.Init(levelInfo);
		}
	}

	public void InitLevelModelUI()
	{
		if (type == LevelType.CatchNPC) 
		{
			
		}
	}

	void UpdateLevelTypeLogic()
	{
		// Needs npcManager, which InitLevelType sets.
		if (type == LevelType.CatchNPC) {
			npcManager.Logic();		}
		}
	
	public void OnPlayerDie()
	{
		if (type == LevelType.CatchNPC) 
		{
			if(npcManager.npcControl == null)
			{
				// Before the NPC appears, the distance is estimated from its show point:
				// NPCshowDistance 500 and RunDistance 300 give 280.
				GameDataManager.setVal(G_DataType.CDQ_DISTANCE,(int)(npcManager.NPCshowDistance + 80 - DynamicData.RunDistance));//本宫模式
			}
			else
			{
				GameDataManager.setVal(G_DataType.CDQ_DISTANCE,(int)(npcManager.npcControl.trans.position.z-PlayerControl.Instance.trans.position.z));//本宫模式
			}
		}
		// Called for every level type; without a ModelLevelManager (the test mode of Initialize)
		// there is no level to end.
		if (ModelLevelManager.instance != null)
			ModelLevelManager.instance.GameDead(showNum);
	}

	public void CompareTarget(LevelType levelType,int id)
	{
		// Counts only hits of the level's own type on a listed id.
		if (targetIDDic != null
			&&type == levelType && targetIDDic.ContainsKey(id))
		{//要追踪的类型下有包含的id
			GameDataManager.addVal(G_DataType.CUR_LEVEL_TARGET_NUM,1);
		}
	}

	public bool CompareTarget(LevelType levelType)
	{
		
		return type == levelType;
	}

	public void OnLevelComplete()
	{
		isComplete = true;
		if(type != LevelType.KillBoss)
			MusicManager.instance.PlayWinClap();//关卡得分
		// Either play the delayed sequence or pause and report at once.
		if (showFinishCGAnim) 
		{
			StartCoroutine ("ShowGameFinishDelay");
		}
		else 
		{
			Master.GameState = GameState.Pause;
			ModelLevelManager.instance.GameFinish (showNum);
		}
		
	}

	private IEnumerator ShowGameFinishDelay()
	{
		// Leaving Running stops Update's checks; about 5.2 s of waits pass before GameFinish.
		Master.GameState = GameState.LevelComplete;
		PlayerControl.Instance.character.isInvicinble = true;
		
		// Obstacles are cleared only when the device is not low quality.
		if(!QualityManager.isLow)SkillManager.Instance.skillControl.CleanObstacle();
		if (UIManager.instance != null)
			UIManager.instance.HidePanel("GameRunPanel",false);
		
		yield return new WaitForSeconds(1);
		
		PlayerControl.Instance.characterState.speed*=0.5f;
		
		CameraFollow.Instance.OnMissionComplete();
		
		Master.GameState = GameState.Pause;

		if(PlayerControl.Instance!=null)
			GameEventDispatcher.dispatcherEvent(PlayerControl.Instance, new AnimatorEvent(AnimatorEventType.Mission_Success,1));
		
		yield return new WaitForSeconds(2);
		if (UIManager.instance != null)
			UIManager.instance.HidePanel("ModelLevelGamePanel",false);
		yield return new WaitForSeconds(2.2f);//等卡牌飞，并接上模块动画消失
			
		ModelLevelManager.instance.GameFinish(showNum);
	}

	private IEnumerator ShowGameFailedDelay()
	{
		
		PlayerControl.Instance.character.isInvicinble = true;
		Master.GameState = GameState.LevelComplete;
		SkillManager.Instance.skillControl.CleanObstacle();

		yield return new WaitForSeconds(1);
		
		PlayerControl.Instance.characterState.speed*=0.5f;
		
		CameraFollow.Instance.OnMissionComplete();
		
		Master.GameState = GameState.Pause;
		
		// Integer Random.Range excludes its upper bound, so the fail animation variant is 1 or 2.
		GameEventDispatcher.dispatcherEvent(PlayerControl.Instance, new AnimatorEvent(AnimatorEventType.Mission_Failed,UnityEngine.Random.Range(1,3)));
		
		yield return new WaitForSeconds(2);

		// A run past the time limit reports time over; any other run reports finish, including one
		// OnLevelEnd sent here below the threshold.
		if (IsFailed()) {
			ModelLevelManager.instance.GameTimeOver (showNum);
		} 
		else {
			ModelLevelManager.instance.GameFinish (showNum);
		}
	}

	public void OnLevelEnd()
	{
		//只用于跑酷关卡
		if (curNum >= minStartNum)
		{
			OnLevelComplete();
		}
		else
		{
			StartCoroutine ("ShowGameFailedDelay");
		}
	}
}
