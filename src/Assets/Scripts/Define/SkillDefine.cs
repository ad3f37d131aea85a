/*
 * Loads the skill definition XML and looks up one skill element by name, splitting it into its
 * script class name and its base, level-up and star-up attribute sections. Init must run before
 * GetSkillInfo.
 */
using System;
using System.Xml;
using UnityEngine;


public class SkillDefine
{
    static XmlDocument m_DefineDoc;

    public static void Init()
    {
        m_DefineDoc = VSUtils.LoadFromAsset("Data/Define/SkillDefine");
    }

    public static void GetSkillInfo(string name, out XmlElement skillNode, out XmlElement skillBaseAttrNode, out XmlElement skillLevelUpAddNode, out XmlElement skillStarUpAddNode, out String scriptName)
    {
        // A name such as Fireball gives /SkillDefine/Fireball; an unknown name leaves every out
        // node null and scriptName empty.
        string XPath = "/SkillDefine/" + name.ToString();

        skillBaseAttrNode = null;
        skillLevelUpAddNode = null;
        skillStarUpAddNode = null;

        skillNode = (XmlElement)m_DefineDoc.SelectSingleNode(XPath);
        if (skillNode != null && skillNode.HasAttribute("class"))
        {
            scriptName = skillNode.GetAttribute("class");
        }
        else
        {
            scriptName = string.Empty;
        }

        if (skillNode != null)
        {
            skillBaseAttrNode = (XmlElement)skillNode.SelectSingleNode("BaseAttr");
            skillStarUpAddNode = (XmlElement)skillNode.SelectSingleNode("StarUpAdd");
            skillLevelUpAddNode = (XmlElement)skillNode.SelectSingleNode("LevelUpAdd");

            // Without a BaseAttr child, the skill element itself holds the base attributes.
            if (skillBaseAttrNode == null)
            {
                skillBaseAttrNode = skillNode;
            }
        }
    }
}
