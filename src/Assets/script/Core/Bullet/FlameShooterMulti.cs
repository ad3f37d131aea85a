/*
 * Drives several flame emitters as one weapon. At start it spawns one flamer per fire point, then
 * forwards every fire and stop request to all of them. The cast ends when the first flamer stops
 * attacking.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlameShooterMulti : Weapon
{
    List<RangeFlamer> m_MyFlamers = new List<RangeFlamer>();
    protected override void Start()
    {
        // Fallback spawn key used when none was configured; it is set before base.Start so that
        // call sees it.
        if (bulletType == null || bulletType == string.Empty)
        {
            bulletType = "Flamer";
        }
        base.Start();
        m_Info.attackType = AttackType.DPC;
        if (m_myUnit)
        {
            m_FirePoints.ForEach((fp) =>
            {
                GameObject bulletObj = FlyerManager.CreateUnmanaged(bulletType, m_myUnit);
                if (bulletObj)
                {
                    m_MyFlamers.Add(bulletObj.GetComponent<RangeFlamer>());
                    bulletObj.transform.SetParent(fp);
                    // Places the flamer one unit behind the fire point on its local z axis, with
                    // rotation aligned to the fire point.
                    bulletObj.transform.localPosition = new Vector3(0f, 0f,-1);
                    bulletObj.transform.localEulerAngles = Vector3.zero;
                    bulletObj.GetComponent<RangeFlamer>().Init(m_myUnit);
                }
            });
        }
    }
    protected override bool IsCastingBreakOff()
    {
        return !m_MyFlamers[0].IsAttacking();
    }
    protected override bool FireImp()
    {
        m_MyFlamers.ForEach((f) => { f.Attack(m_InfoBuffed); });
        return true;
    }
    protected override void StopFireImp()
    {
        m_MyFlamers.ForEach((f) => { f.EndAttack(); });
    }
    protected override Unit GetCurTarget()
    {
        return null;
    }
}
