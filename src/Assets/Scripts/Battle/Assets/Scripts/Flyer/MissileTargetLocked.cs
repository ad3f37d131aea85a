/*
 * Missile that, for the Guide, Trace and GuideAuto types, aims at the locked target from the start
 * and searches at once when none is set and channel is non-negative. A collision only hits
 * shields, the locked target, or units whose name contains "Turret", then flags the missile to
 * destroy itself.
 */
using UnityEngine;

public class MissileTargetLocked : Missile
{
    public override void Init(Vector3 p, Vector3 dir, Unit fromUnit, AttackInfo info)
    {
        base.Init(p, dir, fromUnit, info);
        if (m_Info.missileType == MissileType.Guide || m_Info.missileType == MissileType.Trace
            || m_Info.missileType == MissileType.GuideAuto)
        {
            m_Dest = info.targetLocked;
            if (m_Dest == null && channel >= 0)
            {
                _findCDTimer = 0;
                _FindDest();
            }
        }
    }
    public void OnCollisionEnter2D(Collision2D coll)
    {
        if (m_DestroySelf) return;
        TargetPick tp = TargetPick.From(coll);
        if (tp.shield != null || tp.GetOwnUnit() == m_Info.targetLocked || tp.GetOwnUnit().name.Contains("Turret"))
        {
            m_Info.AttackOn(tp, m_Direction, m_myUnit, m_Info.hitEffect, m_Color, m_Style);
            m_DestroySelf = true;
        }
    }

}
