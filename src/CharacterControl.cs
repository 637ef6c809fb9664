/*
 * Init runs from Start. It caches the transform, links the Character to this controller, its
 * SkillControl and the Healthy in its children, calls Init on every CharacterState, starts in
 * Running and subscribes to the die, hit and state-change events. The dispatcher is shared by all
 * characters, so each handler first checks the event's character or sender, and OnDestroy removes
 * the same three listeners. Subclasses override the hooks and UpdateLate, which LateUpdate calls.
 */
using UnityEngine;

/// <summary>
/// Base of the player and NPC controllers: wires the character, its states and the animator
/// controller, and turns the die, hit and state-change events into its own hooks.
/// </summary>
public class CharacterControl : MonoBehaviour
{
    public Character character;
    public CharacterState characterState;
    public Running running;
    [HideInInspector]
    public Transform trans;

    public float currentSpeed = 20f;  // 前进速度
    public float gravity = 40f;
    public float verticalSpeed = 15f; // 起跳速度
    public float roadWidth = 2.5f;    // 跑道间距

    [HideInInspector]
    public PlayerAnimCtrl playerAnimCtrl;
    [HideInInspector]
    public PlayerModelController playerModelCtrl;

    public bool IsPlayer { get { return this is PlayerControl; } }

    void Start()
    {
        Init();
    }

    void LateUpdate()
    {
        UpdateLate();
    }

    // 碰到道具就拾取
    void OnTriggerEnter(Collider c)
    {
        // Any trigger carrying a PropSpawn is picked up by this character, player or not.
        PropSpawn prop = c.GetComponent<PropSpawn>();
        if (prop != null)
            prop.GetProp(this);
    }

    void OnDestroy()
    {
        GameEventDispatcher.removeListener(CharacterDieEvent.Name, OnCharacterDie);
        GameEventDispatcher.removeListener(CharacterHitEvent.Name, OnCharacterHit);
        GameEventDispatcher.removeListener(CharacterStateChangeEvent.Name, OnStateChange);
    }

    public virtual void Init()
    {
        trans = transform;
        character = GetComponent<Character>();
        character.playerCtrl = this;
        character.skillCtrl = GetComponent<SkillControl>();
        character.healthy = GetComponentInChildren<Healthy>();
        running = GetComponent<Running>();
        // The states have to be initialised before characterState is used; the base Init copies
        // currentSpeed into each state's speed.
        foreach (CharacterState state in GetComponents<CharacterState>())
            state.Init();
        characterState = running;
        playerAnimCtrl = GetComponentInChildren<PlayerAnimCtrl>();
        GameEventDispatcher.addListener(CharacterDieEvent.Name, OnCharacterDie);
        GameEventDispatcher.addListener(CharacterHitEvent.Name, OnCharacterHit);
        GameEventDispatcher.addListener(CharacterStateChangeEvent.Name, OnStateChange);
    }

    public virtual void UpdateLate() { }

    private void OnCharacterDie(object sender, GameEvent evt)
    {
        // The die event carries no character, so the sender decides whose death it is; the cast
        // makes this a reference comparison.
        if (sender == (object)this)
            OnDead();
    }

    private void OnCharacterHit(object sender, GameEvent evt)
    {
        if ((evt as CharacterHitEvent).characterCtrl == this)
            OnDestroyObstacle();
    }

    // 立即切换，新状态接着当前速度
    private void OnStateChange(object sender, GameEvent evt)
    {
        CharacterStateChangeEvent e = evt as CharacterStateChangeEvent;
        if (e.characterCtrl != this) return;
        // Any state type other than Running maps to the SplineRun component.
        CharacterState next = e.stateType == CharacterStateType.Running ? (CharacterState)running : GetComponent<SplineRun>();
        if (next != characterState)
        {
            // If Running is at 25 and SplineRun at 20, SplineRun starts at 25 and then eases
            // toward its own target.
            next.speed = characterState.speed;
            characterState = next;
        }
    }

    public virtual void OnJump() { }
    public virtual void OnRoll() { }
    public virtual void OnTurnLeft(bool isTurnBack) { }
    public virtual void OnTurnRight(bool isTurnBack) { }
    public virtual void OnBounceJump() { }
    public virtual void OnGround() { }
    public virtual void OnHurt() { }
    public virtual void OnDead() { }
    public virtual void OnResurrect() { }
    public virtual void OnDestroyObstacle() { }
}
