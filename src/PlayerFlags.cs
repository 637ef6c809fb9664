/*
 * Holds per-run player state. Init clears the round counters and power-up flags, stamps the start
 * time, and clears the cost-item dictionary for reuse. PlayGameNum keeps the games-played count in
 * PlayerPrefs.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 存储一些跑酷逻辑判断flag
/// </summary>
public class PlayerFlags : MonoBehaviour
{
	/// <summary>
	/// Holds the coin count minus 11213; read and write it through singleRoundCoin.
	/// </summary>
	public int _singleRoundCoin;
	public string singleRoundCoinEncode;
	public int disCheck;//用于自由结束后里程检查，没有UI没有的状态下的里程检查
	public int resurectCount;//复活次数
	public int beatBossCount = 0;//击败boss的次数
	public bool isPre1000;//1000m之前还是之后
	public Dictionary<int, Item> costItems;//一局中物品使用数量
	public string startTime;//一局的开始时间，格式：2014-9-23 09:09:53
	public bool isRideShark;
	public bool isShield;
	public bool isMagnet;
	public bool isDoubleCoin;//是否拥有双倍金币物品
	public Item acquiredToyCard; // 获取pickup_toys 可用于VIP提示 再次游戏时从Planet action中创建
	public  int acquiredToyCardDistance; // 获取pickup_toys 可用于VIP提示 再次游戏时从map中销毁

	public static PlayerFlags instance;

	void Awake()
	{
		instance = this;
	}

	public void Init()
	{
		singleRoundCoin = 0;
		resurectCount = 0;
		beatBossCount = 0;
		disCheck = 1;
		isPre1000 = true;
		startTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		GameDataManager.setVal(G_DataType.NEW_RECORD_FLAG, 1);
		isRideShark = false;
		isShield = false;
		isMagnet = false;
		acquiredToyCard=null;
		acquiredToyCardDistance = 0;
		// On only when ItemManager exists and the player holds at least one HUASHENGGAO item.
		isDoubleCoin = ItemManager.instance != null && ItemManager.instance.GetItem(ItemID.HUASHENGGAO).Count > 0;
		if(costItems == null)
		{
			costItems = new Dictionary<int, Item>();
		}
		else
		{
			costItems.Clear();
		}
	}
	
	/// <summary>
	/// Init sets this to 0, which stores -11213 in the backing field; reading adds the constant
	/// back.
	/// </summary>
	public int singleRoundCoin
	{
		get
		{
			return _singleRoundCoin + 11213;
		}
		set
		{
			_singleRoundCoin = value - 11213;
		}
	}
	
	public int PlayGameNum
	{
		get{
			return PlayerPrefs.GetInt("playGameNum",0);
		}

        //0-2为新手
		set
		{
            // Saved at once so the count survives a quit.
            PlayerPrefs.SetInt("playGameNum",value);
			PlayerPrefs.Save ();
		}
	}

	public bool isNewbie()
	{
        return PlayGameNum < 3;
	}

	public void AddCostItem(ItemID itemID, int num)
	{
		AddCostItem((int)itemID, num);
	}
	
	/// <summary>
	/// Adds to an existing entry; otherwise clones the item with num as its count and files it
	/// under the clone's itemId. costItems exists only after Init.
	/// </summary>
	public void AddCostItem(int itemID, int num)
	{
		if(costItems.ContainsKey(itemID))
		{
			costItems[itemID].Count += num;
		}
		else
		{
			Item item = ItemManager.instance.CloneItem(itemID, num);
			costItems.Add(item.itemId, item);
		}
	}
}
