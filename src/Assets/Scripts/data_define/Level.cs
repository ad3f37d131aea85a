/*
 * Holds the Level save document, where each child of the root element is one level addressed by
 * its element name. Unlocking and passing set an attribute to "1" in memory only, so Save must be
 * called to keep them. The setters ignore names with no element, and the queries read them as
 * false.
 */
using System.Xml;

using UnityEngine;

public class Level {

	private static XmlDocument m_Doc;

	public static void Load()
	{
		m_Doc = VSUtils.LoadFromSave ("Level", string.Empty);
	}

	public static void Save()
	{
		VSUtils.SaveToSave (m_Doc, "Level");
	}

	public static int GetLevelCount()
	{
		// Counts every child node of the root, of any node type.
		return m_Doc.DocumentElement.ChildNodes.Count;
	}

	public static void UnlockedLevel(string levelName)
	{
		string xpath = "/Level/" + levelName;
		
		XmlElement level = (XmlElement)m_Doc.SelectSingleNode (xpath);

		if (level != null)
			level.SetAttribute ("unlocked", "1");
	}

	public static void PassLevel(string levelName)
	{
		string xpath = "/Level/" + levelName;
		
		XmlElement level = (XmlElement)m_Doc.SelectSingleNode (xpath);

		if (level != null)
			level.SetAttribute ("passed", "1");
	}

	public static bool IsLevelPassed(string levelName)
	{
		string xpath = "/Level/" + levelName;
		
		XmlElement level = (XmlElement)m_Doc.SelectSingleNode (xpath);

		if (level != null) {
		
			if (level.HasAttribute("passed") && level.GetAttribute("passed").Equals("1")) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}

	public static bool IsLevelUnlocked(string levelName)
	{
		string xpath = "/Level/" + levelName;
		
		XmlElement level = (XmlElement)m_Doc.SelectSingleNode (xpath);
		
		if (level != null) {
			
			if (level.HasAttribute("unlocked") && level.GetAttribute("unlocked").Equals("1")) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}
}
