/*
 * Runs a flame weapon through one RangeFlamer object that is built in Start and attached to the
 * first fire point. Firing, stopping and the casting-break check all pass through to that flamer.
 * ChangeSuperFlame and ChangeNormalFlame switch the flame and add a buff made from one of two
 * skills, which Start looks up in the unit's skill list. Start must therefore run before either
 * method is called.
 */
using UnityEngine;

public class DoubleFlameShooter : Weapon
{
    [HideInInspector]
    public RangeFlamer m_MyFlamer;
    SkillFlameAttackDown attackDown;
    SkillFlameAttackUp attackUp;
    protected override void Start()
    {
        // The default is set before base.Start runs and before the faction look lookup below reads
        // bulletType.
        if (bulletType == null || bulletType == string.Empty)
        {
            bulletType = "Flamer";
        }
        base.Start();
        m_Info.attackType = AttackType.DPC;
        m_Info.weaponType = WeaponType.Flame;
        if (Common.factions[m_myUnit.faction].defaultPartLooks != 0)
        {
            string look = StyleDefine.HasProtoLookFlyer(m_myUnit.style, bulletType, Common.factions[m_myUnit.faction].defaultPartLooks);
            // An empty lookup result keeps the current flyer name.
            if (look != string.Empty) bulletType = look;
        }
        // With no fire point, no owning unit or a failed creation, no flamer is made and
        // m_MyFlamer stays null.
        if (m_FirePoints.Count > 0 && m_myUnit)
        {
            {
                GameObject bulletObj = FlyerManager.CreateUnmanaged(bulletType, m_myUnit);
                if (bulletObj)
                {
                    m_MyFlamer = bulletObj.GetComponent<RangeFlamer>();
                    // The flamer is parented to the first fire point with zero local offset and
                    // rotation, so it moves and turns with that point.
                    m_MyFlamer.transform.SetParent(m_FirePoints[0]);
                    m_MyFlamer.transform.localPosition = Vector3.zero;
                    m_MyFlamer.transform.localEulerAngles = Vector3.zero;
                    m_MyFlamer.Init(m_myUnit);
                }
            }
        }
        attackDown = (SkillFlameAttackDown)m_myUnit.skillList.Get("FlameAttackDown");
        attackUp = (SkillFlameAttackUp)m_myUnit.skillList.Get("FlameAttackUp");
    }
    public void ChangeSuperFlame()
    {
        m_MyFlamer.ChangeFlame();
        Buff.CreateAndAdd(m_myUnit, attackUp);
    }
    public void ChangeNormalFlame()
    {
        m_MyFlamer.ReChangeFlame();
        Buff.CreateAndAdd(m_myUnit, attackDown);
    }
    protected override bool IsCastingBreakOff()
    {
        return !m_MyFlamer.IsAttacking();
    }
    protected override bool FireImp()
    {
        // The flamer gets the buffed info, and the call reports true whatever the flamer does with
        // it.
        m_MyFlamer.Attack(m_InfoBuffed);
        return true;
    }
    protected override void StopFireImp()
    {
        m_MyFlamer.EndAttack();
    }
    protected override Unit GetCurTarget()
    {
        return null;
    }
}
