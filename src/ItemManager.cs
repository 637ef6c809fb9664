/*
 * Reads each item's count from PlayerPrefs under "Item_" plus its numeric id and returns it as a
 * new Item; an id never saved gives count 0.
 */
using UnityEngine;

/// <summary>
/// 玩家拥有的物品。数量只在购买时写入（PlayerPrefs "Item_id"），默认没有任何物品。
/// </summary>
public class ItemManager : MonoBehaviour
{
    public static ItemManager instance;

    void Awake()
    {
        instance = this;
    }

    public Item GetItem(ItemID itemID)
    {
        return CloneItem((int)itemID, PlayerPrefs.GetInt("Item_" + (int)itemID, 0));
    }

    public Item CloneItem(int itemId, int count)
    {
        Item item = new Item();
        item.itemId = itemId;
        item.Count = count;
        return item;
    }
}
