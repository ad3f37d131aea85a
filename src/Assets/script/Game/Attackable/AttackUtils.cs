/*
 * Targeting helpers for turrets and shooters. Each search walks UnitManager.allUnits, skips units
 * friendly to the given faction, and scores the rest by squared distance and by angle from the
 * shooter's up axis. The ballistic FindTarget returns a TargetFound pair: a unit it can fire on
 * now, or else a potential one just outside its reach. The laser FindTarget fills two out
 * parameters: a unit inside a narrow firing cone, and the unit needing the least rotation. Other
 * helpers handle single raycast picks, exact range checks, nearest-unit lookup and lead-point
 * prediction. AttackRangeFilter is a reusable per-caller set that reports each unit once until it
 * is cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackUtils
{
    /// <summary>
    /// Remembers units already handled so that repeated hits on one unit are counted only once
    /// between calls to Clear.
    /// </summary>
    public class AttackRangeFilter
    {
        List<Unit> cache = new List<Unit>(64);
        public AttackRangeFilter()
        {
        }

        public void Clear()
        {
            cache.Clear();
        }

        /// <summary>
        /// Returns true only the first time a pick's owning unit is seen, and records it, so a
        /// second Test on the same unit returns false.
        /// </summary>
        public bool Test(ref TargetPick targetPick)
        {
            Unit unit = targetPick.GetOwnUnit();
            bool already = cache.Contains(unit);
            if (!already)
            {
                cache.Add(unit);
            }

            return !already;
        }

        /// <summary>
        /// Adds without the duplicate check that Test does, so a unit added twice is stored twice.
        /// </summary>
        public void Add(Unit unit)
        {
            cache.Add(unit);
        }

        public bool Test(Unit unit)
        {
            bool already = cache.Contains(unit);
            if (!already)
            {
                cache.Add(unit);
            }

            return !already;
        }

        /// <summary>
        /// Walks backwards so that RemoveAt does not shift entries that are still unchecked.
        /// </summary>
        public void ClearNull()
        {
            for (int i = cache.Count - 1; i >= 0; --i)
            {
                if (cache[i] == null)
                {
                    cache.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// At most one field is filled by the ballistic FindTarget: target when a shot is possible now,
    /// targetPotential when a unit is just out of reach.
    /// </summary>
    public struct TargetFound
    {
        public Unit target;
        public Unit targetPotential;
    }

    public AttackUtils()
    {

    }

    /// <summary>
    /// Casts one ray against the unit mask of the target's faction and returns the first hit that
    /// TargetPick.IsTarget accepts for this target, or TargetPick.none if no hit matches.
    /// </summary>
    public static TargetPick PickAppointed(Unit target, Vector3 fromPos, Vector3 dir, float length)
    {
        RaycastHit2D[] hitArray = Physics2D.RaycastAll(fromPos, dir, length, LayerManager.GetLayer(target.faction).unitMask);

        TargetPick pick = TargetPick.none;
        for (int i = 0; i < hitArray.Length; i++)
        {
            pick = TargetPick.IsTarget(target, ref hitArray[i]);

            if (pick)
            {
                break;
            }
        }

        return pick;
    }

    /// <summary>
    /// 弹道炮塔
    /// </summary>
    public static TargetFound FindTarget(Transform shooter, int faction, float orginRotateAngle, AttackInfo info, Unit targetLocked)
    {
        TargetFound found = new TargetFound();
        //处理锁定情况
        Unit target = null, targetCacheColliderRange = null;
        Unit targetPotential = null, targetPotentialCacheColliderRange = null;
        // Squares are compared to avoid square roots; for example, fireDistance 10 gives 100, and
        // the potential band gives 100 × 1.44 = 144.
        float sqrFireDistance = info.fireDistance * info.fireDistance;
        float sqrFireDistancePotential = sqrFireDistance * 1.2f * 1.2f;
        // Half the turn range plus half the arc; for example, weaponRotateRange 90 and attackArc
        // 20 give 55°, and the potential band gives 66°.
        float attackAngle = info.weaponRotateRange * 0.5f + info.attackArc * 0.5f;
        float attackAngle2 = attackAngle * 1.2f;
        // Band tests use the orginRotateAngle parameter, while originAngle is measured from the
        // shooter's current up axis and is used to find the enemy needing the least turn.
        float originRotateAngle = VSUtils.DirToAngle(VSUtils.Up(shooter));
        // A locked target inside the inner band wins at once; one inside the wider band is only
        // kept as the potential result, and the scan still runs.
        if (targetLocked != null)
        {
            Vector3 vecDisplacement = targetLocked.transform.position - shooter.position;
            float sqrMagnitude = vecDisplacement.sqrMagnitude;
            float angle = VSUtils.CalAngle(vecDisplacement, orginRotateAngle);
            float originAngle = VSUtils.CalAngle(vecDisplacement, originRotateAngle);
            bool inDisAngle = angle < attackAngle;
            bool inDis = sqrMagnitude < sqrFireDistance;
            bool inDisAngle2 = angle < attackAngle2;
            bool inDis2 = sqrMagnitude < sqrFireDistancePotential;
            if (inDisAngle && inDis)
            {
                found.target = targetLocked;
                return found;
            }
            else if (inDisAngle2 && inDis2)
            {
                found.targetPotential = targetLocked;
            }
        }

        float minDis = 1e11f;
        float minAngle = 999.0f;
        float minDis2 = 1e11f;
        float minAngle2 = 999.0f;
        // For each band this tracks two candidates: the nearest unit and the unit at the smallest
        // angle from the current facing.
        foreach (Unit uEnemy in UnitManager.allUnits)
        {
            if (FactionTmp.IsFriend(uEnemy.faction, faction))
            {
                continue;
            }

            Vector3 diffPos = uEnemy.transform.position - shooter.position;
            float curDis = diffPos.sqrMagnitude;
            float angle = VSUtils.CalAngle(diffPos, orginRotateAngle);
            float originAngle = VSUtils.CalAngle(diffPos, originRotateAngle);

            bool inDisAngle = angle < attackAngle;
            bool inDis = curDis < sqrFireDistance;
            bool inDisAngle2 = angle < attackAngle2;
            bool inDis2 = curDis < sqrFireDistancePotential;
            if (inDisAngle && inDis)
            {
                if (curDis < minDis)
                {
                    minDis = curDis;
                    target = uEnemy;
                }

                if (originAngle < minAngle)
                {
                    minAngle = originAngle;
                    targetCacheColliderRange = uEnemy;
                }
            }
            else if (inDisAngle2 && inDis2)
            {
                if (curDis < minDis2)
                {
                    minDis2 = curDis;
                    targetPotential = uEnemy;
                }

                if (originAngle < minAngle2)
                {
                    minAngle2 = originAngle;
                    targetPotentialCacheColliderRange = uEnemy;
                }
            }
        }

        // The nearest unit is replaced by the least-turn unit only when the nearest one's angle
        // from the facing exceeds both half the turn range plus minAngle and 60°. Example: range
        // 90 and minAngle 10 give a threshold of 55, so a unit at 58° is kept and one at 70° is
        // replaced.
        if (target != null)
        {
            if (target == targetCacheColliderRange)
            {
                found.target = target;
            }
            else
            {
                Vector3 diffPos = target.transform.position - shooter.position;
                float angle = VSUtils.CalAngle(diffPos, originRotateAngle);
                if (angle > info.weaponRotateRange * 0.5f + minAngle && angle > 60)
                {
                    found.target = targetCacheColliderRange;
                }
                else
                {
                    found.target = target;
                }
            }

            return found;
        }
        else if (targetLocked != null && found.targetPotential != null)
        {
            return found;
        }
        else if (targetPotential != null)
        {
            found.targetPotential = targetPotential;
        }

        return found;
    }

    /// <summary>
    /// 范围细算
    /// </summary>
    /// <returns>是否在范围内</returns>
    public static bool IsTargetInRange(Transform shooter, AttackInfo info, Unit target)
    {
        Vector3 shootDir = VSUtils.Up(shooter);
        Vector3 displacement = target.transform.position - shooter.position;
        if (displacement.sqrMagnitude > info.fireDistance * info.fireDistance)
        {
            return false;
        }

        float angle = Vector3.Angle(shootDir, displacement);
        float angle2 = Mathf.Atan2(target.boundRadius, displacement.magnitude) * Mathf.Rad2Deg;
        if (angle2 + info.attackArc * 0.5f > Mathf.Abs(angle))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the same test as IsTargetInRange and stops at the first enemy that passes it.
    /// </summary>
    public static bool HasTarget(Transform shooter, int faction, AttackInfo info)
    {
        Vector3 shootDir = VSUtils.Up(shooter);
        foreach (Unit uEnemy in UnitManager.allUnits)
        {
            if (FactionTmp.IsFriend(faction, uEnemy.faction))
            {
                continue;
            }

            Vector3 displacement = uEnemy.transform.position - shooter.position;
            if (displacement.sqrMagnitude > info.fireDistance * info.fireDistance)
            {
                continue;
            }

            float angle = Vector3.Angle(shootDir, displacement);
            float angle2 = Mathf.Atan2(uEnemy.boundRadius, displacement.magnitude) * Mathf.Rad2Deg;
            if (angle2 + info.attackArc * 0.5f > Mathf.Abs(angle))
            {
                return true;
            }
        }

        return false;

    }

    /// <summary>
    /// 激光炮塔目标查询
    /// </summary>
    public static void FindTarget(Transform shooter, int faction, float attackDistance, Unit targetLocked, out Unit target, out Unit targetRotateLeast, float angleRange = 5.0f)
    {
        //初始化
        target = null;
        targetRotateLeast = null;
        if (targetLocked == null)
        {
            Vector3 forward = VSUtils.Up(shooter);
            float sqrdistance = attackDistance * attackDistance;
            float curLeastAngle = 999999.0f;
            float curLeastAngle2 = 999.0f;
            foreach (Unit uEnemy in UnitManager.allUnits)
            {
                if (FactionTmp.IsFriend(faction, uEnemy.faction))
                {
                    continue;
                }

                Vector3 displacement = uEnemy.transform.position - shooter.position;
                float thisSqrMag = displacement.sqrMagnitude;
                if (displacement.sqrMagnitude < sqrdistance)
                {
                    float tempAngle = Mathf.Abs(Vector3.Angle(forward, displacement));
                    if (tempAngle < angleRange * 0.5f && curLeastAngle > thisSqrMag)
                    {
                        target = uEnemy;
                        curLeastAngle = thisSqrMag;
                    }

                    if (tempAngle < curLeastAngle2)
                    {
                        targetRotateLeast = uEnemy;
                        curLeastAngle2 = tempAngle;
                    }
                }
            }
        }
        else
        {
            //只要能攻击上，就先攻击
            Vector3 forward = VSUtils.Up(shooter);
            float sqrdistance = attackDistance * attackDistance;
            Vector3 displacement = targetLocked.transform.position - shooter.position;
            float tempAngle = Mathf.Abs(Vector3.Angle(forward, displacement));
            if (displacement.sqrMagnitude < sqrdistance)
            {
                if (tempAngle < 5.0f)
                {
                    target = targetLocked;
                }
                else
                {
                    targetRotateLeast = targetLocked;
                }
            }
        }
    }

    /// <summary>
    /// 最近的怪物搜索
    /// </summary>
    public static Unit FindNearstTarget(Vector3 fromPos, int faction, string unitNameKey, float distanceRange = 99999.0f)
    {
        Unit target = null;
        float sqrdistance = distanceRange * distanceRange;
        float curLeastDistance = 999999.0f;
        foreach (Unit uEnemy in UnitManager.allUnits)
        {
            if (FactionTmp.IsFriend(faction, uEnemy.faction))
            {
                continue;
            }

            // An empty key matches every unit; otherwise the unit's name must contain the key as a
            // substring.
            if (unitNameKey == string.Empty || uEnemy.unitName.Contains(unitNameKey))
            {
                Vector3 displacement = uEnemy.transform.position - fromPos;
                float sqrMag = displacement.sqrMagnitude;
                // curLeastDistance starts at 999999 in squared units, so a unit is chosen only if
                // its squared distance is below both this value and the squared range.
                if (displacement.sqrMagnitude < sqrdistance && curLeastDistance > sqrMag)
                {
                    target = uEnemy;
                    curLeastDistance = sqrMag;
                }
            }
        }

        return target;
    }

    /// <summary>
    /// Returns the target's current position if it is not moving or if the quadratic has no real
    /// root; otherwise it solves f·t² + k·t + s = 0, built from the distance, the angle between the
    /// target's heading and the gun, and the ratio of bullet speed to target speed.
    /// </summary>
    public static Vector3 ShootPointHit(Transform gun, Unit target, float bulletSpeed)
    {
        Vector3 shootPoint = target.GetTransform().position;
        if (!target.IsMove())
            return shootPoint;

        Vector3 shooterToTargetVec = gun.position - target.GetTransform().position;
        shooterToTargetVec.z = 0;
        Vector3 targetMoveDirection = target.GetCurMoveSpeedDir();
        targetMoveDirection.Normalize();
        float angle = Vector3.Angle(shooterToTargetVec, targetMoveDirection);
        float dist = shooterToTargetVec.magnitude;
        float targetMoveSpeed = target.GetCurMoveSpeed();
        float f = 1f - Mathf.Pow(bulletSpeed / targetMoveSpeed, 2f);
        float k = -(2f * dist * Mathf.Cos(angle * Mathf.Deg2Rad));
        float s = dist * dist;
        float d = k * k - 4f * f * s;
        if (d >= 0)
        {
            float sqrtD = Mathf.Sqrt(d);
            // The root (-k - √d)/(2f) is taken, and the target position is offset along its unit
            // move direction by that amount.
            float puttingTime = (-k - sqrtD) / (2f * f);
            shootPoint = target.GetTransform().position + targetMoveDirection * puttingTime;
        }

        return shootPoint;
    }
}
