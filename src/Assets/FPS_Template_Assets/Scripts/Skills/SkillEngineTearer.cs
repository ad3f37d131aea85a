/*
 * Trigger-cast skill that, while ready, scans the opposing player's units in the same channel for
 * a target within fire distance, locks it into attackInfo and casts. Scans are throttled to one
 * per 0.15 seconds by a countdown shared by OnUpdate and _DetectTarget. A cast fires a bullet of
 * the configured flyer type from the unit's edge along its up vector and hands this skill to the
 * bullet's TargetLockedBulletEngineTearer component. That reference makes effectTime and
 * speedDownPercent reachable from the bullet.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class SkillEngineTearer : Skill
{
    public float effectTime;
    public float speedDownPercent;
    /// <summary>
    /// Countdown that throttles scans: OnUpdate runs it down to 0, and _DetectTarget sets it back
    /// to 0.15 after each scan it performs.
    /// </summary>
    private float _detectTimer = 0.15f;

    private AttackInfo attackInfo = new AttackInfo();
    private string flyerTypeName = "PositionAOEMissile";

    public override void OnUpdate()
    {
        // The countdown is clamped at zero so the > 0 test in _DetectTarget opens as soon as the
        // interval has passed.
        if (_detectTimer > 0f)
        {
            _detectTimer -= Time.deltaTime;
            if (_detectTimer < 0f)
            {
                _detectTimer = 0f;
            }
        }

        if (GetSkillState() == SkillState.Ready)
        {
            Unit u = _DetectTarget();
            if (u != null)
            {
                // The target is stored before Cast so the attackInfo handed to the bullet in
                // OnStartCast carries the locked unit.
                attackInfo.targetLocked = u;
                Cast();
            }
        }

        base.OnUpdate();
    }

    protected override void OnEndCast()
    {
    }

    protected override void OnStartCast()
    {
        Vector3 dir = unit.GetTransform().up;
        // The bullet spawns boundRadius ahead of the unit's centre along its up direction.
        Vector3 position = unit.GetTransform().position + dir * unit.boundRadius;

        VSAudioPlayer.Play(VSAudio.FireNormal);

        GameObject bullet = FlyerManager.CreateBullet(flyerTypeName, dir, position, unit, attackInfo);
        TargetLockedBulletEngineTearer e = bullet.GetComponent<TargetLockedBulletEngineTearer>();
        e.skill = this;
    }

    protected override void OnInit(XmlElement skillNode, XmlElement skillBaseAttrNode,
        XmlElement skillLevelUpAddNode, XmlElement skillStarUpAddNode)
    {
        mode = SkillMode.TriggerCast;

        int star = part.star;
        attackInfo.LoadFromNode(skillBaseAttrNode, skillLevelUpAddNode, skillStarUpAddNode, DamageType.Normal, part.level, star);
        attackInfo.missileType = MissileType.Normal;
        attackInfo.hitEffect = VSUtils.ReadAttrStr(skillBaseAttrNode, "hitEffect", string.Empty);
        // A bullet attribute, if present, replaces the PositionAOEMissile default flyer type.
        flyerTypeName = VSUtils.ReadAttrStr(skillBaseAttrNode, "bullet", flyerTypeName);

        effectTime = VSUtils.ReadAttrFloat(skillBaseAttrNode, "effectTime", 0f);
        speedDownPercent = VSUtils.ReadAttrFloat(skillBaseAttrNode, "speedDownPercent", 0f);
    }

    /// <summary>
    /// This list is reused across scans and cleared at the start of each one.
    /// </summary>
    private List<Unit> __tempTargetList = new List<Unit>();
    protected Unit _DetectTarget()
    {
        float range = attackInfo.fireDistance;

        if (VS2BattleMain.instance == null)
        {
            return null;
        }

        VSUnitAI ai = unit.GetComponent<VSUnitAI>();
        if (ai == null)
        {
            return null;
        }

        // Scans run at most once per 0.15 s, and this returns null while the countdown is still
        // running.
        if (_detectTimer > 0f)
        {
            return null;
        }

        _detectTimer = 0.15f;

        __tempTargetList.Clear();

        // The enemy list is walked in order. Collection starts at the first unit closer than 90%
        // of range and stops at the first later unit at or beyond range. With range 100 and
        // y-distances 95, 85, 92, 110: the 95 is skipped because collection has not started yet,
        // 85 and 92 are taken, and 110 ends the walk.
        bool findStart = false;

        // 1 - ai.player selects the other of players 0 and 1, and only units in the caster's
        // channel are considered.
        AlralioLinkedList<VSUnitAI> enemyList = VS2BattleMain.instance.chlUnits[1 - ai.player][ai.channel];
        foreach (VSUnitAI e in enemyList)
        {
            if (e.unit.isFree)
            {
                continue;
            }

            if (Mathf.Abs(e.unit.position.y) > 2000f)
            {
                continue;
            }

            // Only the y distance decides candidacy; the nearest-pick below uses the full position
            // difference.
            float dist = Mathf.Abs(e.unit.position.y - unit.position.y);

            if (dist < range * 0.9f)
            {
                findStart = true;
            }

            if (findStart)
            {
                if (dist < range)
                {
                    __tempTargetList.Add(e.unit);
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
        else if (__tempTargetList.Count == 1)
        {
            return __tempTargetList[0];
        }

        // With two or more candidates, half the time the nearest by squared distance is picked,
        // and otherwise a uniform random one is picked. Random.Range with int bounds excludes the
        // upper bound.
        if (Random.Range(0, 2) == 0)
        {
            float distMin = 1e+11f;
            Unit uNear = null;
            for (int i = 0; i < __tempTargetList.Count; i++)
            {
                float dist = (unit.position - __tempTargetList[i].position).sqrMagnitude;
                if (dist < distMin)
                {
                    distMin = dist;
                    uNear = __tempTargetList[i];
                }
            }
            return uNear;
        }

        return __tempTargetList[Random.Range(0, __tempTargetList.Count)];
    }


}
