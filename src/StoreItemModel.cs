/// <summary>
/// 商店物品数据（data/store.xml 一行）
/// </summary>
public class StoreItemModel
{
    /// <summary>
    /// Plain data row; every field except ID is text, price included.
    /// </summary>
    public int ID;
    public string bigspriteName;
    public string smallspriteName;
    public string price;
    public string title;
    public string description;
    public string buttonspriteName;
}
