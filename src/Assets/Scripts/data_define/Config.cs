/*
 * Keeps the Config save document in memory and answers or records whether each named tutorial was
 * shown. Load must run first; when no Config save exists, it seeds the save folder from the
 * bundled Data/Init text assets.
 */
using System.Xml;

using UnityEngine;
using System.IO;

public class Config {

	private static bool m_Loaded = false;
	private static XmlDocument m_Doc;

	public static void Load()
	{
		if (m_Loaded)
			return ;

		m_Loaded = true;

		if (!VSUtils.IsFileExists ("Config")) {
			TextAsset[] items = Resources.LoadAll<TextAsset>("Data/Init");
			foreach (TextAsset go in items) {
				StreamWriter sr = new StreamWriter(Common.GetDataPath()+"/"+go.name);
				sr.Write(go.text);
				sr.Flush();
				sr.Close();
			}

		}

		m_Doc = VSUtils.LoadFromSave ("Config", string.Empty);
	}

	public static bool IsTutorialShown(string tutorial) {
		string xpath = "/Config/Tutorial/" + tutorial;
		
		XmlElement e = (XmlElement)m_Doc.SelectSingleNode (xpath);

		return VSUtils.ReadAttrBool (e, "shown", false);
	}

	public static void SetTutorialShown(string tutorial) {
		string xpath = "/Config/Tutorial/" + tutorial;
		
		XmlElement e = (XmlElement)m_Doc.SelectSingleNode (xpath);
	
		// The element for the tutorial must already exist; the change is saved at once.
		e.SetAttribute("shown", "yes");

		Save();
	}

	public static void Save()
	{
		VSUtils.SaveToSave (m_Doc, "Config");
	}
}
