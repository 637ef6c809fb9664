/*
 * Plays the opening cutscene on its own camera, then blends that camera into the follow camera.
 * StartCG needs startCamera to hold a LookAtTarget. PlayCG turns off the main camera and starts
 * the player, cutscene and camera target animations. After the clip it starts the game and parents
 * the start camera under the follow camera. Update then eases the camera's local pose and field of
 * view until it is near the origin or five seconds pass, and EndCG restores the main camera,
 * enables skills, shows game panels and destroys the start camera.
 */
using UnityEngine;
using System.Collections;

public class StartCGCtrl : MonoBehaviour {
    public static StartCGCtrl Instance = null;
    public Animation anim;
    public AnimationClip CGAnim;
    public Animation camTarget;
    public AnimationClip camTargetAnim;
    public Camera startCamera;
    private Camera mainCamera;
    private LookAtTarget camLookAtTarget;
    private bool tweenCamera = false;
    private float upTime;
    public GameObject[] startScene;
   
    public void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Only IDs from 2 up to the array length switch anything; sceneID 3 activates startScene[2]
    /// and hides the rest.
    /// </summary>
    public void SetStartScene(int sceneID)
    {
        if (startScene != null && sceneID > 1 && sceneID <= startScene.Length)
        {
            for (int i = 0; i < startScene.Length; i++)
            {
                startScene[i].SetActive(i == (sceneID - 1));
            }
        }
    }

    public void StartCG()
    {
        camLookAtTarget = startCamera.GetComponent<LookAtTarget>();
        StartCoroutine("PlayCG");
    }

    //--------动画开始--------
    IEnumerator PlayCG()
    {
        mainCamera = Camera.mainCamera;
        mainCamera.enabled = false;
        PlayerControl.Instance.playerAnimCtrl.PlayStartAnim();
        anim.Play(CGAnim.name);
        camTarget.Play(camTargetAnim.name);
        camLookAtTarget.enabled = true;
        // The loading panel is hidden one frame after the animations start.
        yield return 1;

        if (UIManager.instance != null)
            UIManager.instance.HidePanel("LoadGameScenePanel", false);
        //等待动画结束 ps:坑爹的Animation一开始拿不到Clip.Length...
        yield return new WaitForSeconds(anim[CGAnim.name].length);

        GameControl.Instance.StartGame();
        tweenCamera  = true;

        // Under the follow camera, easing toward the zero local pose in Update brings the camera
        // onto the follow camera's view.
        startCamera.transform.parent = CameraFollow.Instance.transform;
        startCamera.backgroundColor = mainCamera.backgroundColor;
        camLookAtTarget.enabled = false;
    }

    private void Update()
    {
        if (tweenCamera)
        {
            upTime += Time.deltaTime;
            // Each frame closes about 5% of the gap at 60 fps, so the blend slows as it nears the
            // target.
            startCamera.transform.localPosition = Vector3.Lerp(startCamera.transform.localPosition, Vector3.zero, Time.deltaTime * 3);
            startCamera.transform.localRotation = Quaternion.Lerp(startCamera.transform.localRotation, Quaternion.identity, Time.deltaTime * 3);
            startCamera.fov = Mathf.Lerp(startCamera.fov, mainCamera.fov, Time.deltaTime * 5);
            // A squared distance below 0.1 means within about 0.32 units; the five-second limit
            // ends the blend even if that is never reached.
            if (startCamera.transform.localPosition.sqrMagnitude < 0.1f || upTime > 5)
            {
                EndCG();
            }
        }
    }

    /// <summary>
    /// Reads mainCamera, which only PlayCG sets, so PlayCG must have run first.
    /// </summary>
    public void EndCG()
    {
        tweenCamera = false;
        mainCamera.enabled = true;
        SkillManager.Instance.canUseSkill = true;
        ShowGameUI();
        Destroy(startCamera.gameObject);
    }

    private void ShowGameUI()
    {
        /////////////////////////////////////UI/////////////////////////////////////////
        if (UIManager.instance != null)
        {
            // The tutorial panel comes before the run panel, and the level panel only appears in
            // level mode outside the tutorial.
            if (TutorialManager.Instance.IsTutorial)
            {
                UIManager.instance.ShowPanel("TutorialPanel", 0);
            }
            UIManager.instance.ShowPanel("GameRunPanel", 0);//优先级0
            if (GameControl.Instance.isLevelMode && !TutorialManager.Instance.IsTutorial)
            {
                if (LevelModelManager.Instance != null)
                {
                    LevelModelManager.Instance.InitLevelModelUI();
                }
                UIManager.instance.ShowPanel("ModelLevelGamePanel", 0);
            }
        }
    }
}
