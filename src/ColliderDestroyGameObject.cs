using UnityEngine;

/// <summary>
/// Collider destory game object.
/// 触发删除游戏物体
/// </summary>
public class ColliderDestroyGameObject : MonoBehaviour
{
	public GameObject prefab;

	private void OnTriggerEnter(Collider col)
	{
		// Matches by name, so only instances whose name equals the prefab's are destroyed.
		if (col.gameObject.name == prefab.name)
		{
			GameObject.Destroy(col.gameObject);
		}
	}
}
