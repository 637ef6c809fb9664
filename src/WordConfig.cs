/// <summary>
/// 游戏各界类文字配置
/// </summary>
public class WordConfig
{
    //游戏复活界面升级提示文字
    public const string RESURRECTUI_UPGRADE_TIP = "人家需要更厉害的船啦！";

    //游戏复活界面复活提示文字
    public const string RESURRECTUI_RESURRECT_TIP = "动感超人，快救救我！";

    //游戏界面绑敢label的sprite名称
    public const string GAMERUNUI_BINGGANHE_SPRITENAME = "binggan";
    //游戏界面绑包label的sprite名称
    public const string GAMERUNUI_HANBAO_SPRITENAME = "hanbao";
    //游戏界面雪糕label的sprite名称
    public const string GAMERUNUI_XUEGAO_SPRITENAME = "xuegao";



    //人物模型资源地址
    public const string PLAYER_MODEL_RESOURCE_PATH = "Players/Player_";

    //宠物模型资源地址
    public const string PET_MODEL_RESOURCE_PATH = "Players/Pets/Pet_";

    //滑板模型资源地址
    public const string SKAKEBOARD_MODEL_RESOURCE_PATH = "Players/Skateboard/Skateboard_";

    //驾驶机械模型资源地址
    public const string DRIVER_MODEL_RESOURCE_PATH = "Players/Driver/Driver_";

    //NPC模型资源路径
    public const string NPC_MODEL_RESOURCE_PATH = "Npc/Npc_";
}
