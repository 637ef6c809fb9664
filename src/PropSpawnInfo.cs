/*
 * Serializable record of one placed prop in map data: its local transform, spawn id, collider
 * radius, duration and show rate.
 */
using UnityEngine;

/// <summary>
/// 道具序列化信息（地图数据）
/// </summary>
[System.Serializable]
public class PropSpawnInfo
{
    public Vector3 localPosition;
    public Quaternion localRotation;
    public Vector3 localScale;
    public int spawnID;
    public float colliderRadius;
    public float duration;
    public float showRate;
}
