/*
 * Lays out a group of pooled collectibles at stored local offsets and packs that layout into a
 * serializable info record. ShowPickup allocates one slot per offset and starts InitPickUp, which
 * places one pickup per frame and may swap one random slot for a special pickup. HidePickup
 * returns a placed pickup to the pool. In the editor, Serialize copies the children's local
 * positions into position and deletes the children, while Deserialize rebuilds children from
 * position when there are none.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 道具组
/// </summary>
public class PickupSpawnGroup : MonoBehaviour
{   
    //道具组的偏移位置
    public Vector3[] position;
    //道具组生成道具的方式
    public SpawnGroupType spawnGroupType = SpawnGroupType.曲线;

    public int spawnID = 1;  //收集物的类型

    public SpawnType spawnType;

    public GameObject[] pickupArr;

    
    /// <summary>
    /// Index of the slot that gets a special pickup; -1 means no slot does.
    /// </summary>
    private int boxPosId = -1;

    public bool isSpawned = false;

    public Transform Self;

    bool isDropBinggan = false;
    bool isDropBox = false;
    bool isDropElectricItem = false;

    public void Awake()
    {
        Self = transform;
    }

    //获取道具位置
    public Vector3 FirstPickupPosition()
    {
        if (position.Length > 0)
        {
            return Self.TransformPoint(position[0]);
        }
        else
        {
            return Self.position;
        }
    }

    //显示道具组
    public void ShowPickup()
    {
        pickupArr = null;
        // The coroutine fills this array one slot per frame, so slots not yet reached stay null,
        // and HidePickup treats them as empty.
        pickupArr = new GameObject[position.Length];
        boxPosId = -1;

        isDropBinggan = isDropBox = isDropElectricItem = false;
        StartCoroutine("InitPickUp");
    }

    IEnumerator InitPickUp()
    {
        int electricItemId = 0;
        // An electric item replaces a slot only in level mode, for ordinary pickups (ID 1), and
        // only when the manager returns an id above 0.
        if (GameControl.Instance.isLevelMode && spawnID == 1)
        {
            electricItemId = ElectricManager.instance.GetDropElectricItemId();
            if (electricItemId > 0)
            {
                isDropElectricItem = true;
                // Integer Random.Range excludes the upper bound, so any existing slot can be
                // chosen.
                boxPosId = Random.Range(0, position.Length);
            }
        }

        GameObject pickupObject = null;
        for (int i = 0; i < position.Length; i++)
        {           
            if (i == boxPosId)
            {
                int spawnIDTemp = 0;  //新的收集物类型ID
                if (isDropElectricItem)
                {
                    pickupObject = SpawnManager.Instance.GetSpawnObject(SpawnType.收集物, electricItemId);
                }
                else
                    if (isDropBox)
                    {
                        pickupObject = SpawnManager.Instance.GetSpawnObject(SpawnType.收集物, 5);
                    }
                    else
                    {
                        // Integer range 2 to 5 yields 2, 3 or 4.
                        spawnIDTemp = UnityEngine.Random.Range(2, 5);   //2：冰罐  3：除虫剂    4:消毒剂
                        pickupObject = SpawnManager.Instance.GetSpawnObject(SpawnType.收集物, spawnIDTemp);
                    }
                if (pickupObject != null)
                {
                    pickupObject.transform.parent = Self;
                    pickupObject.transform.localPosition = position[i];
                    // Each pickup is laid flat by a 90 degree turn about X.
                    pickupObject.transform.rotation = Quaternion.Euler(90, 0, 0);
                    pickupObject.SetActive(true);
                }
                else
                    Debug.Log("Init Pickup == null 1" + spawnIDTemp);
            }
            else
            {
                pickupObject = SpawnManager.Instance.GetSpawnObject(SpawnType.收集物, spawnID);
                if (pickupObject != null)
                {
                    pickupObject.transform.parent = Self;
                    pickupObject.transform.localPosition = position[i];
                    pickupObject.transform.rotation = Quaternion.Euler(90, 0, 0);
                    pickupObject.SetActive(true);
                }
                else
                    Debug.Log("Init Pickup == null 2");
            }

            // Pooled objects without a PickupSpawn are placed but not initialised.
            if (pickupObject != null && pickupObject.GetComponent<PickupSpawn>() != null)
            {
                pickupObject.GetComponent<PickupSpawn>().Init();
            }

            pickupArr[i] = pickupObject;
            // Yielding spreads placement over frames, one pickup per frame.
            yield return 1;
        }
    }

    //当收集物除虫被触发时隐藏收集物
    public void HidePickup(int id)
    {
        // Returns the object only while it is still this group's child; either way the slot is
        // cleared.
        if (pickupArr[id] != null && pickupArr[id].transform.parent == Self)
        {
            SpawnManager.Instance.AddObjectToPool(pickupArr[id]);
        }
        pickupArr[id] = null;
    }

    [ContextMenu("Serialize")]
    /// <summary>
    /// 在编辑模式中将子物体位置序列化到position
    /// </summary>
    public void Serialize()
    {
        if (spawnGroupType == SpawnGroupType.曲线)
        {
            SplineSerialize();
        }
        else if (spawnGroupType == SpawnGroupType.手动)
        {
            ManualSerialize();
        }
    }

    private void ManualSerialize()
    {
        int childCount = transform.childCount;
        if (childCount == 0) return;

        position = new Vector3[childCount];

        for (int i = 0; i < childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            position[i] = child.localPosition;
        }

        // Children are deleted after copying so only the offsets remain. Index 0 is removed
        // repeatedly because the child list shrinks.
        while (transform.childCount > 0)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
    }

    private void SplineSerialize()
    {
        int childCount = transform.childCount;
        if (childCount == 0) return;

        // Children named point* are spline control points. Messages turn them into pickups and
        // hide the controller, then the child count is read again.
        if (transform.GetChild(0).name.StartsWith("point"))
        {
            Debug.Log("CreatePickUp");
            gameObject.SendMessage("CreateGolds");
            gameObject.SendMessage("HideSplineController");
            childCount = transform.childCount;
        }

        position = new Vector3[childCount];

        for (int i = 0; i < childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            position[i] = child.localPosition;
        }

        while (transform.childCount > 0)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
    }

    public void Deserialize()
    {
        // Skipped when children exist, so repeated calls never duplicate the layout.
        if (transform.childCount > 0)
            return;

        GameObject pickup = null;
        for (int i = 0; i < position.Length; ++i)
        {
            pickup = SpawnManager.Instance.GetSpawnObjectInEdit(SpawnType.收集物, spawnID);

            pickup.transform.parent = transform;
            pickup.transform.localPosition = position[i];
            pickup.transform.rotation = Quaternion.Euler(90, 0, 0);
            pickup.SetActive(true);
        }
    }

    public PickupSpawnGroupInfo GetInfo()
    {
        PickupSpawnGroupInfo info = new PickupSpawnGroupInfo();
        info.groupName = gameObject.name;
        info.position = transform.localPosition;
        info.rotation = transform.localRotation;
        info.pickupID = spawnID;
        info.groupType = spawnGroupType;
        info.pickupNum = position.Length;

        //收集物坐标
        info.pickUpsPos = new Vector3[info.pickupNum];
        // Copied into a fresh array so the record does not share this group's array.
        position.CopyTo(info.pickUpsPos, 0);

        //控制点坐标
        SpawnCreater spawnCreater = GetComponent<SpawnCreater>();
        // Control points are included only when a SpawnCreater with points is attached; otherwise
        // splinePointsPos stays null.
        if (spawnCreater != null && spawnCreater.splinePointsPos != null)
        {
            info.splinePointsPos = new Vector3[spawnCreater.splinePointsPos.Length];
            spawnCreater.splinePointsPos.CopyTo(info.splinePointsPos, 0);
        }

        return info;
    }
}


/// <summary>
/// 收集物组信息类
/// </summary>
[System.Serializable]
public class PickupSpawnGroupInfo
{
    public string groupName = "收集物组";
    public int pickupID = 1;  //生成的收集物ID
    public Vector3 position;  //组位置
    public Quaternion rotation;  //组旋转
    public SpawnGroupType groupType = SpawnGroupType.曲线;  //组生成模式

    //曲线控制点坐标
    public Vector3[] splinePointsPos;

    public int pickupNum = 0;  //收集物个数
    public Vector3[] pickUpsPos;  //收集物坐标
}
