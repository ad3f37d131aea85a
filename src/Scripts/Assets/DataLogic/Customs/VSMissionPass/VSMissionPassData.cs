/*
 * Stores mission clear progress for normal and hard difficulty as XML save data. Each Pass holds a
 * mission id, a star string with one '0' or '1' character per star slot, and a chest state. Every
 * lookup picks its list from diffcult: -1 follows VSConfig.isHard, a value above zero picks the
 * hard list, and zero or below picks the normal list. SetStar and Unlock add entries. Check reads
 * VSMissionDefine.missionData, so the mission definitions must be loaded first; it then repairs
 * unlocks and chest states and saves.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("VSMissionPass")]
public class VSMissionPassData
{
	public class Pass
	{
		[XmlAttribute]
		public int id;

		[XmlAttribute]
		public string star;

		[XmlAttribute]
		public int chest;

		public Pass()
		{
		}

		/// <summary>
		/// Counts '1' characters, so "101" gives 2.
		/// </summary>
		public int GetStarCount()
		{
			int count = 0;
			for (int i = 0; i < star.Length; ++i)
			{
				if (star[i] == '1')
				{
					++count;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// Not written to the save file.
	/// </summary>
	[XmlIgnore]
	public bool isHardMode;

	/// <summary>
	/// Chest states run none, then ready, then opened.
	/// </summary>
	public const int chestNone = 0;

	public const int chestReady = 1;

	public const int chestOpened = 2;

	public const string filename = "VSMissionPass";

	[XmlElement("Pass")]
	public List<Pass> passNormal = new List<Pass>();

	[XmlElement("PassHard")]
	public List<Pass> passHard = new List<Pass>();

	public void Save()
	{
		DataUtils.SaveDataToSave(this, filename);
	}

	/// <summary>
	/// Reads the first three characters, so a found entry's star string must hold at least three.
	/// </summary>
	public bool IsPass(int id, int diffcult = -1)
	{
		List<Pass> targetData;
		if (diffcult == -1)
			targetData = VSConfig.isHard ? passHard : passNormal;
		else
			targetData = diffcult > 0 ? passHard : passNormal;

		Pass p = targetData.Find(x => x.id == id);
		if (p == null)
			return false;
		for (int i = 0; i < 3; ++i)
		{
			if (p.star[i] == '1')
				return true;
		}
		return false;
	}

	/// <summary>
	/// A missing id returns a new Pass with empty stars that is not added to either list.
	/// </summary>
	public Pass GetPassData(int id, int diffcult = -1)
	{
		List<Pass> targetData;
		if (diffcult == -1)
			targetData = VSConfig.isHard ? passHard : passNormal;
		else
			targetData = diffcult > 0 ? passHard : passNormal;

		Pass p = targetData.Find(x => x.id == id);
		if (p == null)
		{
			p = new Pass();
			p.chest = chestNone;
			p.id = id;
			p.star = string.Empty;
			return p;
		}
		return p;
	}

	public int GetChest(int id, int diffcult = -1)
	{
		List<Pass> targetData;
		if (diffcult == -1)
			targetData = VSConfig.isHard ? passHard : passNormal;
		else
			targetData = diffcult > 0 ? passHard : passNormal;

		Pass p = targetData.Find(x => x.id == id);
		if (p == null)
		{
			return chestNone;
		}
		return p.chest;
	}

	public string GetStar(int id, int diffcult = -1)
	{
		// An empty result also means no entry exists, which Check treats as "not unlocked".
		if (id == 0) return string.Empty;
		List<Pass> targetData;
		if (diffcult == -1)
			targetData = VSConfig.isHard ? passHard : passNormal;
		else
			targetData = diffcult > 0 ? passHard : passNormal;

		Pass p = targetData.Find(x => x.id == id);
		if (p == null)
		{
			return string.Empty;
		}
		return p.star;
	}

	public bool[] GetStarBool(int id, int diffcult = -1)
	{
		// Id 0 and missing ids both give three false slots.
		if (id == 0) return new bool[3];
		bool[] b = new bool[3];
		List<Pass> targetData;
		if (diffcult == -1)
			targetData = VSConfig.isHard ? passHard : passNormal;
		else
			targetData = diffcult > 0 ? passHard : passNormal;

		Pass p = targetData.Find(x => x.id == id);
		if (p == null)
		{
			return b;
		}
		for (int i = 0; i < 3; ++i)
		{
			if (p.star[i] == '1')
				b[i] = true;
		}
		return b;
	}


	public int GetStarCount(int id, int diffcult = -1)
	{
		if (id == 0) return 0;

		List<Pass> targetData;
		if (diffcult == -1)
			targetData = VSConfig.isHard ? passHard : passNormal;
		else
			targetData = diffcult > 0 ? passHard : passNormal;

		Pass p = targetData.Find(x => x.id == id);
		if (p == null)
		{
			return 0;
		}
		int count = 0;
		for (int i = 0; i < p.star.Length; ++i)
		{
			if (p.star[i] == '1')
				++count;
		}
		return count;
	}

	/// <summary>
	/// Sums stars from the hard and normal lists together, ignoring the current mode.
	/// </summary>
	public int GetAllStarCount()
	{
		int count = 0;
		for (int i = 0; i < passHard.Count; ++i)
		{
			for (int j = 0; j < passHard[i].star.Length; ++j)
			{
				if (passHard[i].star[j] == '1')
					++count;
			}
		}
		for (int i = 0; i < passNormal.Count; ++i)
		{
			for (int j = 0; j < passNormal[i].star.Length; ++j)
			{
				if (passNormal[i].star[j] == '1')
					++count;
			}
		}
		return count;
	}

	/// <summary>
	/// For example, {true, false, true} becomes "101" before it is stored.
	/// </summary>
	public void SetStar(int id, bool[] star, int diffcult = -1)
	{
		if (id == 0) return;

		string starStr = string.Empty;
		for (int i = 0; i < star.Length; ++i)
		{
			starStr += star[i] ? "1" : "0";
		}
		SetStar(id, starStr, diffcult);
	}

	public void SetChestOpened(int id, int diffcult = -1)
	{
		List<Pass> targetData;
		if (diffcult == -1)
			targetData = VSConfig.isHard ? passHard : passNormal;
		else
			targetData = diffcult > 0 ? passHard : passNormal;

		Pass p = targetData.Find(x => x.id == id);
		// Does nothing when the id has no entry.
		if (p != null)
		{
			p.chest = chestOpened;
		}

	}

	/// <summary>
	/// Creates the entry when missing and replaces the whole star string.
	/// </summary>
	public void SetStar(int id, string star, int diffcult = -1)
	{
		List<Pass> targetData;
		if (diffcult == -1)
			targetData = VSConfig.isHard ? passHard : passNormal;
		else
			targetData = diffcult > 0 ? passHard : passNormal;

		Pass p = targetData.Find(x => x.id == id);
		if (p == null)
		{
			p = new Pass();
			p.id = id;
			targetData.Add(p);
		}
		// The chest becomes ready the first time any star is earned; a ready or opened chest is
		// left as it is.
		if (star.Contains("1") && p.chest == chestNone)
		{
			p.chest = chestReady;
		}
		p.star = star;
	}

	/// <summary>
	/// Adds an entry with "000" only if none exists, so existing progress is kept.
	/// </summary>
	public void Unlock(int id, int diffcult = -1)
	{
		List<Pass> targetData;
		if (diffcult == -1)
			targetData = VSConfig.isHard ? passHard : passNormal;
		else
			targetData = diffcult > 0 ? passHard : passNormal;

		Pass p = targetData.Find(x => x.id == id);
		if (p == null)
		{
			p = new Pass();
			p.id = id;
			p.star = "000";
			targetData.Add(p);
		}
	}

	public void Check()
	{
		// The count is taken before the loop, so entries that Unlock appends during it are not
		// visited; they hold "000" and would change nothing.
		int c = passNormal.Count;
		for (int i = 0; i < c; ++i)
		{
			Pass p = passNormal[i];
			if (p.star.Contains("1"))
			{
				// The next id must be below the mission count: with 10 missions, a star on id 9
				// unlocks nothing.
				if (p.id + 1 < VSMissionDefine.missionData.missions.Count)
				{
					if (GetStar(p.id + 1, 0) == string.Empty)
						Unlock(p.id + 1, 0);
				}
				if (p.chest == chestNone)
				{
					p.chest = chestReady;
				}
			}	
		}

		// Mission 1 is always unlocked in each mode.
		if (GetStar(1, 0) == string.Empty)
			Unlock(1, 0);

		c = passHard.Count;
		for (int i = 0; i < c; ++i)
		{
			Pass p = passHard[i];
			if (p.star.Contains("1"))
			{
				if (p.id + 1 < VSMissionDefine.missionData.missions.Count)
				{
					if (GetStar(p.id + 1, 1) == string.Empty)
						Unlock(p.id + 1, 1);
				}
				if (p.chest == chestNone)
				{
					p.chest = chestReady;
				}
			}
		}

		if (GetStar(1, 1) == string.Empty)
			Unlock(1, 1);

		Save();
	}
}
