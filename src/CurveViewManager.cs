/*
 * Feeds curve and fog parameters to a shared set of materials. On enable it gives them either a
 * curve shader or a plain unlit one, and each frame it sends a horizontal offset that sways along
 * a sine wave.
 */
using UnityEngine;

public class CurveViewManager : MonoBehaviour {
	public Material[] materials;
	public Vector3 offset;
	public float distance;
	public float damp;
	public float range;
	/// <summary>
	/// Computed after it is sent, so the materials always get the previous frame's value.
	/// </summary>
	Vector3 curOffset;
	private float timer;
	public bool showFog;
	void OnEnable()
	{
		if(showFog)
		{
			for(int i = 0;i < materials.Length;i++)
			{
				materials[i].shader = Shader.Find("Custom/Curve");
				materials[i].SetVector("_QOffset",curOffset);
                materials[i].SetFloat("_Dist", distance);
            }
		}
		else
		{
			for(int i = 0;i < materials.Length;i++)
			{
				materials[i].shader = Shader.Find("Unlit/Texture");
			}
		}
	}

	public void Update()
	{
		// Animates only with a sway range or a fixed offset; with both zero the materials keep
		// their last values.
		if(range>0 || (offset.sqrMagnitude>0))
		{
			for(int i = 0;i < materials.Length;i++)
			{
				materials[i].SetVector("_QOffset",curOffset);
                materials[i].SetFloat("_Dist", distance);
            }
			timer += Time.deltaTime * damp;
			// damp sets the sway speed; range 5 with timer at π/2 gives offset.x + 5.
			curOffset = offset+new Vector3(Mathf.Sin(timer) * range,0,0);
		}

		if(showFog)
		{
			for(int i = 0;i < materials.Length;i++)
			{
				materials[i].SetFloat("_FogFar",fogFar);
                materials[i].SetFloat("_FogNear", fogNear);
            }
		}
	}
	
	/// <summary>
	/// Zeroes only _QOffset; available from the component's context menu.
	/// </summary>
	[ContextMenu("Reset")]
	public void Reset()
	{
		for(int i = 0;i < materials.Length;i++)
		{
			materials[i].SetVector("_QOffset",Vector3.zero);
		}
	}

	public float fogFar = 100f;
	public float fogNear = 20f;
}
