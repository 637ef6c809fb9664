using UnityEngine;
using System.Collections;
using PathologicalGames;
using System.Collections.Generic;

/// <summary>
/// 敌机/怪物跳出水面射击
/// </summary>
public class TapAttack : MonoBehaviour
{
    /// <summary>
    /// The lift is added to a unit direction, so 0.4 means 40% of flySpeed upward at launch.
    /// </summary>
    public float upSpeed = 0.4f;//起飞向上速度,相对于飞的速度的值
    /// <summary>
    /// Subtracted per second of flight from that lift, so with 0.4 the path turns downward after
    /// 0.4 s.
    /// </summary>
    public float gravity = 1f;//重力加速度
    public float flySpeed = 40f;//飞行速度

    private Camera Cam;
    public Animation ani;
    private bool isJump;
    private Transform boat;
    public Transform child;
    /// <summary>
    /// Trigger distance to the boat; compared as a square so no square root is needed each frame.
    /// </summary>
    public float gap;

    private float flyTime;
    private bool fly;
    public AnimationClip JumpFromWater;

    /// <summary>
    /// 是否为可点击状态
    /// </summary>
    public bool showCross;

    private float sqrDis;

    void Start()
    {
        Cam = CameraFollow.Instance.gameObject.GetComponent<Camera>();
        if (GameControl.Instance != null)
            boat = PlayerControl.Instance.trans;
    }

    void OnEnable()
    {
        isJump = false;
        fly = false;
        flyTime = 0;
        showCross = false;
        // Sampling frame zero and stopping leaves a reused instance posed at the start of the jump
        // clip until it fires.
        ani[JumpFromWater.name].time = 0;
        ani.Play(JumpFromWater.name);
        ani.Sample();
        ani.Stop();
    }

    void OnDisable()
    {
        // Restores the child's resting offset, since the fly-away moves the child and not this
        // object.
        child.localPosition = new Vector3(1.831609f, -1.529627f, -1.661295f);
    }

    
    /// <summary>
    /// The cross becomes tappable only after the jump clip has fully played.
    /// </summary>
    IEnumerator playAnim()
    {
        ani.Play("JumpFromWater");
        yield return new WaitForSeconds(ani["JumpFromWater"].length);
        showCross = true;
        ani.Play("AwaitLocal");
        ani.wrapMode = WrapMode.Loop;
    }

    // Update is called once per frame
    void Update()
    {
        // The jump starts once, the first frame the boat comes within gap; without the game's
        // control there is no boat to wait for.
        if (!isJump && boat != null)
        {
            sqrDis = (transform.position - boat.position).sqrMagnitude;
            if (sqrDis < gap * gap)
            {
                isJump = true;
                StartCoroutine("playAnim");
            }
        }

        //越界攻击
        Ray screenRay;
        RaycastHit hit;

        // Taps only count after the jump and before the fly-away (flyTime stays past 0 until
        // OnEnable), so one enemy scores at most 50 per activation.
        if (isJump && !fly && flyTime == 0 && (Input.GetMouseButtonDown(0) || Input.touchCount > 1))
        {   
            screenRay = Cam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(screenRay, out hit, 100))
            {               
                if (hit.transform == transform)
                {
                    ani.Play("DeadFly");
                    fly = true;
                    DynamicData.RunScore += 50;
                }
            }
        }
        
        //抛物线飞
        if (fly)
        {
            flyTime += Time.deltaTime;
            Vector3 dir = child.InverseTransformDirection(-transform.forward).normalized + Vector3.up * upSpeed + Vector3.down * flyTime * gravity;
            child.Translate(dir * Time.deltaTime * flySpeed);
            child.RotateAroundLocal(Vector3.zero, 20 * Time.deltaTime);
            // The arc ends after 2 seconds and the child stays wherever it stopped until
            // OnDisable.
            if (flyTime > 2)
            {
                fly = false;
            }
        }


    }


    void OnBecameVisible()
    {
        enabled = true;
    }
    /// <summary>
    /// Off screen the script stops updating, which also pauses the jump check and any arc in
    /// progress.
    /// </summary>
    void OnBecameInvisible()
    {
        enabled = false;
    }

}
