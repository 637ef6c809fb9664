/*
 * Editor helper that places collectibles along a curve through the child objects whose names start
 * with point. CreateGolds reads their local positions and samples a Catmull-Rom curve about every
 * spacing units. It asks SpawnManager for one collectible per sample and parents it here.
 * HideSplineController saves the points into splinePointsPos and then deletes them, so CreateGolds
 * has to run first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 曲线收集物组：沿名为 point 的控制点子物体生成收集物（编辑器中由 PickupSpawnGroup 调用）
/// </summary>
public class SpawnCreater : MonoBehaviour
{
    //控制点坐标（控制点删除后保留）
    public Vector3[] splinePointsPos;

    //收集物间距
    public float spacing = 3f;

    private List<Vector3> ControlPoints()
    {
        List<Vector3> points = new List<Vector3>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.name.StartsWith("point"))
                points.Add(child.localPosition);
        }
        return points;
    }

    //沿 Catmull-Rom 曲线按间距生成收集物
    public void CreateGolds()
    {
        List<Vector3> p = ControlPoints();
        int spawnID = GetComponent<PickupSpawnGroup>().spawnID;
        List<Vector3> golds = new List<Vector3>();
        // An empty point list throws here; a single point yields only that one collectible.
        golds.Add(p[0]);
        for (int i = 0; i < p.Count - 1; i++)
        {
            Vector3 p0 = p[Mathf.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Mathf.Min(i + 2, p.Count - 1)];
            // A 10-unit segment with spacing 3 gives round(3.33) = 3 steps at t = 1/3, 2/3 and 1.
            // t = 0 is skipped because the previous segment, or the line above, already placed
            // that point.
            int steps = Mathf.Max(1, Mathf.RoundToInt(Vector3.Distance(p1, p2) / spacing));
            for (int s = 1; s <= steps; s++)
            {
                float t = (float)s / steps;
                golds.Add(0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t)
                    + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t)));
            }
        }
        foreach (Vector3 pos in golds)
        {
            GameObject gold = SpawnManager.Instance.GetSpawnObjectInEdit(SpawnType.收集物, spawnID);
            gold.transform.parent = transform;
            gold.transform.localPosition = pos;
            gold.transform.rotation = Quaternion.Euler(90, 0, 0);
        }
    }

    //记录控制点坐标后把控制点从层级中删除
    public void HideSplineController()
    {
        splinePointsPos = ControlPoints().ToArray();
        // Walks backward so destroying a child does not shift the indices still to be visited.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if (transform.GetChild(i).name.StartsWith("point"))
                DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }
}
