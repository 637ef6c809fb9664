/*
 * Runs in LateUpdate, after the player has moved. Normally it sets the camera distance behind and
 * height above the player along the current state's move direction. After OnMissionComplete it
 * instead eases to an offset in the player's rotated frame, chosen by SetCompleteAnimID. Either
 * way it then looks at a point lookHeight above the player, and ShakeCamera adds random X and Y
 * jitter for shakeDuration seconds.
 */
using UnityEngine;

/// <summary>
/// 主相机跟随主角：在主角移动方向的后上方看着主角；可以震屏、显示雾、播放关卡完成镜头。
/// </summary>
public class CameraFollow : MonoBehaviour {
    public static CameraFollow Instance;
    public float height = 3f;
    public float distance = 6f;
    public float lookHeight = 1f;
    public float shakeDuration = 0.3f;
    public float shakeAmount = 0.2f;
    public GameObject[] fogs;
    // 完成镜头的位置（主角朝向的空间，在主角前方回看），按 SetCompleteAnimID 选择：0 普通，1 炮台
    public Vector3[] completeOffsets = { new Vector3(0f, 2f, 5f), new Vector3(4f, 3f, 4f) };
    public float completeSpeed = 2f;
    private float shakeTime;
    private int completeAnimID;
    private bool isMissionComplete = false;

    void Awake()
    {
        Instance = this;
    }

    void LateUpdate()
    {
        PlayerControl player = PlayerControl.Instance;
        Transform target = player.trans;
        if (isMissionComplete)
        {
            // completeAnimID must index completeOffsets, so 0 or 1 with the default array.
            Vector3 pos = target.position + target.rotation * completeOffsets[completeAnimID];
            transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * completeSpeed);
        }
        else
        {
            Vector3 dir = player.characterState.GetMoveDirect().normalized;
            // The follow position is set outright each frame, with no smoothing.
            transform.position = target.position - dir * distance + Vector3.up * height;
        }
        transform.LookAt(target.position + Vector3.up * lookHeight);
        if (shakeTime > 0f)
        {
            shakeTime -= Time.deltaTime;
            transform.position += new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0f);
        }
    }

    public void ShakeCamera()
    {
        shakeTime = shakeDuration;
    }

    public void ShowFog(int id)
    {
        fogs[id].SetActive(true);
    }

    public void SetCompleteAnimID(int id)
    {
        completeAnimID = id;
    }

    public void OnMissionComplete()
    {
        isMissionComplete = true;
    }
}
