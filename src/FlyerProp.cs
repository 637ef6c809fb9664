using UnityEngine;


/// <summary>
/// Only holds a bone transform for other scripts to read; it has no behaviour of its own.
/// </summary>
public class FlyerProp: MonoBehaviour {

	public Transform flyerBonePos;

// Use this for initialization

    void Start() {
		
	}

// Update is called once per frame

 void Update() {
	
	}
}
