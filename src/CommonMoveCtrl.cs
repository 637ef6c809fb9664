/*
 * Keeps a character on the player's forward axis, at an offset that eases toward a requested
 * distance; subclasses call UpdateMove from OnUpdate. Init starts the offset at distanceCurve's
 * value at time 0.
 */
using UnityEngine;

/// <summary>
/// 跟着玩家跑的角色：保持在玩家前(+)/后(-)一定距离，用 CharacterController 移动，碰到玩家会收到 OnControllerColliderHit
/// </summary>
public class CommonMoveCtrl : MonoBehaviour
{
	public float adjustSpeed = 1f;//趋近目标距离的速度，<=0 不动
	public AnimationCurve distanceCurve;//随时间变化的基础距离
	protected float disTime;
	protected float normalDistance;
	private float curOffset;//当前与玩家的距离
	protected Transform trans;
	protected CharacterController controller;

	void Start()
	{
		Init();
	}

	void Update()
	{
		OnUpdate();
	}

	public virtual void Init()
	{
		trans = transform;
		controller = GetComponent<CharacterController>();
		disTime = 0;
		normalDistance = distanceCurve.Evaluate(0);
		curOffset = normalDistance;
	}

	public virtual void OnUpdate()
	{
	}

	/// <summary>
	/// 跟着玩家的跑道和车道走，与玩家的距离以 adjustSpeed*rate 的速度趋近 distance
	/// </summary>
	protected void UpdateMove(float distance, float rate)
	{
		curOffset = Mathf.Lerp(curOffset, distance, Time.deltaTime * adjustSpeed * rate);
		Transform player = PlayerControl.Instance.transform;
		// The move goes through the CharacterController, so collisions can stop it short of the
		// point.
		controller.Move(player.position + player.forward * curOffset - trans.position);
	}
}
