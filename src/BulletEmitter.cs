/*
 * Works only while enabled and the game state is Running: it adds up frame time and fires once
 * that reaches fireInterval divided by level, then resets the timer. The type picks the pattern:
 * one shot forward, one at the nearest monster, three in a turning fan, or a raycast that hurts
 * its hit directly with no bullet. Bullets come from its own list, reusing an inactive one before
 * cloning bulletPrefab.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 子弹发射器：开启后按等级决定的频率从 firePoint 发射子弹，重复使用自己已回收（未激活）的子弹。
/// </summary>
public class BulletEmitter : MonoBehaviour
{
    public BulletEmitterType type;
    public bool isMain;
    public Transform firePoint;
    public GameObject bulletPrefab;//子弹预制体（激光也用它的伤害和射程）
    public float fireInterval = 0.5f;//1级的发射间隔，等级越高越快
    public float spreadAngle = 30;//水平旋转弹幕每发之间的角度
    public float turnSpeed = 90;//水平旋转弹幕每秒转过的角度

    private bool isEnable = false;
    private int level = 1;
    private float fireTime;
    private float turnAngle;
    private List<GameObject> bullets = new List<GameObject>();

    public void EnableEmitter(int level)
    {
        this.level = level;
        fireTime = 0;
        isEnable = true;
    }

    public void DisableEmitter()
    {
        isEnable = false;
    }

    public void Upgrade(int level)
    {
        this.level = level;
    }

    void Update()
    {
        if (!isEnable || Master.GameState != GameState.Running)
            return;
        // turnAngle grows every frame, not only on shots, so the fan turns at turnSpeed degrees a
        // second whatever the fire rate.
        turnAngle += turnSpeed * Time.deltaTime;
        fireTime += Time.deltaTime;
        // Example: fireInterval 0.5 at level 2 fires every 0.25 s.
        if (fireTime < fireInterval / level)
            return;
        fireTime = 0;
        switch (type)
        {
            case BulletEmitterType.单粒子弹:
                Fire(firePoint.forward);
                break;
            case BulletEmitterType.自由方向弹幕:
                //朝最近的怪物发射，没有怪物就直射
                MonsterControl monster = MonsterManager.Instance.GetNearestMonster();
                Fire(monster != null ? monster.monsterTrans.position - firePoint.position : firePoint.forward);
                break;
            case BulletEmitterType.水平旋转弹幕:
                // With spreadAngle 30 and turnAngle 90, the three shots are rotated 60, 90 and 120
                // degrees about Y from firePoint.forward.
                for (int i = -1; i <= 1; i++)
                    Fire(Quaternion.Euler(0, turnAngle + i * spreadAngle, 0) * firePoint.forward);
                break;
            case BulletEmitterType.激光:
                //射线直接伤害命中的障碍物或怪物
                Bullet bullet = bulletPrefab.GetComponent<Bullet>();
                RaycastHit hit;
                // Only the Obstacle layer is tested, out to the prefab Bullet's range.
                if (Physics.Raycast(firePoint.position, firePoint.forward, out hit, bullet.range, 1 << LayerMask.NameToLayer("Obstacle")))
                    hit.transform.SendMessageUpwards("OnHurt", bullet.damage, SendMessageOptions.DontRequireReceiver);
                break;
        }
    }

    private void Fire(Vector3 dir)
    {
        // Dropping destroyed entries first keeps Find from reading activeSelf on a destroyed
        // object.
        bullets.RemoveAll(b => b == null);//被销毁的子弹不再复用
        GameObject go = bullets.Find(b => !b.activeSelf);
        if (go == null)
            bullets.Add(go = (GameObject)Instantiate(bulletPrefab));
        go.transform.position = firePoint.position;
        go.transform.rotation = Quaternion.LookRotation(dir);
        go.SetActive(true);
    }
}
