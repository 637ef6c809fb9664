/*
 * Relays parameterless calls on the player model to PlayerAttackCtrl: starting the defense battle
 * and, except on low quality, the beat particle, and it also destroys the "pifeng" child.
 */
using UnityEngine;

public class PlayerAnimationEventReceiver : MonoBehaviour {

    public void HideCloak() {
        Destroy(transform.FindChild("pifeng").gameObject);
    }

    public void ShowSummonButton() {
        StartBattle();
    }

    public void StartBattle() {
        PlayerControl.Instance.attackCtrl.StartSingleManBattle();
    }
    public void CreateBeatParticle() {
        if(!QualityManager.isLow)
        {
            PlayerControl.Instance.attackCtrl.CreateBeatParticle();
        }
    }

}
