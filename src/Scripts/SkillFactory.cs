/*
 * Builds a Skill by name. SkillDefine supplies four XML elements and a class name, and the class
 * is created by reflection and initialized with those elements and the level, star, unit and part.
 */
using System.Xml;
using System;
using UnityEngine;

public class SkillFactory
{
	public static Skill Create(string name, int level, int star, Unit u, Part p)
	{
		XmlElement xmlElement = null;
		XmlElement xmlElement2 = null;
		XmlElement xmlElement3 = null;
		XmlElement xmlElement4 = null;
		string skillTypeClassName;
		SkillDefine.GetSkillInfo(name, out xmlElement, out xmlElement2, out xmlElement3, out xmlElement4, out skillTypeClassName);
		Skill result;
		// Only an empty class name is logged and turned into null; a name Type.GetType cannot
		// resolve makes CreateInstance throw.
		if (skillTypeClassName != string.Empty)
		{
			Skill skill = (Skill)Activator.CreateInstance(Type.GetType(skillTypeClassName));
			skill.Init(name, xmlElement, xmlElement2, xmlElement3, xmlElement4, level, star, u, p);
			result = skill;
		}
		else
		{
			Debug.LogError("Create Skill fail " + name + "<" + level + ">");
			result = null;
			
        }
		return result;
	}
}
