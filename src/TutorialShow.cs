/*
 * On the first collider entry after enabling, asks the tutorial manager to show the configured
 * gesture hint with its click target.
 */
using UnityEngine;

/// <summary>
/// 教学引导触发
/// </summary>
public class TutorialShow : MonoBehaviour 
{
    public Gesture gesture = Gesture.LEFTUP;

    public GameObject clickTarget;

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
            TutorialManager.Instance.ShowTutorial(gesture, clickTarget);
        }
    }
}
