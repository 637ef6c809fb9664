/*
 * On the first collider entry after enabling, shows textString as a tutorial tip with showTime,
 * which defaults to 2.
 */
using UnityEngine;

/// <summary>
/// 教学提示触发
/// </summary>
public class TutorialShowTip : MonoBehaviour 
{
    public string textString;
    public float showTime = 2;

    [HideInInspector]
    public bool isTriggered;

    void OnEnable()
    {
        isTriggered = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (!isTriggered)
        {
            isTriggered = true;
            TutorialManager.Instance.ShowTutorialTip(textString, showTime);
        }
    }
}
