/*
 * Plays the pet skill cutscene. CreateSkillCG starts a coroutine on the player's SkillControl that
 * shows its skill show and mask cameras if they are set. The coroutine waits skillCGTime seconds,
 * hides the cameras again and then calls onSkillStartAniOver. Instance falls back to a scene
 * search when Awake has not stored it yet.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 技能管理：是否可以使用宠物技能，以及技能CG
/// </summary>
public class SkillManager : MonoBehaviour
{
    private static SkillManager instance;
    public static SkillManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(SkillManager)) as SkillManager;
            return instance;
        }
    }

    public bool canUseSkill = false;

    //技能CG播放时长
    public float skillCGTime = 1.5f;

    public SkillControl skillControl
    {
        // Looked up again on every access, so it follows whatever PlayerControl.Instance is at
        // that moment.
        get { return PlayerControl.Instance.GetComponent<SkillControl>(); }
    }

    void Awake()
    {
        instance = this;
    }

    //播放技能CG，结束时通知技能动画结束
    public void CreateSkillCG()
    {
        StartCoroutine(PlaySkillCG(skillControl));
    }

    private IEnumerator PlaySkillCG(SkillControl ctrl)
    {
        if (ctrl.skillShowCamera != null) ctrl.skillShowCamera.SetActive(true);
        if (ctrl.skillShowMaskCamera != null) ctrl.skillShowMaskCamera.SetActive(true);
        yield return new WaitForSeconds(skillCGTime);
        if (ctrl.skillShowCamera != null) ctrl.skillShowCamera.SetActive(false);
        if (ctrl.skillShowMaskCamera != null) ctrl.skillShowMaskCamera.SetActive(false);
        ctrl.onSkillStartAniOver();
    }
}
