/*
 * A pooled power-up prop. GetProp, given the collecting character, fires a CharacterGetPropEvent
 * with the prop type and duration, then returns the object to the pool. It also enters the rainbow
 * road for Flyer props and plays an optional particle. Serialize and DeSerialize copy the
 * transform, sphere radius, duration and show rate to and from a PropSpawnInfo.
 */
using UnityEngine;

/// <summary>
/// 道具
/// </summary>
public class PropSpawn : SpawnBase
{
    public PropSpawnType propType;

    private bool isTriggered;

    public GameObject particle;

    public void OnEnable()
    {
        // A pet item hides itself on enable when the BingPet value in game data is 0 or more.
        if (propType == PropSpawnType.PetItem)
        {
            if (GameDataManager.getVali(G_DataType.BingPet, false) >= 0)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void GetProp(CharacterControl playerControl)
    {
        // After the first collection, isTriggered stays set until DeSerialize clears it.
        if (!isTriggered)
        {
            Debug.LogWarning("GetProp:" + gameObject);
            isTriggered = true;
            GameEventDispatcher.dispatcherEvent(this, new CharacterGetPropEvent(playerControl, propType, duration));
            SpawnManager.Instance.AddObjectToPool(this.gameObject);

            if (propType == PropSpawnType.Flyer)
            {
                RainbowManger.instance.EnterRainbowRoad();
            }

            if (particle != null)
            {
                Destroy(Instantiate(particle, transform.position, transform.rotation), 1);
            }
        }
    }

    public PropSpawnInfo Serialize()
    {
        PropSpawnInfo propSpawnInfo = new PropSpawnInfo();

        propSpawnInfo.localPosition = transform.localPosition;
        propSpawnInfo.localRotation = transform.localRotation;
        propSpawnInfo.localScale = transform.localScale;
        propSpawnInfo.spawnID = this.spawnID;
        propSpawnInfo.colliderRadius = GetComponent<SphereCollider>().radius;
        propSpawnInfo.duration = this.duration;
        propSpawnInfo.showRate = showRate;

        return propSpawnInfo;
    }

    public void DeSerialize(PropSpawnInfo propSpawnInfo)
    {
        Transform trans = transform;
        trans.localPosition = propSpawnInfo.localPosition;
        trans.localRotation = propSpawnInfo.localRotation;
        trans.localScale = propSpawnInfo.localScale;

        GetComponent<SphereCollider>().radius = propSpawnInfo.colliderRadius;

        this.duration = propSpawnInfo.duration;
        this.showRate = propSpawnInfo.showRate;
        isTriggered = false;
    }
}
