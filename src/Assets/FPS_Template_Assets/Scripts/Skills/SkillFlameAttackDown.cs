/*
 * Passive skill with no cast effect; at init it only reads the attackDownNum attribute from the
 * base node into a public field.
 */
using UnityEngine;
using System.Xml;

public class SkillFlameAttackDown : Skill
{
    public float attackDownNum;

    protected override void OnStartCast()
    {
    }

    protected override void OnInit(XmlElement skillNode, XmlElement skillBaseAttrNode, 
        XmlElement skillLevelUpAddNode, XmlElement skillStarUpAddNode)
    {
        mode = SkillMode.Passive;
        attackDownNum = VSUtils.ReadAttrFloat(skillBaseAttrNode, "attackDownNum", 0f);
    }
}
