/// <summary>
/// GameDataManager 存储的数据键
/// </summary>
public enum G_DataType
{
    /// <summary>
    /// BingPet, Data_Current_Pet and InGamePet read -1 from GameDataManager.getVali when unset;
    /// other keys read 0.
    /// </summary>
    BingPet,
    CDQ_DISTANCE,
    CUR_LEVEL_TARGET_NUM,
    Data_Current_Pet,
    EVT_CurrentResurrectionCoidCost,
    EVT_NoDriverTimes,
    InGamePet,
    KILL_NUM,
    LEVEL_KILLNUM_NUM,
    NEW_RECORD_FLAG,
    NPC_ID,
    NPC_SCORE
}
