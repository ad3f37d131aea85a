/*
 * Holds the player's fleet save data: owned units, skills, turrets, the three in-use unit slots,
 * base info and learned tech levels. Check pads the slots and sorts the owned lists by the order
 * tables in VSConst. The Unlock methods append an entry and re-sort the same way. Tech
 * prerequisites are checked against the summed levels stored in techs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("VSPlayerFleet")]
public class VSPlayerFleetData
{
	[XmlElement("UnitInfo")]
	public List<VSPlayerUnitInfo> unitInfos = new List<VSPlayerUnitInfo>();

	[XmlElement("Skill")]
	public List<string> skills = new List<string>();

	[XmlElement("Turret")]
	public List<string> turrets = new List<string>();

	[XmlElement("BaseInfo")]
	public VSPlayerBaseInfo baseInfo = new VSPlayerBaseInfo();

	[XmlElement("SkillInUse")]
	public string skillInUse = string.Empty;

	[XmlElement("TurretInUse")]
	public string turretInUse = string.Empty;

	[XmlElement("UnitInUse")]
	public List<string> inUse = new List<string>();

	[XmlElement("Tech")]
	public List<VSTechOwn> techs = new List<VSTechOwn>();

	public const string filename = "VSPlayerFleet";

	public void Save()
	{
		DataUtils.SaveDataToSave(this, filename);
	}

	public void Check()
	{
		// SetInUse and GetInUseUnitInfo index slots 0 to 2, so three entries must exist first.
		while (inUse.Count < 3)
		{
			inUse.Add(string.Empty);
		}

		// Order comes from VSConst.unitSort; the comparer returns 0 only for identical names.
		unitInfos.Sort((VSPlayerUnitInfo a, VSPlayerUnitInfo b) =>
		{
			if (a.name == b.name)
				return 0;
			else 
				return VSConst.unitSort[a.name] < VSConst.unitSort[b.name] ? -1 : 1;
		});

		skills.Sort((string a, string b) =>
		{
			if (a == b)
				return 0;
			else
				return VSConst.skillSort[a] < VSConst.skillSort[b] ? -1 : 1;
		});

		turrets.Sort((string a, string b) =>
		{
			if (a == b)
				return 0;
			else
				return VSConst.turretSort[a] < VSConst.turretSort[b] ? -1 : 1;
		});
	}

	public VSPlayerUnitInfo GetUnitInfo(string name)
	{
		return unitInfos.Find(x => x.name == name);
	}

	public bool HasSkill(string name)
	{
		return skills.FindIndex(x => x == name) != -1;
	}

	public bool HasTurret(string name)
	{
		return turrets.FindIndex(x => x == name) != -1;
	}

	/// <summary>
	/// Slot must be within the inUse list, which Check pads to three.
	/// </summary>
	public void SetInUse(int slot, string name)
	{
		inUse[slot] = name;
	}

	public int GetTech(VSTechType techType)
	{
		// A tech not yet learned counts as level 0.
		VSTechOwn tech = techs.Find(x => x.type == techType);
		if (tech == null)
			return 0;
		return tech.level;
	}

	public void ClearTech()
	{
		techs.Clear();
	}

	/// <summary>
	/// Sums every learned level, e.g. levels 2 and 3 give 5.
	/// </summary>
	public int GetTechPointUsed()
	{
		int point = 0;
		techs.ForEach(x => point += x.level);
		return point;
	}

	public void LevelUpTech(VSTechType techType)
	{
		VSTechOwn tech = techs.Find(x => x.type == techType);
		// The first level-up creates the entry at level 1.
		if (tech == null)
		{
			tech = new VSTechOwn();
			tech.level = 1;
			tech.type = techType;
			techs.Add(tech);
		}
		else
			tech.level += 1;
	}

	/// <summary>
	/// The front field names the prerequisite. Empty means no prerequisite. "ClassifyAll" needs the
	/// total of all tech levels to reach frontParam. "Classify" followed by a classification name
	/// needs that classification's levels to reach it. Any other text is parsed as a tech type
	/// whose level must reach it. For example, with ClassifyAll and frontParam 5, levels 2 and 3
	/// enable the tech.
	/// </summary>
	public bool IsTechEnable(VSTechType techType)
	{
		VSTech tech = VSTechDefine.Get(techType);
		if (tech.front == string.Empty) return true;
		// Must be tested before the general Classify prefix, which would also match it.
		if (tech.front.Equals("ClassifyAll"))
		{
			int total = 0;
			foreach (var techOwn in techs)
			{
				total += techOwn.level;
			}
			return total >= tech.frontParam;
		}
		if (tech.front.StartsWith("Classify"))
		{
			string classStr = tech.front.Replace("Classify", string.Empty);
			int level = _GetTechPointUsed(classStr);
			return level >= tech.frontParam;
		}
		try
		{
			VSTechType frontType = (VSTechType)Enum.Parse(typeof(VSTechType), tech.front);
			return GetTech(frontType) >= tech.frontParam;
		}
		catch (Exception)
		{
			// A front that names no tech type disables the tech.
			return false;
		}
	}

	/// <summary>
	/// An unknown classification name counts as 0 points.
	/// </summary>
	private int _GetTechPointUsed(string classifyStr)
	{
		try
		{
			VSTechClassify classify = (VSTechClassify)Enum.Parse(typeof(VSTechClassify), classifyStr);
			int level = 0;
			foreach (var techOwn in techs)
			{
				VSTech tech = VSTechDefine.Get(techOwn.type);
				if (tech.classify == classify)
				{
					level += techOwn.level;
				}
			}
			return level;
		}
		catch (Exception)
		{
			return 0;
		}
	}

	public bool IsInUse(string name)
	{
		// An empty name matches any empty slot, so IsInUse("") is true while a slot is free.
		return inUse.Find(x => x == name) != null;
	}

	public VSPlayerUnitInfo GetInUseUnitInfo(int slot)
	{
		// Null for an empty slot or when no owned unit carries that name.
		if (inUse[slot] == string.Empty)
			return null;
		return unitInfos.Find(x => x.name == inUse[slot]);
	}

	/// <summary>
	/// Adds the unit at level 1 with no stars, without checking for an existing entry.
	/// </summary>
	public void UnlockUnit(string unitName)
	{
		VSPlayerUnitInfo pui = new VSPlayerUnitInfo();
		pui.name = unitName;
		pui.level = 1;
		pui.star = 0;
		unitInfos.Add(pui);
		unitInfos.Sort((VSPlayerUnitInfo a, VSPlayerUnitInfo b) =>
		{
			if (a.name == b.name)
				return 0;
			else
				return VSConst.unitSort[a.name] < VSConst.unitSort[b.name] ? -1 : 1;
		});
	}

	public void UnlockSkill(string name)
	{
		skills.Add(name);
		skills.Sort((string a, string b) =>
		{
			if (a == b)
				return 0;
			else
				return VSConst.skillSort[a] < VSConst.skillSort[b] ? -1 : 1;
		});
	}

	public void UnlockTurret(string name)
	{
		turrets.Add(name);
		turrets.Sort((string a, string b) =>
		{
			if (a == b)
				return 0;
			else
				return VSConst.turretSort[a] < VSConst.turretSort[b] ? -1 : 1;
		});
	}
}
