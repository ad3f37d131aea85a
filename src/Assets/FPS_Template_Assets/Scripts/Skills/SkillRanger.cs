/*
 * Passive skill whose cast adds a BuffRanger to its unit with this skill as source. speedAdd is
 * loaded at init from the base node plus per-level and per-star increments.
 */
using UnityEngine;
using System.Xml;

public class SkillRanger : Skill
{
    public float speedAdd;
    private BuffRanger buff = null;

    protected override void OnStartCast()
    {
        Buff.CreateAndAdd<BuffRanger>(unit, this);
    }

    protected override void OnInit(XmlElement skillNode, XmlElement skillBaseAttrNode, 
        XmlElement skillLevelUpAddNode, XmlElement skillStarUpAddNode)
    {
        mode = SkillMode.Passive;
        speedAdd = VSUtils.ReadAttrFloat(skillBaseAttrNode, "speedAdd", 0f);
        speedAdd += VSUtils.ReadAttrFloat(skillLevelUpAddNode, "speedAdd", 0f) * (level - 1);
        speedAdd += VSUtils.ReadAttrFloat(skillStarUpAddNode, "speedAdd", 0f) * star;
    }
}
