/*
 * Evaluates a Catmull-Rom curve through the child transforms over Duration seconds, with each
 * segment taking an equal share of the time. Setup must run first to collect the children into
 * mTransforms.
 */
using UnityEngine;

/// <summary>
/// 曲线：子节点按顺序为控制点，在 Duration 内均匀分配，点之间用 Catmull-Rom（Hermite）插值。
/// </summary>
public class SplineController : MonoBehaviour
{
    public float Duration = 10f;
    [HideInInspector]
    public Transform[] mTransforms;

    // 控制点总是取子节点，两个参数不改变结果
    public void Setup(bool autoStart, bool autoClose)
    {
        mTransforms = new Transform[transform.childCount];
        for (int i = 0; i < mTransforms.Length; i++)
            mTransforms[i] = transform.GetChild(i);
    }

    // 超出两端时取端点
    public Vector3 getPointAtTime(float t)
    {
        int last = mTransforms.Length - 1;
        // With 5 points and Duration 10, t = 6 gives u = 2.4, so segment 2 at f = 0.4. t = 10
        // gives u = 4, which becomes segment 3 at f = 1. Fewer than two children make the indexing
        // below go out of range.
        float u = Mathf.Clamp(t / Duration, 0f, 1f) * last;
        int i = Mathf.Min(Mathf.FloorToInt(u), last - 1);
        float f = u - i;
        Vector3 p0 = mTransforms[Mathf.Max(i - 1, 0)].position;
        Vector3 p1 = mTransforms[i].position;
        Vector3 p2 = mTransforms[i + 1].position;
        Vector3 p3 = mTransforms[Mathf.Min(i + 2, last)].position;
        Vector3 m1 = (p2 - p0) * 0.5f;
        Vector3 m2 = (p3 - p1) * 0.5f;
        float f2 = f * f, f3 = f2 * f;
        return p1 * (2 * f3 - 3 * f2 + 1) + m1 * (f3 - 2 * f2 + f) + p2 * (-2 * f3 + 3 * f2) + m2 * (f3 - f2);
    }
}
