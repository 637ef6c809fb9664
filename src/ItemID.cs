/// <summary>
/// 物品id（值即物品id）
/// </summary>
public enum ItemID { HUASHENGGAO = 1 }
