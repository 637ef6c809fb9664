/// <summary>
/// 物品及数量
/// </summary>
public class Item
{
    public int itemId;
    public int Count;
}
