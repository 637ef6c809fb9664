/*
 * Shows, hides and messages UI panels looked up by name under this object. showAlertTip stores the
 * text, shows AlertTipPanel and passes it the text. It then restarts a tipTime-second coroutine
 * that clears alertTip and hides that panel.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// UI 根节点：界面是它下面按名字找的子物体（隐藏的也能找到），显示/隐藏就是激活/关闭。
/// </summary>
public class UIManager : MonoBehaviour {
    public static UIManager instance;
    public float tipTime = 2f;          // 提示显示的时间
    [HideInInspector]
    public string alertTip;             // 正在显示的提示，隐藏后为 null

    void Awake()
    {
        instance = this;
    }

    public GameObject GetPanel(string panelName)
    {
        // A name containing slashes is followed as a path through nested children.
        Transform panel = transform.FindChild(panelName);
        return panel != null ? panel.gameObject : null;
    }

    // priority 是界面层级，界面都在同一层，不影响显示
    public void ShowPanel(string panelName, int priority = 0)
    {
        GameObject panel = GetPanel(panelName);
        if (panel != null)
            panel.SetActive(true);
    }

    public void HidePanel(string panelName, bool flag = true)
    {
        GameObject panel = GetPanel(panelName);
        if (panel != null)
            panel.SetActive(false);
    }

    // 没有这个界面时不发
    public void CallPanelFunction(string panelName, string method, object arg)
    {
        GameObject panel = GetPanel(panelName);
        if (panel != null)
            panel.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
    }

    // 提示显示 tipTime 秒后自己隐藏；有 AlertTipPanel 时把文字发给它
    public void showAlertTip(string tip)
    {
        alertTip = tip;
        GameObject panel = GetPanel("AlertTipPanel");
        if (panel != null)
        {
            panel.SetActive(true);
            panel.SendMessage("SetTip", tip, SendMessageOptions.DontRequireReceiver);
        }
        StopCoroutine("HideAlertTip");
        // Restarting by name gives each new tip the full tipTime, even if an earlier tip was still
        // showing.
        StartCoroutine("HideAlertTip");
    }

    private IEnumerator HideAlertTip()
    {
        yield return new WaitForSeconds(tipTime);
        alertTip = null;
        HidePanel("AlertTipPanel");
    }
}
