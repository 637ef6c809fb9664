/*
 * Runs a sequence of monster waves, one config per wave, each preceded by a wait of that config's
 * interval. Init must run first: it initializes every generator with monsterTarget, selects the
 * first config and enables the loop. On each running frame, Update does one of three things: it
 * counts the wait, ticks the current config's generators, or advances to the next wave once
 * MonsterManager's removed count equals the wave total. After the last wave it disables itself and
 * calls RunBackAndFreeShoot.
 */
using UnityEngine;

/// <summary>
/// Monster generator manager.
/// 怪物生成器管理
/// </summary>
public class MonsterGeneratorManager : MonoBehaviour
{
    /// <summary>
    /// 每波之间的间隔时间
    /// </summary>
    public float waveInterval = 3.0f;
    /// <summary>
    /// 配置信息，1代表第一次总的怪物生成情况
    /// </summary>
    public MonsterGneratorConfig[] generatorConfigs;

    public Transform monsterTarget;

    /// <summary>
    /// 当前波的ID
    /// </summary>
    public int waveID = 0;
    /// <summary>
    /// 做第几波出现召唤按钮
    /// </summary>
    public int showSummonBtnWaveID = 0;

    private MonsterGneratorConfig curConfig = null;
    private float intervalTime = 0.0f;
    private bool isWaitInterval = false;
    public bool isEnable = false;

    private int waveTotalNum = 0; // 小波的总数

    public void OnEnable()
    {
        isEnable = false;
    }

    /// <summary>
    /// 被初始化
    /// </summary>
    public void Init()
    {
        waveID = 0;
        // The removed count starts at 0 for the first wave, as at every wave change.
        MonsterManager.Instance.monsterRemovedNum = 0;
        for (int i = 0; i < generatorConfigs.Length; i++)
        {
            for (int j = 0; j < generatorConfigs[i].generators.Length; j++)
            {
                generatorConfigs[i].generators[j].Init(monsterTarget);
            }
        }
        // generatorConfigs must hold at least one entry, since index 0 is read here
        // unconditionally.
        curConfig = generatorConfigs[0];
        waveTotalNum = curConfig.GetTotalNum();
        waveInterval = curConfig.interval;

        isEnable = true;

        intervalTime = 0;
        isWaitInterval = true;
        if (LTUIInterface.instance != null)
            LTUIInterface.instance.ShowTowerAlert(waveID + 1, waveTotalNum, generatorConfigs.Length);
        // A value of 0 shows the summon button as the first wave begins. Otherwise the button is
        // shown in Update when wave number showSummonBtnWaveID (counted from 1) finishes.
        if (showSummonBtnWaveID == 0)
        {
            PlayerControl.Instance.attackCtrl.ShowSummonButton();
        }
        if (GameControl.Instance.isLevelMode)
            LevelModelManager.Instance.SetTargetNum(GetMonsterTotalNum());
    }
    
    // Update is called once per frame
    public void Update()
    {
        if (Master.GameState == GameState.Running)// 准备状态打怪会报错
        {
            if (isEnable)
            {
                if (isWaitInterval)
                {
                    intervalTime += Time.deltaTime;
                    // Strict comparison: with interval 3, the wait ends on the first frame where
                    // the accumulated time exceeds 3 seconds.
                    if (intervalTime > waveInterval)
                    {
                        isWaitInterval = false;
                    }
                }
                else
                {
                    if (isWaveFinish)
                    {
                        // While this holds, the wave does not advance. The branch repeats every
                        // frame until the player is riding, and only then does waveID move on.
                        if (showSummonBtnWaveID == (waveID + 1) && !PlayerControl.Instance.character.isRide)
                        {
                            PlayerControl.Instance.attackCtrl.ShowSummonButton();
                        }
                        else
                        {
                            waveID++;
                            // With 3 configs, waveID reaches 1 and then 2 here, each with a new
                            // wait. Reaching 3 ends the sequence.
                            if (waveID < (generatorConfigs.Length))
                            {
                                intervalTime = 0;
                                isWaitInterval = true;
                                curConfig = generatorConfigs[waveID];
                                waveTotalNum = curConfig.GetTotalNum();
                                waveInterval = curConfig.interval;
                                // The removed counter belongs to MonsterManager and is reset per
                                // wave, so isWaveFinish compares only this wave's removals.
                                MonsterManager.Instance.monsterRemovedNum = 0;
                                if (LTUIInterface.instance != null)
                                    LTUIInterface.instance.ShowTowerAlert(waveID + 1, waveTotalNum, generatorConfigs.Length);
                            }
                            else
                            {
                                // After the last wave the manager disables itself; Init must be
                                // called to run again.
                                // The boat then turns back and runs on shooting.
                                curConfig = null;
                                isEnable = false;
                                Debug.Log("塔防结束！");
                                PlayerControl.Instance.RunBackAndFreeShoot();
                            }
                        }
                    }
                    else
                    {
                        curConfig.Update();
                    }
                }
            }
        }
    }

    bool isWaveFinish
    {
        get
        {
            // Exact equality: the wave ends only when removals equal the sum of the maxNum values
            // of the config's generators.
            return MonsterManager.Instance.monsterRemovedNum == waveTotalNum;
        }
    }

    [ContextMenu("获取怪物总数")]
    public int GetMonsterTotalNum()
    {
        // Sums the totals of all configs. Init passes this to the level target when level mode is
        // on.
        int num = 0;
        for (int i = 0; i < generatorConfigs.Length; i++)
        {
            num += generatorConfigs[i].GetTotalNum();
        }
        Debug.Log("怪物总数：" + num);
        return num;
    }
}
