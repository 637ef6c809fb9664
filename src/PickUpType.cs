/// <summary>
/// 收集物类型（预制体里存的是序号，COIN_MOVE 为默认值）
/// </summary>
public enum PickUpType { COIN_MOVE, ELECTRIC }
