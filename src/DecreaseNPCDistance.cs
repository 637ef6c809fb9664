/*
 * When the player first enters this trigger, a DecreaseNPCDistanceEvent carrying distance is
 * dispatched with PlayerControl.Instance as sender. The isTriggered flag limits this to once per
 * enable, and OnEnable clears the flag.
 */
using UnityEngine;

/// <summary>
/// Decrease NPC distance. 角色进入此点，npc距离缩短
/// </summary>
public class DecreaseNPCDistance : MonoBehaviour
{
    public float distance = 10.0f; // 角色进入此点，npc距离缩短
    private bool isTriggered = false;

    private void OnEnable()
    {
        isTriggered = false;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            if (!isTriggered)
            {
                isTriggered = true;
                GameEventDispatcher.dispatcherEvent(PlayerControl.Instance, new DecreaseNPCDistanceEvent(distance));
            }
        }
    }
}
