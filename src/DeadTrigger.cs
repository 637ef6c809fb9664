/*
 * Kills the player once on entering this trigger. It sets the character's trigger-death flag and
 * picks a respawn position: the assigned point, or else the current ground's start point. It then
 * marks health as dead and dispatches a CharacterDieEvent.
 */
using UnityEngine;

/// <summary>
/// 玩家死亡触发器
/// </summary>
public class DeadTrigger : MonoBehaviour {
    public Transform rescurrectPoint;

    public void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            // The flag turns repeat entries during a death into no-ops, and nothing here clears
            // it.
            if (!PlayerControl.Instance.character.isDieByTrigger)
            {
                PlayerControl.Instance.character.isDieByTrigger = true;
                if (rescurrectPoint != null)
                {
                    PlayerControl.Instance.character.rescurrectPoint = rescurrectPoint.position;
                }
                else
                {
                    PlayerControl.Instance.character.rescurrectPoint =  GroundManager.Instance.curGround.StartPoint.position;
                }
  
                    PlayerControl.Instance.character.healthy.isDie = true;
                    GameEventDispatcher.dispatcherEvent(PlayerControl.Instance, new CharacterDieEvent());
            }
        }
    }
}
