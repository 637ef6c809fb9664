/*
 * Stores the BulletEmitterConfig passed to SetData in a private field.
 */
using UnityEngine;
public class BulletEmitterConfigBehavior : MonoBehaviour
{
    BulletEmitterConfig emitterConfig;
    public void SetData(BulletEmitterConfig emitterConfig)
    {
        this.emitterConfig = emitterConfig;
    }




}
