/*
 * Moves a missile along a straight, guided or homing path each frame and removes it once its range
 * runs out or it is flagged for destruction. Init takes the launcher's locked target, player and
 * channel. If there is no lock, it searches the opposing side's units in the same channel. Update
 * then moves the missile by its missile type.
 */
using UnityEngine;

public class Missile : Bullet
{
    public UnityEngine.Sprite[] bootAnimSprites;

    /// <summary>
    /// Target the missile steers toward, set in Init or by _FindDest; while null, every type flies
    /// straight.
    /// </summary>
    protected Unit m_Dest;
    public float bootAnimDuration = 0.3f;
    public float bootSpeedScale = 0.5f;
    protected AnimPlayer m_Player = new AnimPlayer();

    protected FlameCtrl m_Flame = new FlameCtrl();

    /// <summary>
    /// Seconds until _FindDest may search again; Update lowers it every frame, so it goes negative,
    /// and each search resets it to 0.25.
    /// </summary>
    protected float _findCDTimer;

    /// <summary>
    /// Stays -1 when the launcher has no VSUnitAI, which turns off target searching in Init and in
    /// Update.
    /// </summary>
    protected int channel = -1;
    protected int playerId = -1;

    public static MissileType TypeFromStr(string s)
    {
        // Enum.Parse throws on a string that names no MissileType member, and the match is
        // case-sensitive.
        return (MissileType)System.Enum.Parse(typeof(MissileType), s);
    }

    public override void Awake()
    {
        m_Player.Add("boot", bootAnimSprites, bootAnimDuration, TransparentRamp.None);
        m_Player.Add("fly", flyAnimSprites, flyAnimDuration, TransparentRamp.None);
        base.Awake();
    }
    public override void Init(Vector3 p, Vector3 dir, Unit fromUnit , AttackInfo info)
	{
        base.Init(p, dir, fromUnit, info);
        if (bootAnimDuration > 0)
        {
            // The boot animation plays only when bootAnimDuration is positive, so a zero duration
            // skips it.
            m_Player.Play("boot", 1, true);
        }
        // The flame effect is added only when the factions differ, but Start runs either way.
        if (curFaction != fromUnit.faction)
        {
            m_Flame.AddEffect(transform, m_myUnit);
        }
        m_Flame.Start();
        playerId = fromUnit.playerId;
        if(fromUnit.GetComponent<VSUnitAI>())
        {
            channel = fromUnit.GetComponent<VSUnitAI>().channel;
        }
        if(m_Info.missileType == MissileType.Guide || m_Info.missileType ==MissileType.Trace
            || m_Info.missileType == MissileType.GuideAuto)
        {
            m_Dest = fromUnit.targetLocked;
            // The timer is zeroed so a leftover cooldown cannot block this first search.
            if(m_Dest == null && channel>=0)
            {
                _findCDTimer = 0;
                _FindDest();
            }
        }
	}

    protected void _FindDest()
    {
        if (_findCDTimer > 0) return;
        // 1 - playerId selects the opposing side, so playerId must be 0 or 1; for example, player
        // 0 reads list 1.
        AlralioLinkedList<VSUnitAI> chlTo = VS2BattleMain.instance.chlUnits[1 - playerId][channel];
        if(chlTo.Count ==0)
        {
            //直接选目标建筑
            m_Dest = VS2BattleMain.instance.unitBase[1 - playerId].turrets[channel];
        }
        else
        {
            // This takes the first unit in the channel list, and _FindDest_Last differs only by
            // taking the last.
            m_Dest = chlTo.First.Value.unit;
        }
        _findCDTimer = 0.25f;
    }
    private void _FindDest_Last()
    {
        if (_findCDTimer > 0) return;
        AlralioLinkedList<VSUnitAI> chlTo = VS2BattleMain.instance.chlUnits[1 - playerId][channel];
        if (chlTo.Count == 0)
        {
            //直接选目标建筑
            m_Dest = VS2BattleMain.instance.unitBase[1 - playerId].turrets[channel];
        }
        else
        {
            m_Dest = chlTo.Last.Value.unit;
        }
        _findCDTimer = 0.25f;
    }

    // Update is called once per frame
    protected void Update () {
        _findCDTimer -= Time.deltaTime;
        if (m_Info.missileType == MissileType.Normal)
        {
            // Per-frame travel is speed times frame time. For example, speed 10 at 0.02 s moves
            // 0.2 units and takes 0.2 off m_LeftDistance.
            float f = Time.deltaTime * m_Info.speed;
            transform.position = transform.position + m_Direction * f;

            m_LeftDistance -= f;
        }
        else if (m_Info.missileType == MissileType.Guide)
        {
            float f = Time.deltaTime * m_Info.speed;
            if (m_Dest == null)
            {
                transform.position = transform.position + m_Direction * f;
                m_LeftDistance -= f;
            }
            else
            {
                Vector3 nd = m_Dest.GetTransform().position - transform.position;
                // Zeroing z keeps aiming and movement in the XY plane.
                nd.z = 0;
                // A target behind or exactly abeam, where the dot product is ≤ 0, is ignored this
                // frame, so a Guide missile that overshoots keeps flying straight.
                if (Vector3.Dot(m_Direction, nd) <= 0)
                {
                    transform.position = transform.position + m_Direction * f;
                    m_LeftDistance -= f;
                }
                else
                {
                    VSUtils.RotateToDir(nd, transform, m_Info.rotateSpeed);
                    // The heading is read back from transform.up, so movement follows whatever
                    // turn RotateToDir applied with rotateSpeed.
                    m_Direction = transform.up;
                    m_Direction.z = 0;
                    transform.position = transform.position + m_Direction * f;
                    m_LeftDistance -= f;
                }
            }
        }
        else if (m_Info.missileType == MissileType.GuideAuto)
        {
            float f = Time.deltaTime * m_Info.speed;
            if (m_Dest == null && channel >= 0)
            {
                // GuideAuto keeps searching while it has no target, and the cooldown limits this
                // to one search per 0.25 s.
                _FindDest();
            }
            if (m_Dest == null)
            {
                transform.position = transform.position + m_Direction * f;
                m_LeftDistance -= f;
            }
            else
            {
                Vector3 nd = m_Dest.GetTransform().position - transform.position;
                nd.z = 0;
                VSUtils.RotateToDir(nd, transform, m_Info.rotateSpeed);
                m_Direction = transform.up;
                m_Direction.z = 0;
                transform.position = transform.position + m_Direction * f;
                m_LeftDistance -= f;
            }
        }
        else if (m_Info.missileType == MissileType.Trace)
        {
            // Trace steers every frame without checking facing, so unlike Guide it can turn back
            // toward a target it has passed.
            float f = Time.deltaTime * m_Info.speed;
            if (m_Dest == null)
            {
                transform.position = transform.position + m_Direction * f;
                m_LeftDistance -= f;
            }
            else
            {
                Vector3 nd = m_Dest.GetTransform().position - transform.position;
                nd.z = 0;
                VSUtils.RotateToDir(nd, transform, m_Info.rotateSpeed);
                m_Direction = transform.up;
                m_Direction.z = 0;
                transform.position = transform.position + m_Direction * f;
                m_LeftDistance -= f;
            }
        }

        // This check runs after movement for every type, so a missile flagged by m_DestroySelf is
        // removed in the same frame.
        if (m_LeftDistance < 0 || m_DestroySelf)
        {
            _SelfDestory();
        }
	}
}
