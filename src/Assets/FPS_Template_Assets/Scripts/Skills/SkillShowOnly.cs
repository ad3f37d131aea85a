/*
 * Skill in Special mode with empty cast hooks; init reads no attributes, so it adds no behaviour
 * of its own.
 */
using UnityEngine;
using System.Xml;

public class SkillShowOnly : Skill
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
        mode = SkillMode.Special;
    }
}
