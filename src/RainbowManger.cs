/*
 * Singleton that turns the rainbow road object on and off. Awake stores the instance, so the last
 * component to wake is the one callers reach.
 */
using UnityEngine;

/// <summary>
/// 彩虹路：飞行道具飞行期间显示的天空道路
/// </summary>
public class RainbowManger : MonoBehaviour
{
    public static RainbowManger instance;

    public GameObject rainbowRoad;

    void Awake()
    {
        instance = this;
    }

    public void EnterRainbowRoad()
    {
        rainbowRoad.SetActive(true);
    }

    //没有进入彩虹路时（宠物飞行）什么也不做
    public void ExitRainbowRoad()
    {
        rainbowRoad.SetActive(false);
    }
}
