/// <summary>
/// 活动玩法
/// </summary>
public enum GameModel { NPC }
