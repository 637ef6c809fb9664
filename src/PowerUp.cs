/*
 * Hides this pickup when an object tagged Player enters its trigger.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
			this.gameObject.SetActive(false);

	}
}
