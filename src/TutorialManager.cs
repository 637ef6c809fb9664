/*
 * Drives tutorial prompts through UIManager's TutorialPanel. ShowTutorial records the expected
 * gesture and displays it. While a prompt shows, HandleInput lets a swipe through only if its
 * direction appears in the gesture's name, and rewrites any other swipe to None. A match or
 * InputCorrect clears the prompt. Text tips hide themselves after their own seconds. EndTutorial
 * hides the panel, saves the flag as 0 and, in level mode, starts the level.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 新手教学：在 TutorialPanel 上显示手势/点击提示和文字提示，教学结束后存档。
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static TutorialManager Instance { get; private set; }

    // 存档标记：1 = 教学还没完成
    const string TutorialKey = "Tutorial";

    bool isShowing;     // 有提示在等玩家操作
    Gesture curGesture;
    float tipTime;

    public bool IsTutorialByPlayerPrefs
    {
        get { return PlayerPrefs.GetInt(TutorialKey, 1) == 1; }
    }

    // 教学进行中，和存档标记是同一个值
    public bool IsTutorial
    {
        get { return IsTutorialByPlayerPrefs; }
    }

    void Awake()
    {
        Instance = this;
    }

    // 有提示时只认提示的手势（LEFTUP 认左滑和上滑），其他滑动作废
    public void HandleInput(ref SwipeDir dir)
    {
        if (!isShowing)
            return;
        // For example Left becomes LEFT, which LEFTUP contains, so the prompt clears and the swipe
        // goes on unchanged.
        if (curGesture.ToString().Contains(dir.ToString().ToUpper()))
            ClearTutorial();
        else
            dir = SwipeDir.None;
    }

    // 玩家点中了目标
    public void InputCorrect()
    {
        if (isShowing)
            ClearTutorial();
    }

    public void ShowTutorial(Gesture gesture, GameObject clickTarget)
    {
        isShowing = true;
        curGesture = gesture;
        UIManager.instance.ShowPanel("TutorialPanel");
        UIManager.instance.CallPanelFunction("TutorialPanel", "ShowGesture", gesture);
        if (clickTarget != null)
            UIManager.instance.CallPanelFunction("TutorialPanel", "ShowClickTarget", clickTarget);
    }

    void ClearTutorial()
    {
        isShowing = false;
        UIManager.instance.CallPanelFunction("TutorialPanel", "HideGesture", null);
    }

    public void ShowTutorialTip(string text, float seconds)
    {
        tipTime = seconds;
        UIManager.instance.ShowPanel("TutorialPanel");
        UIManager.instance.CallPanelFunction("TutorialPanel", "ShowTip", text);
        // Stopping by name first restarts the timer, so an older tip's coroutine cannot hide a
        // newer tip early.
        StopCoroutine("TipTimeOut");
        StartCoroutine("TipTimeOut");
    }

    private IEnumerator TipTimeOut()
    {
        yield return new WaitForSeconds(tipTime);
        UIManager.instance.CallPanelFunction("TutorialPanel", "HideTip", null);
    }

    public void EndTutorial()
    {
        isShowing = false;
        // Stops a pending tip timer so it cannot send HideTip after the panel is gone.
        StopCoroutine("TipTimeOut");
        UIManager.instance.HidePanel("TutorialPanel");
        PlayerPrefs.SetInt(TutorialKey, 0);
        PlayerPrefs.Save();
        if (GameControl.Instance.isLevelMode)
            LevelModelManager.Instance.StartLevelAfterTutorial();
    }
}
