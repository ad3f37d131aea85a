/*
 * Trigger-cast skill whose cast adds a BuffRogue to its unit with this skill as source; init reads
 * no attributes, so speedAdd stays 0.
 */
using UnityEngine;
using System.Xml;

public class SkillRogue : Skill
{
    public float speedAdd;
    private BuffRogue buff = null;

    protected override void OnStartCast()
    {
        Buff.CreateAndAdd<BuffRogue>(unit, this);
    }

    protected override void OnInit(XmlElement skillNode, XmlElement skillBaseAttrNode,
        XmlElement skillLevelUpAddNode, XmlElement skillStarUpAddNode)
    {
        mode = SkillMode.TriggerCast;
    }
}
