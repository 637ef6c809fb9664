/*
 * Each frame while the game is running, a monster faces its target on the horizontal plane, walks
 * toward it until within attackRange, then attacks. OnEnable resets health, the attack timer and
 * state, so a pooled monster starts fresh each time it is reused. When its health reaches zero it
 * sends a die event and hands itself to MonsterManager.
 */
using UnityEngine;

/// <summary>
/// 怪物：追踪目标，进入攻击距离后攻击（近战直接伤害目标，远程用自己的发射器发射怪物子弹），血量为零时死亡并回收。
/// </summary>
public class MonsterControl : MonoBehaviour
{
    [HideInInspector]
    public Transform monsterTrans;
    [HideInInspector]
    public Transform target;//由 MonsterGenerator 设置
    public MonsterAttakType attackType;
    public BulletEmitter emitter;//远程怪的发射器，子弹 owner 为怪物
    public float health = 3;
    public float speed = 5;
    public float attackRange = 3;
    public float attackInterval = 1;//近战攻击间隔
    public float damage = 1;//近战伤害

    private MonsterStats state;
    private float curHealth;
    private float attackTime;

    void Awake()
    {
        monsterTrans = transform;
    }

    void OnEnable()
    {
        state = MonsterStats.出场;
        curHealth = health;
        attackTime = 0;
    }

    void Update()
    {
        if (Master.GameState != GameState.Running || state == MonsterStats.死亡 || target == null)
            return;
        Vector3 dir = target.position - monsterTrans.position;
        // Flattening keeps the monster upright and its movement level.
        dir.y = 0;
        monsterTrans.rotation = Quaternion.LookRotation(dir);
        // Comparing squared lengths avoids a square root; range 3 means a squared distance up to
        // 9.
        bool inRange = dir.sqrMagnitude <= attackRange * attackRange;
        if (!inRange)
            monsterTrans.Translate(dir.normalized * speed * Time.deltaTime, Space.World);
        if (attackType == MonsterAttakType.远程)
        {
            // state still holds last frame's value here, so the emitter is switched only on the
            // frame the monster enters or leaves range.
            if (inRange && state != MonsterStats.攻击)
                emitter.EnableEmitter(1);
            else if (!inRange && state == MonsterStats.攻击)
                emitter.DisableEmitter();
        }
        else if (inRange && (attackTime += Time.deltaTime) > attackInterval)
        {
            attackTime = 0;
            // DontRequireReceiver keeps a target with no OnHurt handler from raising an error.
            target.SendMessageUpwards("OnHurt", damage, SendMessageOptions.DontRequireReceiver);
        }
        state = inRange ? MonsterStats.攻击 : MonsterStats.追踪目标;
    }

    public void OnHurt(float damage)
    {
        // Stops a dead monster from dying again, which would send a second die event.
        if (state == MonsterStats.死亡)
            return;
        curHealth -= damage;
        if (curHealth <= 0)
        {
            state = MonsterStats.死亡;
            if (emitter != null)
                emitter.DisableEmitter();
            MonsterDieEvent e = new MonsterDieEvent();
            e.monsterCtrl = this;
            GameEventDispatcher.dispatcherEvent(this, e);
            MonsterManager.Instance.RemoveMonsterOutGround(monsterTrans);
        }
    }
}
