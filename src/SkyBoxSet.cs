/*
 * Each OnGUI call picks the skybox texture by one-based SceneID; SceneID 1 uses skyBoxs[0].
 */
using UnityEngine;

public class SkyBoxSet : MonoBehaviour {
    public Texture2D[] skyBoxs = new Texture2D[4];
    public Material mat;
    public GroundManager groundsManager;

    void OnGUI () {
        mat.mainTexture = skyBoxs[groundsManager.SceneID - 1];
	}
}
