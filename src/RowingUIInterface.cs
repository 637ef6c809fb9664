/*
 * Declares a camera getter and PayBuyStoreGoods taking an int or Item.
 */
using UnityEngine;

public interface RowingUIInterface
{
    Camera GetMainCamera();

    void PayBuyStoreGoods(int goodsId);

    void PayBuyStoreGoods(Item goodsId);
}
