/*
 * Drives one battle unit each frame from a queue of commands. The front command goes to a handler
 * picked by its type, and the unit falls back to holding in place when the queue is empty. Init or
 * Reinit must run before the handlers, because they set the opposing base, the side index, the
 * channel and the destination y that the searches and movement rely on. Move and hold look first
 * for an enemy unit, then for the channel's enemy turret or, once it is gone, the enemy base;
 * otherwise they advance along y or release fire. A shared quarter-second timer limits how often
 * the current target is re-checked.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Unit))]
public class VSUnitAI : MonoBehaviour
{
    public const int VSMove = 0;
    public const int Hold = 1;
    public const int Stop = 2;

    public Unit unit;
    /// <summary>
    /// -1 marks a unit outside any channel (isOtherUnit), which makes the move and hold handlers
    /// return at once; other values index the enemy base's turrets and the opposing side's
    /// per-channel unit lists.
    /// </summary>
    public int channel;
    public bool isOtherUnit;

    public int subChl;

    // 当前所属对战平台的信息,目前暂时只用来标识敌我关系
    public int player;

    /// <summary>
    /// Update removes the front command only when its handler returns false; firstIn is true on the
    /// first frame after the command changed.
    /// </summary>
    protected delegate bool CmdUpdate(Cmd cmd, bool firstIn);

    protected class Cmd
    {
        public int cmdType;
        public Unit tragetUnit;
        public Vector3 targetPos;
        public float duration;
        public float timer;

        public Cmd(int cmdType, float duration = 0.0f)
        {
            this.cmdType = cmdType;
            this.duration = duration;
            this.timer = duration;
        }

        /// <summary>
        /// Counts the timer down by the elapsed time and reports whether any time is left; a
        /// duration of zero or less always yields true. For example, duration 1 with steps of 0.4
        /// gives 0.6 true, 0.2 true, then -0.2 false.
        /// </summary>
        public bool timesUp(float time)
        {
            if (this.duration > 0)
            {
                timer -= time;
                return timer > 0;
            }
            else
            {
                return true;
            }
        }
    }

    protected CmdUpdate[] m_CmdList;

    private Queue<Cmd> m_CmdQueue = new Queue<Cmd>();

    private List<Unit> __tempTargetList = new List<Unit>();

    // 视野内的索敌目标
    protected Unit m_AttackTargetUnit;

    protected SimpleUnitBase enemyBase;
    /// <summary>
    /// Destination y on the near edge of the enemy base; the handlers treat a positive value as
    /// heading up and anything else as heading down.
    /// </summary>
    protected float moveEndPosY;

    // 命令有变化，用于统一初始化
    protected bool m_CmdChange;

    // 相关索敌计时器
    protected float _detectTimer = 0;
    
    virtual public void Init(SimpleUnitBase enemyBase, int player, int chl)
    {
        this.enemyBase = enemyBase;
        this.player = player;

        if (chl == -1)
        {
            channel = -1;
            isOtherUnit = true;
        }
        else
        {
            channel = chl;
            isOtherUnit = false;

            // A base above zero is approached from below, so the destination is its y plus its
            // bound's min y; otherwise max y is used. For example, a base at y 800 with bound min
            // y -100 gives 700.
            if (enemyBase.GetTransform().position.y > 0)
            {
                moveEndPosY = enemyBase.GetTransform().position.y + enemyBase.bound.min.y;
            }
            else
            {
                moveEndPosY = enemyBase.GetTransform().position.y + enemyBase.bound.max.y;
            }
        }

        // The prefab is loaded once into a static field shared by all instances, while each Init
        // call instantiates a new bar bound to this unit.
        if (hpBarType == null)
        {
            hpBarType = Resources.Load<GameObject>("Misc/UnitHpBar");
        }

        GameObject hpBar = GameObject.Instantiate<GameObject>(hpBarType);
        hpBar.GetComponent<UnitHpBar>().Init(unit, -1);
    }

    /// <summary>
    /// Re-targets a reused unit without creating another hp bar, and drops queued commands, the
    /// current target and the detection timer, so the next Update starts with firstIn true.
    /// </summary>
    virtual public void Reinit(SimpleUnitBase enemyBase, int player, int chl)
    {
        this.enemyBase = enemyBase;
        this.player = player;

        if (chl == -1)
        {
            channel = -1;
            isOtherUnit = true;
        }
        else
        {
            channel = chl;
            isOtherUnit = false;

            if (enemyBase.GetTransform().position.y > 0)
            {
                moveEndPosY = enemyBase.GetTransform().position.y + enemyBase.bound.min.y;
            }
            else
            {
                moveEndPosY = enemyBase.GetTransform().position.y + enemyBase.bound.max.y;
            }
        }

        m_CmdChange = true;
        ClearCmd();
        m_AttackTargetUnit = null;
        _detectTimer = 0;
    }

    // Use this for initialization
    virtual protected void Awake()
    {
        unit = GetComponent<Unit>();

        // The order must match the constants, since Update indexes this array by cmdType: 0 move,
        // 1 hold, 2 stop.
        m_CmdList = new CmdUpdate[3] {
            CmdUpdate_VSMove,
            CmdUpdate_Hold,
            CmdUpdate_Stop,
        };

        m_CmdChange = true;
    }

    virtual protected void OnDestroy()
    {
    }

    public void ClearCmd()
    {
        m_CmdQueue.Clear();
    }

    public void PushCmd(int cmd, float duration = 0.0f)
    {
        Cmd c = new Cmd(cmd, duration);
        m_CmdQueue.Enqueue(c);
    }

    public void PushCmd(int cmd, Vector3 target, float duration = 0.0f)
    {
        Cmd c = new Cmd(cmd, duration);
        c.targetPos = target;
        m_CmdQueue.Enqueue(c);
    }

    public void PushCmd(int cmd, Unit target)
    {
        Cmd c = new Cmd(cmd);
        m_CmdQueue.Enqueue(c);
    }

    // 设置成Hold后，会在原地发射子弹，并索敌
    virtual protected bool CmdUpdate_Hold(Cmd cmd, bool firstIn)
    {
        if (isOtherUnit)
            return true;

        m_AttackTargetUnit = _DetectTarget(m_AttackTargetUnit, attackDistance);

        unit.targetLocked = m_AttackTargetUnit;

        // A zero vector is what this class passes to MoveTo wherever the unit should stop
        // advancing.
        unit.MoveTo(Vector3.zero);

        if (m_AttackTargetUnit != null)
        {
            Vector3 v = m_AttackTargetUnit.transform.position - unit.transform.position;
            unit.AimTo(VSUtils.Z1(v));

            unit.Fire(FireMode.Hold);
        }
        else
        {
            // With no enemy unit found, the turret or base may still be engaged; fire is released
            // only if that also fails.
            if (!_TryToAttckEnemyBase())
                unit.Fire(FireMode.Release);
        }

        return true;
    }

    virtual protected bool CmdUpdate_Stop(Cmd cmd, bool firstIn)
    {
        unit.targetLocked = null;

        unit.MoveTo(Vector3.zero);
        unit.Fire(FireMode.Release);
        return true;
    }

    virtual protected bool CmdUpdate_VSMove(Cmd cmd, bool firstIn)
    {
        if (isOtherUnit)
            return true;

        m_AttackTargetUnit = _DetectTarget(m_AttackTargetUnit, attackDistance);
        unit.targetLocked = m_AttackTargetUnit;

        if (m_AttackTargetUnit != null)
        {
            Vector3 v = m_AttackTargetUnit.transform.position - unit.transform.position;

            unit.AimTo(VSUtils.Z1(v));

            unit.Fire(FireMode.Hold);
            unit.MoveTo(Vector3.zero);
        }
        else
        {
            if (!_TryToAttckEnemyBase())
            {
                unit.Fire(FireMode.Release);

                unit.MoveTo(new Vector3(unit.GetTransform().position.x, moveEndPosY, 1.0f));
            }
        }

        return true;
    }

    void Update()
    {
        // While the battle is stopped, the unit halts and ceases fire every frame, and neither the
        // timer nor the queue advances.
        if (VS2BattleMain.instance.isGameStop)
        {
            unit.MoveTo(Vector3.zero);
            unit.Fire(FireMode.Release);

            return;
        }


        // Clamped at zero so that the detection methods can treat any positive value as a reason
        // to keep the current target.
        _detectTimer -= Time.deltaTime;
        if (_detectTimer < 0)
        {
            _detectTimer = 0;
        }


        if (m_CmdQueue.Count > 0)
        {
            Cmd cmd = m_CmdQueue.Peek();
            // When the handler returns false, the command is dequeued and the next one is flagged
            // as new; otherwise the flag clears, so firstIn is true for one frame only.
            bool go = m_CmdList[cmd.cmdType](cmd, m_CmdChange);
            if (!go)
            {
                m_CmdQueue.Dequeue();
                m_CmdChange = true;
            }
            else
            {
                m_CmdChange = false;
            }
        }
        else
        {
            // With an empty queue, a fresh Hold command is built every frame, and m_CmdChange
            // still marks the first such frame.
            CmdUpdate_Hold(new Cmd(VSUnitAI.Hold), m_CmdChange);
            m_CmdChange = false;
        }
    }

    // Enemy主基地的炮台已摧毁时，其他所有单位通过此方法锻炼Enemy主基地
    protected bool _TryToAttckEnemyBase()
    {
        // Works on y distance only. With the channel's turret gone, the base is engaged once the
        // unit is within 0.8 × range − 20 of moveEndPosY, or within the full range − 20 while
        // blocked. For example, range 500 and moveEndPosY 700 need y above 320, or above 220 when
        // blocked. The mirrored tests apply when heading down.
        float enemyAttckDis = attackDistance * searchDisFactor;
        bool searchAttck = false;
        if (enemyBase.turrets[channel] == null)
        {
            if (moveEndPosY > 0)
            {
                if (unit.position.y > moveEndPosY - enemyAttckDis + 20)
                {
                    searchAttck = true;
                }
                else
                {
                    if (unit.GetMainFrame().IsBlocked())
                    {
                        if (unit.position.y > moveEndPosY - attackDistance + 20)
                        {
                            searchAttck = true;
                        }
                    }
                }
            }
            else
            {
                if (unit.position.y < moveEndPosY + enemyAttckDis - 20)
                {
                    searchAttck = true;
                }
                else
                {
                    if (unit.GetMainFrame().IsBlocked())
                    {
                        if (unit.position.y < moveEndPosY + attackDistance - 20)
                        {
                            searchAttck = true;
                        }
                    }
                }
            }

            if (searchAttck)
            {
                if (moveEndPosY > 0)
                {
                    // The base is engaged by aiming straight along the travel direction rather
                    // than at its position, and the base becomes the locked target.
                    unit.AimTo(VSUtils.Z1(Vector3.up));
                }
                else
                {
                    unit.AimTo(VSUtils.Z1(Vector3.down));
                }

                unit.Fire(FireMode.Hold);
                unit.MoveTo(Vector3.zero);
                unit.targetLocked = enemyBase;
            }
        }
        else
        {
            // With the turret alive, only its y distance matters; if both checks pass, the same
            // aim, fire and stop steps run twice.
            float ydis = Mathf.Abs(enemyBase.turrets[channel].transform.position.y - unit.transform.position.y);
            Vector3 v = enemyBase.turrets[channel].transform.position - unit.transform.position;
            v.z = 0;
            if (ydis < enemyAttckDis)
            {
                unit.targetLocked = enemyBase.turrets[channel];
                unit.AimTo(VSUtils.Z1(v));
                unit.Fire(FireMode.Hold);
                unit.MoveTo(Vector3.zero);

                searchAttck = true;
            }

            if (unit.GetMainFrame().IsBlocked())
            {
                if (ydis < attackDistance)
                {
                    unit.targetLocked = enemyBase.turrets[channel];
                    unit.AimTo(VSUtils.Z1(v));
                    unit.Fire(FireMode.Hold);
                    unit.MoveTo(Vector3.zero);

                    searchAttck = true;
                }
            }
        }

        return searchAttck;
    }


    static GameObject hpBarType = null;


    /// <summary>
    /// Fraction of the search range inside which a target is taken at once; the full range counts
    /// only while blocked or, in _DetectTarget, after a scan has begun collecting.
    /// </summary>
    protected const float searchDisFactor = 0.8f;

    /// <summary>
    /// Searches every unit of the opposing faction by full squared distance rather than by channel
    /// and y. Inside the loop, unit is the candidate and this.unit is the AI's own unit; after the
    /// loop, unit again means the field.
    /// </summary>
    protected Unit _DetectTargetAll(Unit curTarget, float searchRange)
    {
        // 考虑的时候多一点点
        float searchAttckDis = searchRange * searchDisFactor;
        // A current target is kept unchecked while the timer runs; once it expires, the timer
        // restarts at 0.25 and the target is kept if it is still within searchRange.
        if (curTarget != null && _detectTimer > 0)
        {
            return curTarget;
        }

        _detectTimer = 0.25f;
        if (curTarget != null)
        {
            Vector3 v = curTarget.transform.position - unit.transform.position;

            float sqrR = searchRange * searchRange;
            if (v.sqrMagnitude < sqrR)
            {
                return curTarget;
            }
        }

        int pIdx = VS2BattleMain.instance.unitBase[1 - player].faction;

        var l = UnitManager.factionUnits[pIdx];

        // r tracks the nearest unit inside 0.8 of the range and r2 the nearest inside the full
        // range; r2 is returned only when r is null and the unit is blocked.
        Unit r = null;
        Unit r2 = null;
        float maxR = 100000000;
        float maxR2 = 9999999;
        float sqrAttckR = searchAttckDis * searchAttckDis;
        float sqrSearchR = searchRange * searchRange;

        foreach (Unit unit in l)
        {
            if (unit == null)
                continue;

            Vector3 v = unit.transform.position - this.unit.transform.position;
            float tr = v.sqrMagnitude;
            if (tr < maxR && tr < sqrAttckR)
            {
                r = unit;
                maxR = tr;
            }

            if (tr < maxR2 && tr < sqrSearchR)
            {
                r2 = unit;
                maxR2 = tr;
            }
        }

        if (r == null && unit.GetMainFrame().IsBlocked())
        {
            return r2;
        }

        return r;
    }


    protected const float searchDisFactor2 = 0.9f;

    protected Unit _DetectTarget(Unit curTarget, float searchRange)
    {
        // 考虑的时候多一点点
        float searchAttckDis = searchRange * searchDisFactor;


        // ReferenceEquals tests the C# reference, not Unity's overloaded null, and liveness is
        // judged by isFree. After the timer expires, the target is kept if it is still within
        // searchRange in y, and the timer restarts.
        if (!ReferenceEquals(curTarget, null) && !curTarget.isFree)
        {
            if (_detectTimer > 0)
            {
                return curTarget;
            }
            else if (Mathf.Abs(curTarget.position.y - unit.position.y) < searchRange)
            {
                _detectTimer = 0.25f;

                return curTarget;
            }
        }

        _detectTimer = 0.25f;

        __tempTargetList.Clear();

        // 1 - player selects the opposing side, so player is used as 0 or 1.
        var units = VS2BattleMain.instance.chlUnits[1 - player][channel];

        bool canAttck = false;

        foreach (var vsUnit in units)
        {
            if (vsUnit.unit.isFree)
                continue;

            if(Mathf.Abs(vsUnit.unit.position.y) > 2000f)
            {
                continue;
            }

            // canAttck latches once any unit lies within 0.8 of the range. From then on, units
            // within the full range are collected, and the first one beyond it ends the scan, so
            // the result depends on the list's order. For example, with range 500, y distances
            // 450, 380, 470, 600, 300 collect only 380 and 470.
            float tr = Mathf.Abs(vsUnit.unit.position.y - unit.position.y);
            if (tr < searchAttckDis)
            {
                canAttck = true;
            }

            if (canAttck)
            {
                if (tr < searchRange)
                {
                    __tempTargetList.Add(vsUnit.unit);
                }
                else
                {
                    break;
                }
            }
        }


        if (__tempTargetList.Count == 0)
        {
            return null;
        }

        if (__tempTargetList.Count == 1)
        {
            return __tempTargetList[0];
        }


        // Random.Range(0, 2) yields 0 or 1, so half the time the nearest candidate by squared
        // distance is chosen and otherwise a random one.
        if (Random.Range(0, 2) == 0)
        {
            float minR = 100000000000f;
            Unit rv = null;
            for (int i = 0; i < __tempTargetList.Count; i++)
            {
                float tr = (unit.position - __tempTargetList[i].position).sqrMagnitude;
                if (tr < minR)
                {
                    minR = tr;
                    rv = __tempTargetList[i];
                }
            }

            return rv;
        }

        return __tempTargetList[Random.Range(0, __tempTargetList.Count)];

    }


    /// <summary>
    /// Uses the same caching as _DetectTarget, but returns the opposing channel unit with the
    /// smallest y distance under searchRange, without the 0.8 latch, the isFree filter on
    /// candidates or randomness.
    /// </summary>
    protected Unit _DetectTarget2(Unit curTarget, float searchRange)
    {
        // 考虑的时候多一点点
        float searchAttckDis = searchRange * searchDisFactor;

        if (!ReferenceEquals(curTarget, null) && !curTarget.isFree)
        {
            if (_detectTimer > 0)
            {
                return curTarget;
            }
            else if (Mathf.Abs(curTarget.position.y - unit.position.y) < searchRange)
            {
                _detectTimer = 0.25f;

                return curTarget;
            }
        }
        _detectTimer = 0.25f;

        AlralioLinkedList<VSUnitAI> units = VS2BattleMain.instance.chlUnits[1 - player][channel];

        Unit rv = null;
        Unit rv2 = null;
        float maxR = 100000000;
        float maxR2 = 9999999;

        foreach (VSUnitAI vsUnit in units)
        {
            if (vsUnit == null)
                continue;

            float tr = Mathf.Abs(vsUnit.unit.position.y - unit.position.y);
            if (tr < maxR2 && tr < searchRange)
            {
                rv2 = vsUnit.unit;
                maxR2 = tr;
            }
        }
        return rv2;
    }

    /// <summary>
    /// Returns the channel's turret when its y distance is within 0.8 of range, or within the full
    /// range while blocked, without aiming or firing.
    /// </summary>
    protected Unit _CanAttckEnemyTurret()
    {
        if (enemyBase.turrets[channel] != null)
        {
            float ydis = Mathf.Abs(enemyBase.turrets[channel].transform.position.y - unit.transform.position.y);
            if (ydis < attackDistance * searchDisFactor)
            {
                return enemyBase.turrets[channel];
            }
            else if(unit.GetMainFrame().IsBlocked())
            {
                if (ydis < attackDistance)
                {
                    return enemyBase.turrets[channel];
                }
            }
        }
        return null;
    }

        
    /// <summary>
    /// Returns enemyBase under the same test _TryToAttckEnemyBase applies once the turret is gone,
    /// with no aiming, firing or locking; while the turret stands it returns null.
    /// </summary>
    protected Unit _CanAttckEnemyBase()
    {

        float enemyAttckDis = attackDistance * searchDisFactor;
        bool searchAttck = false;
        if (enemyBase.turrets[channel] == null)
        {
            if (moveEndPosY > 0)
            {
                if (unit.GetTransform().position.y > moveEndPosY - enemyAttckDis + 20)
                {
                    searchAttck = true;
                }
                else if (unit.GetMainFrame().IsBlocked())
                {
                    if (unit.GetTransform().position.y > moveEndPosY - attackDistance + 20)
                    {
                        searchAttck = true;
                    }
                }
            }
            else
            {
                if (unit.GetTransform().position.y < moveEndPosY + enemyAttckDis - 20)
                {
                    searchAttck = true;
                }
                else if (unit.GetMainFrame().IsBlocked())
                {
                    if (unit.GetTransform().position.y < moveEndPosY + attackDistance - 20)
                    {
                        searchAttck = true;
                    }
                }
            }

            if (searchAttck)
            {
                return enemyBase;
            }
            
        }
        return null;
    }


    /// <summary>
    /// Like _CanAttckEnemyBase, but with a caller-given distance and no allowance for being
    /// blocked.
    /// </summary>
    public Unit IsEnemyBaseInRange(float dis)
    {
        float enemyAttckDis = dis;
        bool searchAttck = false;
        if (enemyBase.turrets[channel] == null)
        {
            if (moveEndPosY > 0)
            {
                if (unit.GetTransform().position.y > moveEndPosY - enemyAttckDis + 20)
                {
                    searchAttck = true;
                }
            }
            else
            {
                if (unit.GetTransform().position.y < moveEndPosY + enemyAttckDis - 20)
                {
                    searchAttck = true;
                }
            }

            if (searchAttck)
            {
                return enemyBase;
            }
        }
        return null;
    }


    public Unit IsEnemyTurretInRange(float dis)
    {
        if (enemyBase.turrets[channel] != null)
        {
            float ydis = Mathf.Abs(enemyBase.turrets[channel].transform.position.y - unit.transform.position.y);
            if (ydis < dis)
            {
                return enemyBase.turrets[channel];
            }
        }
        return null;
    }


    /// <summary>
    /// Weapon fire distance, read on first use and cached, with -1 meaning not yet read. Without a
    /// Weapon or its buffed info, the value is 0, so the y-distance checks against it cannot pass.
    /// Reinit does not reset the cache, so later weapon changes are not picked up.
    /// </summary>
    protected float attackDistance
    {
        get
        {
            if (_attackDistance < 0)
            {
                if (unit.GetComponent<Weapon>() == null || unit.GetComponent<Weapon>().attackInfoBuffed == null)
                {
                    _attackDistance = 0;
                }
                else
                {
                    _attackDistance = unit.GetComponent<Weapon>().attackInfoBuffed.fireDistance;
                }
            }
            return _attackDistance;
        }
    }
    private float _attackDistance = -1;

    public Unit attackTargetUnit { get { return m_AttackTargetUnit; } }

}
