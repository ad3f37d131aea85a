/*
 * Trigger-cast skill that, on each cast, spawns the AOE effect named in its attack info at the
 * unit's position, with the unit's style and faction. The attack info is loaded at init from the
 * XML nodes using the part's level and star.
 */
using UnityEngine;
using System.Xml;

public class SkillMakeAOE : Skill
{
    private AttackInfo m_Info = new AttackInfo();
    private string aoeName = "AOE";

    protected override void OnStartCast()
    {
        // Casting with no owning unit does nothing.
        if (unit == null)
        {
            return;
        }

        FlyerManager.CreateAOE(m_Info.aoeEffect, unit.transform.position, m_Info, unit, unit.style, unit.faction);
    }

    protected override void OnEndCast()
    {
    }

    protected override void OnInit(XmlElement skillNode, XmlElement skillBaseAttrNode,
        XmlElement skillLevelUpAddNode, XmlElement skillStarUpAddNode)
    {
        mode = SkillMode.TriggerCast;

        int star = part.star;
        m_Info.LoadFromNode(skillBaseAttrNode, skillLevelUpAddNode, skillStarUpAddNode, DamageType.Normal, part.level, star);
    }
}
