/*
 * Singleton skybox that follows the player's position in each late update, shrinks on low quality,
 * and tints its material from a color table.
 */
using UnityEngine;

public class SkyboxCtrl : MonoBehaviour {
    public static SkyboxCtrl Instance = null;
    private Transform tr;
    public Material mat;
    public Color32[] matColors;

    void Awake()
    {
        Instance = this;
    }
	void Start () {
        tr = transform;
        if (QualityManager.isLow)
            tr.localScale = new Vector3(0.3f, 0.3f, 0.3f);
	}
	
	void LateUpdate () {
        tr.position = PlayerControl.Instance.trans.position;
	}

    public void SetSkyBoxMaterial(int matID)
    {
        // IDs are one-based: matID 1 selects matColors[0], and zero or out-of-range IDs leave the
        // tint unchanged.
        if (matColors != null && matID > 0 && matID <= matColors.Length)
        {
            mat.SetColor("_TintColor", matColors[matID - 1]);
        }
    }
}
