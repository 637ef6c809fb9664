/*
 * Runs a one-shot action, picked from the PlayerAction enum in the Inspector, when a collider
 * tagged "Player" enters this trigger. Each action reaches into a shared singleton (PlayerControl,
 * SkillManager, CameraFollow, GroundManager, SkyboxCtrl or the UI) and changes it. The optional
 * prefab, objTrans and iParam fields are inputs that only some actions read. The trigger fires
 * once and is armed again each time the component is enabled.
 */
using UnityEngine;

public class PlayerActionInput : MonoBehaviour
{
    public PlayerAction action = PlayerAction.SwipeRight;
    public GameObject prefab;
    public Transform objTrans;
    /// <summary>
    /// Used by StopAndDefense as the driver id and by ChangeSkyboxMat as the skybox material index.
    /// </summary>
    public int iParam;
    /// <summary>
    /// Latches after the first player contact so later contacts or other colliders on the player do
    /// nothing.
    /// </summary>
    bool isTriggered = false;

    void OnEnable()
    {
        // Disabling and then enabling the object clears the latch, so a reused trigger can fire
        // again.
        isTriggered = false;
    }

    void OnTriggerEnter(Collider col)
    {
        if (isTriggered) return;
        if(col.CompareTag("Player"))
        {
            isTriggered = true;
            switch(action)
            {
                case PlayerAction.SwipeRight:
                    PlayerControl.Instance.characterState.HandleSwipe(SwipeDir.Right);
                    break;
                case PlayerAction.ShowFog:
                    CameraFollow.Instance.ShowFog(0);
                    break;
                case PlayerAction.ForbidSkill:
                    SkillManager.Instance.skillControl.EndFly();
                    SkillManager.Instance.skillControl.EndGrowUp();
                    SkillManager.Instance.canUseSkill = false;
                    break;
                case PlayerAction.CanUseSkill:
                    SkillManager.Instance.canUseSkill = true;
                    break;
                case PlayerAction.TestPet:
                    // The pet panel opens only when the character is not grown up and the
                    // EVT_NoDriverTimes value is zero or less.
                    if(!PlayerControl.Instance.character.isGrowUp && GameDataManager.getVali(G_DataType.EVT_NoDriverTimes) <= 0)
                    {
                        LTUIInterface.instance.ShowTestPetPanel();
                    }
                    break;
                case PlayerAction.ChangeMoveDirect:
                    GroundManager.Instance.ReverseMoveDirection(true);
                    PlayerControl.Instance.character.isRunBack = true;
                    break;
                case PlayerAction.StopAndDefense:
                    // Player input stops, so PlayerControl.Update no longer calls HandleInput
                    // until EnableInput is set back to true.
                    PlayerControl.Instance.EnableInput = false;
                    PlayerControl.Instance.character.trackId = 0;
                    PlayerControl.Instance.attackCtrl.driverId = iParam;
                    if(prefab != null)
                        PlayerControl.Instance.attackCtrl.defenseTowerCtrl = prefab.GetComponent<DefenseTowerCtrl>();
                    // The generator is read from this trigger's own GameObject.
                    // PlayerAttackCtrl.StartSingleManBattle calls Init on it later, so this action
                    // must run before that battle starts.
                    PlayerControl.Instance.attackCtrl.monsterGenManager = GetComponent<MonsterGeneratorManager>();
                    PlayerControl.Instance.playerAnimCtrl.PlayHunkerAnim();
                    SkillManager.Instance.canUseSkill = false;
                    if(LTUIInterface.instance != null)
                        LTUIInterface.instance.HideSkillBtn();
                    break;
                case PlayerAction.ChangeHorizen:
                    PlayerControl.Instance.playerInput.ReverseHorizon();
                    break;
                case PlayerAction.CreateGameObject:
                    if(prefab != null && objTrans != null)
                    {
                        GameObject obj = (GameObject)GameObject.Instantiate(prefab, objTrans.position, objTrans.rotation);
                        // Gives the clone the prefab's name, without Unity's "(Clone)" suffix.
                        obj.name = prefab.name;
                    }
                    break;
                case PlayerAction.RollTillStop:
                    PlayerControl.Instance.playerInput.SetVerticalMove(false);
                    // Pairs with StopRoll: RollLoop with 1 starts the looping roll and turns
                    // vertical moves off; StopRoll sends 0 and turns them back on.
                    GameEventDispatcher.dispatcherEvent(PlayerControl.Instance, new AnimatorEvent(AnimatorEventType.RollLoop, 1));
                    break;
                case PlayerAction.StopRoll:
                    PlayerControl.Instance.playerInput.SetVerticalMove(true);
                    PlayerControl.Instance.playerAnimCtrl.Reset();
                    GameEventDispatcher.dispatcherEvent(PlayerControl.Instance, new AnimatorEvent(AnimatorEventType.RollLoop, 0));
                    break;
                case PlayerAction.DecreaseNPCDistance:
                    GameEventDispatcher.dispatcherEvent(PlayerControl.Instance, new DecreaseNPCDistanceEvent(5));
                    break;
                case PlayerAction.ChangeSkyboxMat:
                    SkyboxCtrl.Instance.SetSkyBoxMaterial(iParam);
                    break;
            }
        }
    }
}
