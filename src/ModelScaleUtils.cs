/*
 * Scales one model over time. ScaleModel stores the start and target sizes and restarts the clock;
 * Update uses the curve's value as the fraction of the way between them. When the clock reaches
 * the last key's time, Update snaps to the target and reports to ModelScaler.instance. A new
 * ScaleModel call replaces a scale that is still running.
 */
using UnityEngine;

/// <summary>
/// 一个模型的缩放任务：按曲线从当前大小变到目标大小，完成后通知 ModelScaler。
/// </summary>
public class ModelScaleUtils : MonoBehaviour {
    // 曲线的值 0..1 是从起始大小到目标大小的进度，最后一个关键帧的时间是总时长
    public AnimationCurve scaleCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f));
    private GameObject model;
    private Vector3 startSize;
    private Vector3 targetSize;
    private float time;
    private bool isScaling = false;

    public void ScaleModel(GameObject _model, Vector3 size)
    {
        model = _model;
        startSize = model.transform.localScale;
        targetSize = size;
        time = 0f;
        isScaling = true;
    }

    void Update()
    {
        if (!isScaling) return;
        time += Time.deltaTime;
        // With the default curve the duration is 0.5 seconds.
        float duration = scaleCurve.keys[scaleCurve.length - 1].time;
        if (time >= duration)
        {
            isScaling = false;
            model.transform.localScale = targetSize;
            ModelScaler.instance.ScaleComplete(model);
            return;
        }
        // 不用 Lerp：曲线可以超过 1 做回弹
        model.transform.localScale = startSize + (targetSize - startSize) * scaleCurve.Evaluate(time);
    }

    public void destroyThis()
    {
        // Removes only this component; the model and its GameObject stay.
        Destroy(this);
    }
}
