/*
 * Passive skill that adds an AOEHolder component to its unit, configured from the skill's XML
 * nodes with normal damage. For player 0 it also registers a driver callback that raises that
 * AOE's attack by a percentage.
 */
using UnityEngine;
using System.Xml;

public class SkillDemolition : Skill
{
    protected override void OnStartCast()
    {
    }

    protected override void OnEndCast()
    {
    }

    protected override void OnInit(XmlElement skillNode, XmlElement skillBaseAttrNode,
        XmlElement skillLevelUpAddNode, XmlElement skillStarUpAddNode)
    {
        mode = SkillMode.Passive;

        AOEHolder aoe = unit.gameObject.AddComponent<AOEHolder>();
        aoe.Init(skillBaseAttrNode, skillLevelUpAddNode, skillStarUpAddNode, DamageType.Normal);

        if (unit.playerId == 0)
        {
            // baseValue is captured once, so each callback adds a share of the attack as it was at
            // init, not of the grown value: base 200 with value 10 adds 20 per call.
            float baseValue = aoe.attackInfo.attack;
            VSWorldData.driver.CallUnitSkillDriver(unit.unitName, name,
                delegate (float value)
                {
                    aoe.attackInfo.attack += (int)(baseValue * value / 100f);
                });
        }
    }
}
