/*
 * Ends the tutorial when any collider first enters, once per activation because OnEnable resets
 * the flag.
 */
using UnityEngine;

/// <summary>
/// 教学结束触发
/// </summary>
public class TutorialEnd : MonoBehaviour 
{
    private bool isTriggered;

    void OnEnable()
    {
        isTriggered = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if(!isTriggered)
        {
            isTriggered = true;
            TutorialManager.Instance.EndTutorial();
        }
    }

}
