using UnityEngine;

/// <summary>
/// Order fixes the integer each event maps to; add new events only at the end.
/// </summary>
public enum AnimatorEventType
{
    Turn_Left,			//左转
    Turn_Right,			//右往
    Jump,				//普通跳跃
    HighJump,			//高跳跃
    Roll,				//滚动
    Hurt,				//受伤
    Dead,				//死亡
    Resurrection,		//复活
    SpeedChange,		//速度改变
    Rise_To_Air,		//腾空
    Fall_To_Ground,		//落地
    Use_Skill,			//使用技能
    Pet_Idle,			//宠物待机
    Role_Idle,			//角色待机
    Need_Pet,			//需要宠物
    Mission_Success,
    Mission_Failed,
    HitEnemy,
    RollLoop,
};
