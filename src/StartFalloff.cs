using UnityEngine;
using System.Collections;

public class StartFalloff : MonoBehaviour {

	public bool isFalloff = true;
	public float speed = 1.2f;
	float upTime = 0;
	// The zone whose slow-down runs: timeScale is one for all zones.
	static StartFalloff slowing;
	void OnTriggerEnter(Collider other) {
		// An entry stops a running slow-down, so copies never change timeScale together.
		if(slowing != null) slowing.StopCoroutine("SlowTime");
		if(isFalloff)	{
			Time.timeScale = 1.0f;
			slowing = this;
			StartCoroutine("SlowTime");
		}
		else {
			Time.timeScale = 1.0f;
			CameraEffects.Instance.StopSpeedEffect();
		}

	}	
	IEnumerator  SlowTime()
	{
		upTime = 0;
		// Roughly 20 steps of -0.025 lower timeScale by about 0.5. The waits use scaled time, so
		// they stretch as the game slows.
		while( upTime < 1)
		{
			upTime +=0.05f;
			Time.timeScale -= 0.025f;
			yield return new WaitForSeconds(0.01f);	
		}
		
		yield return new WaitForSeconds(0.3f);
		upTime = 0;
		while( upTime < 1)
		{
			upTime +=0.05f;
			Time.timeScale += 0.025f;
			yield return new WaitForSeconds(0.015f);	
		}
	}
	
}
