/*
 * Each frame, unless locked, casts one ray on the Obstacle layer from one unit above the object,
 * along its forward, out to curSpeed*hideObsPerFrame. On a hit it walks up from the hit collider
 * through its parents to the first ObstacleComponent. It then sends that obstacle's move direction
 * to the NPC controller as a swipe, and each reaction sets a 0.7 s lockout through isShift.
 */
using UnityEngine;
using System.Collections;

public class NPCTrigger : MonoBehaviour
{
    public NPCControl npcControl;
    public Transform mTrans;
    public float curSpeed = 20f;
    public float hideObsPerFrame = 1f;
    public bool isShift = false;
    public int obstacleLayerMask;

    public void Awake()
    {
        mTrans = transform;
        obstacleLayerMask = 1 << LayerMask.NameToLayer("Obstacle");
    }

    // Update is called once per frame
    public void Update()
    {
        if (isShift)
            return;
        Ray ray = new Ray(mTrans.position + mTrans.up, mTrans.forward);
        RaycastHit hitInfo;
        // With the defaults 20 and 1, the ray reaches 20 units.
        float rayDis = curSpeed * hideObsPerFrame;
        Debug.DrawRay(mTrans.position + mTrans.up, mTrans.forward * curSpeed * (hideObsPerFrame), Color.yellow);
        if (Physics.Raycast(ray, out hitInfo, rayDis, obstacleLayerMask))
        {
            Debug.LogWarning("Raycast " + hitInfo.collider.gameObject.name);
            Transform tmpTrans = hitInfo.collider.transform;
            ObstacleComponent obsComp = null;
            for (; tmpTrans != null; tmpTrans = tmpTrans.parent)
            {
                obsComp = tmpTrans.GetComponent<ObstacleComponent>();
                if (obsComp != null)
                {
                    break;
                }
            }
            if (obsComp != null)
            {
                // StartCoroutine runs startAction up to its first yield at once, so isShift is
                // already true when the swipe is sent.
                StartCoroutine("startAction");
                OnRaycastObject(obsComp);
            }
        }
    }

    IEnumerator startAction()
    {
        isShift = true;
        yield return new WaitForSeconds(0.7f);
        isShift = false;
    }

    private void OnRaycastObject(ObstacleComponent obsComp)
    {
        Debug.LogWarning("NPC Trigger: " + obsComp.gameObject.name);
        if (obsComp != null)
        {
            npcControl.HandleControl((SwipeDir)obsComp.GetMoveDir());
        }
    }
}
