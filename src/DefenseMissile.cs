/*
 * Moves the missile down along its own axes at a fixed speed until it has fallen a set distance,
 * then explodes once. The explosion hides its meshes, spawns an optional particle, plays a sound,
 * shakes the camera, sends a large OnHurt to the parent of each obstacle-layer collider in range,
 * and then destroys the missile. The isBomb flag set in Update keeps the explosion coroutine from
 * starting twice.
 */
using UnityEngine;
using System.Collections;

public class DefenseMissile : MonoBehaviour 
{
    public GameObject bombParticle;
    public float height = 10f;
    public float speed = 10f;
    public float range = 50f;
    private Transform self;
    private float moveDis;
    private Vector3 moveStep;
    private bool isBomb;

    public void Awake() 
	{
        self = transform;
        isBomb = false;
	}
	
	public void Update () {
        if (!isBomb)
        {
            moveStep = Vector3.down * speed * Time.deltaTime;
            self.Translate(moveStep);
            // The fall distance adds up frame by frame; with speed 10 and height 10 the missile
            // explodes after about one second.
            moveDis += moveStep.magnitude;
            if (moveDis > height)
            {
                isBomb = true;
                StartCoroutine(Bomb());
            }
        }
	}

    private IEnumerator Bomb()
    {
        MeshRenderer[] renderers = self.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = false;
        }
        if(bombParticle != null)
            Instantiate(bombParticle, self.position, Quaternion.identity);
        if (MusicManager.instance != null)
            MusicManager.instance.PlayMissileBoom();
        CameraFollow.Instance.ShakeCamera();
        Collider[] colliders = Physics.OverlapSphere(self.position, range, 1 << LayerMask.NameToLayer("Obstacle"));
        for (int i = 0; i < colliders.Length; i++)
        {
			// Each collider's transform must have a parent; parents without an OnHurt receiver are
			// skipped because of DontRequireReceiver.
			colliders[i].transform.parent.SendMessage("OnHurt", 100000, SendMessageOptions.DontRequireReceiver);
            // Waits one frame after each message, so five obstacles delay the Destroy by five
            // frames.
            yield return 1;
        }
        Destroy(gameObject);
    }
}
