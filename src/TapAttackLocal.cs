/*
 * An enemy hidden in the map loops an await animation and is knocked away when tapped. A tap casts
 * a ray from the follow camera through the mouse position. Hitting this object plays DeadFly,
 * starts a two-second arc on the child transform and, during the tutorial, reports a correct
 * input. Disabling resets the child's position; enabling clears the flight state.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
/// 敌机/怪物躲在地图里前轮点击攻击
/// </summary>
public class TapAttackLocal : MonoBehaviour
{
    public float upSpeed = 0.4f;//起飞向上速度,相对于飞的速度的值
    public float gravity = 1f;//重力加速度
    public float flySpeed = 40f;//飞行速度

    private Camera Cam;
    public Animation ani;
    public Transform child;

    private float flyTime;
    private bool fly;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        Cam = CameraFollow.Instance.gameObject.GetComponent<Camera>();
        ani.Play("AwaitJump");
        ani.wrapMode = WrapMode.Loop;
    }

    void OnEnable()
    {        
        fly = false;
        flyTime = 0;
    }

    void OnDisable()
    {
        child.localPosition = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        //越界攻击
        Ray screenRay;
        RaycastHit hit;

        // More than one touch also counts as a tap, but the ray is still built from
        // Input.mousePosition.
        if ((Input.GetMouseButtonDown(0) || Input.touchCount > 1) && !fly)
        {
            screenRay = Cam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(screenRay, out hit, 1000))
            {
                if (hit.transform == transform)
                {
                    ani.Play("DeadFly");                    
                    fly = true;
                    Debug.LogWarning("Be Attack!!!");

                    //拍击教学
                    if (TutorialManager.Instance.IsTutorial)
                    {
                        TutorialManager.Instance.InputCorrect();
                    }
                }
            }
            else
            {
                Debug.LogWarning("Miss!!!");
            }
        }

        //抛物线飞
        if (fly)
        {
            flyTime += Time.deltaTime;
            // The child moves back along the parent's forward axis plus a lift that gravity
            // reduces over time. With the defaults the lift term is 0.4 − flyTime, so it turns
            // downward after 0.4 seconds.
            Vector3 dir = child.InverseTransformDirection(-transform.forward).normalized + Vector3.up * upSpeed + Vector3.down * flyTime * gravity;
            child.Translate(dir * Time.deltaTime * flySpeed);
            child.RotateAroundLocal(Vector3.zero, 20 * Time.deltaTime);
            // Ends the arc after two seconds; the child stays where it landed until the object is
            // disabled.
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
    void OnBecameInvisible()
    {
        enabled = false;
    }

}
