/*
 * Passive skill with no cast effect. At init it only reads a defence reduction percentage and an
 * effect duration from the base attribute node into public fields.
 */
using UnityEngine;
using System.Xml;

public class SkillDefenceBroker : Skill
{
    public float defenceDownPercent;
    public float effectTime;

    protected override void OnStartCast()
    {
    }

    protected override void OnInit(XmlElement skillNode, XmlElement skillBaseAttrNode, 
        XmlElement skillLevelUpAddNode, XmlElement skillStarUpAddNode)
    {
        mode = SkillMode.Passive;

        defenceDownPercent = VSUtils.ReadAttrFloat(skillBaseAttrNode, "defenceDownPercent", 0f);
        effectTime = VSUtils.ReadAttrFloat(skillBaseAttrNode, "effectTime", 0f);
    }
}
