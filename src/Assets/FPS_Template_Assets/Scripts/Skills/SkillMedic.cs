/*
 * Trigger-cast skill that, when cast, heals every other unit of the caster's faction within radius
 * on the x-y plane by a percentage of its maximum hp. The heal is capped at that maximum, and a
 * Medic effect plays on each healed unit. The percentage grows with skill level and star; the
 * radius does not.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class SkillMedic : Skill
{
    public float hpRecoverPercent;
    public float radius;

    protected override void OnEndCast()
    {
    }

    protected override void OnStartCast()
    {
        LinkedList<Unit> units = UnitManager.GetUnits(unit.faction);
        foreach(Unit u in units)
        {
            Vector3 offsetV3 = unit.GetTransform().position - u.GetTransform().position;
            // z is dropped so that only the x-y distance is compared with radius.
            offsetV3.z = 0f;

            if (u == unit)
            {
                continue;
            }

            if (offsetV3.sqrMagnitude < radius * radius)
            {
                EffectManager.CreateEffect("Medic", string.Empty, Color.white, 
                    u.style, u.GetTransform().position, null);
                // The heal is a share of max hp truncated to int: hp 850 at 12% gives 102.
                u.curHp += (int)(u.hp * (hpRecoverPercent / 100f));
                if (u.curHp > u.hp)
                {
                    u.curHp = u.hp;
                }
            }
        }
    }

    protected override void OnInit(XmlElement skillNode, XmlElement skillBaseAttrNode,
        XmlElement skillLevelUpAddNode, XmlElement skillStarUpAddNode)
    {
        mode = SkillMode.TriggerCast;

        hpRecoverPercent = VSUtils.ReadAttrFloat(skillBaseAttrNode, "hpRecoverPercent", 0f);
        // Level 1 adds nothing; each further level adds the level-up amount once, and each star
        // adds the star amount.
        hpRecoverPercent += VSUtils.ReadAttrFloat(skillLevelUpAddNode, "hpRecoverPercent", 0f) * (level - 1);
        hpRecoverPercent += VSUtils.ReadAttrFloat(skillStarUpAddNode, "hpRecoverPercent", 0f) * star;

        radius = VSUtils.ReadAttrFloat(skillBaseAttrNode, "radius", 0f);
    }
}
