/*
 * Declares the shared enums for game modes, states, input, obstacles, spawning, monsters, skills,
 * level goals and player actions, with no logic. Each enum numbers its members from zero in the
 * order written, except LevelType, whose members are pinned to 1 through 9.
 */
using UnityEngine;

public enum GameMode
{
    None, NormalRun, SplineRun, RunAndScroll, Defense
};

/// <summary>
/// None is 0 here as in GameMode, so an unset field of this type reads as None rather than a real
/// state.
/// </summary>
public enum GameState
{
    None,
    Start,
    Pause,
    Running,
    Die,
    Resume,
    LevelComplete
};

public enum InputMode
{
    FourDirect,
    CutTarget
};

public enum CharacterStateType { Running, SplineRun };
public enum MonsterAttakType { 近战, 远程 };
public enum BulletOwner { 玩家, 怪物 };
public enum BulletEmitterType { 单粒子弹, 激光, 自由方向弹幕, 水平旋转弹幕 };
/// <summary>
/// Middle is 0, so an uninitialised Position is Middle.
/// </summary>
public enum Position { Middle, Left, Right };
public enum TriggerType { 普通, 上跳, 下滑 }
public enum ObstacleMoveType { 静态障碍, 两点移动, 原地漂浮, 曲线移动, 向目标移动 };
public enum GroundType { Normal, IsLoading, Rainbow, Boss,Tutorial };
public enum StatisticsType { 障碍, 怪物 };
public enum AIType { 忽略, 普通, 道具 };
public enum TriggerResult { 角色受伤, 生成物体, 点击击飞, 碰撞击飞, 加速, 弹跳 };
public enum ActiveType { 无, 主角距离, 主角碰撞, 障碍碰撞 };
public enum ObstacleAudioType { 无, 无限循环, 动画触发, 碰撞触发, 距离触发 };
public enum ObstacleAwardType { 手动摆放, 物体位置 };
public enum ObstacleAnimType { 无, 待机循环, 待机循环加距离触发, 播放一次加距离触发, 距离触发加待机循环, 待机循环加碰撞触发, 随机动画 };
/// <summary>
/// ObstacleWrapMode, SpawnWrapMode and eWrapMode, and likewise the orientation and end-point enums
/// below, are distinct types with matching members, so converting between them needs a cast that
/// relies on that matching order.
/// </summary>
public enum ObstacleWrapMode { ONCE, LOOP };
public enum ObstacleOrientationMode { NODE, TANGENT };
public enum ObstacleEndPointsMode { AUTO, AUTOCLOSED, EXPLICIT };
/// <summary>
/// Num takes the value 4, one past the four kinds before it, so it equals their count.
/// </summary>
public enum SpawnType { 障碍物, 收集物, 道具, 怪物, Num }
public enum SpawnGroupType { 曲线, 手动 }
public enum SpawnWrapMode { ONCE, LOOP };
public enum SpawnOrientationMode { NODE, TANGENT };
public enum SpawnEndPointsMode { AUTO, AUTOCLOSED, EXPLICIT };
public enum eWrapMode { ONCE, LOOP };
public enum eOrientationMode { NODE, TANGENT };
public enum eEndPointsMode { AUTO, AUTOCLOSED, EXPLICIT };
public enum MonsterStats { 无, 出场, 待机, 追踪目标, 攻击, 受伤, 死亡, 回收资源 }
public enum BulletType { 直线, 跟踪导弹 }
public enum PropSpawnType { Magnet, Flyer, Shield ,PetItem,SkillItem}
public enum SkillType
{
    NONE,
    GrowUp,
    MAGNET,
    SPEEDUP,
    FLY_BY_PET,
    CLEANOBSTACLE,
    SHIELD,
    OBSTACLE_TO_GOLD,
    FLY_BY_ITEM,
    RIDE_DRIVER,
    RIDE_AIRSHIP
};
public enum SkillLauncher
{
    NONE,
    PLAYER,
    PET,
    NPC
};

/// <summary>
/// No member is 0, so default(LevelType) names no goal; the explicit numbers keep each value fixed
/// if members are reordered.
/// </summary>
public enum LevelType
{
    GetPickup = 1,
    GetObstacle = 2,
    GetProp = 3,
    RunDistance = 4,
    RunTime = 5,
    KillBoss = 6,//杀死boss
    CatchNPC = 7,								//抓取特定NPC
    CatchRide = 8,								//骑上特定交通工具
    KillMonster = 9								//消灭某种怪物
};

public enum SwipeDir { Up, Down, Left, Right, None };
/// <summary>
/// Members run from 0 to 12 in the order written; inserting one anywhere but the end shifts the
/// values after it.
/// </summary>
public enum PlayerAction { SwipeRight, ShowFog, ForbidSkill, CanUseSkill, TestPet, ChangeMoveDirect, StopAndDefense, ChangeHorizen, CreateGameObject, RollTillStop, StopRoll, DecreaseNPCDistance, ChangeSkyboxMat }
