/*
 * Passive skill with no cast effect; at init it only reads the attackUpNum attribute from the base
 * node into a public field.
 */
using UnityEngine;
using System.Xml;

public class SkillFlameAttackUp : Skill
{
    public float attackUpNum;

    protected override void OnStartCast()
    {
    }

    protected override void OnInit(XmlElement skillNode, XmlElement skillBaseAttrNode,
        XmlElement skillLevelUpAddNode, XmlElement skillStarUpAddNode)
    {
        mode = SkillMode.Passive;
        attackUpNum = VSUtils.ReadAttrFloat(skillBaseAttrNode, "attackUpNum", 0f);
    }
}
