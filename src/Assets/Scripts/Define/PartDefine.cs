/*
 * Loads the part definition XML documents for each part type, answers lookups on them, and builds
 * new part XML elements from those definitions. Init must run first: it fills one name-to-document
 * dictionary per type, loads the common document, and copies each dictionary's keys into the name
 * list that CreateRandom draws from. The Get methods read one node or attribute of a named part
 * and return null or a default when the name is unknown. CreateRandom and CreateSpecial build a
 * part element in the caller's document with the standard attributes, then add characteristics and
 * skills through two private helpers that read the part's Drop or Special definition.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class PartDefine
{
    /// <summary>
    /// Indexed by (int)PartType. Each slot maps a part name to that part's definition document.
    /// </summary>
    static Dictionary<string, XmlDocument>[] m_DocDict = new Dictionary<string, XmlDocument>[6];
    /// <summary>
    /// Part names for each type, copied from the dictionary keys by Init so that CreateRandom can
    /// pick one by index.
    /// </summary>
    static List<string>[] m_RandomParts = new List<string>[6];
    static XmlDocument m_CommonDoc = null;
    public static Dictionary<string, XmlDocument> GetAllPartDoc(PartType t)
    {
        // Returns the shared dictionary itself, so a caller that changes it changes every later
        // lookup for that type.
        return m_DocDict[(int)t];
    }

    public static void Init()
    {
        m_DocDict[(int)PartType.MainFrame] = VSUtils.LoadAllFromAsset("Data/Part/MainFrame");
        m_DocDict[(int)PartType.Base] = VSUtils.LoadAllFromAsset("Data/Part/Base");
        m_DocDict[(int)PartType.Extend] = VSUtils.LoadAllFromAsset("Data/Part/Extend");
        m_DocDict[(int)PartType.Weapon] = VSUtils.LoadAllFromAsset("Data/Part/Weapon");
        m_DocDict[(int)PartType.Armor] = VSUtils.LoadAllFromAsset("Data/Part/Armor");
        m_DocDict[(int)PartType.Module] = VSUtils.LoadAllFromAsset("Data/Part/Module");
        m_CommonDoc = VSUtils.LoadFromAsset("Data/Part/PartCommon");
        // The loop reads slots 0 to 5, so the six assignments above must fill exactly those
        // indices; otherwise .Keys throws on a null slot.
        for (int i = 0; i < 6; i++) m_RandomParts[i] = new List<string>(m_DocDict[i].Keys);
    }

    public static XmlElement GetWeaponInfo(string partName)
    {
        string path = "/Part/Info";

        XmlDocument doc;
        // Every lookup follows this pattern: find the document by part name in one type's slot,
        // then select a fixed path. An unknown name returns null or the method's own default.
        if (m_DocDict[(int)PartType.Weapon].TryGetValue(partName, out doc))
        {
            return (XmlElement)doc.SelectSingleNode(path);
        }

        return null;
    }

    public static ExtendSubType GetSubType(string partName)
    {
        string path = "/Part/Info/SubType";

        XmlDocument doc;
        if (m_DocDict[(int)PartType.Extend].TryGetValue(partName, out doc))
        {
            XmlElement node = (XmlElement)doc.SelectSingleNode(path);
            return VSUtils.ReadAttrEnum(node, "value", ExtendSubType.Decorate);
        }
        return ExtendSubType.Decorate;
    }

    public static int GetAimLead(string partName, PartType partType)
    {
        string path = "/Part/Info/AimLead";

        XmlDocument doc;
        if (m_DocDict[(int)partType].TryGetValue(partName, out doc))
        {
            XmlElement node = (XmlElement)doc.SelectSingleNode(path);
            return VSUtils.ReadAttrInt(node, "value", 0);
        }

        return 0;
    }

    public static DefenceType GetDefenceType(string partName)
    {
        string path = "/Part/Info/DefenceType";

        XmlDocument doc;
        if (m_DocDict[(int)PartType.MainFrame].TryGetValue(partName, out doc))
        {
            XmlElement node = (XmlElement)doc.SelectSingleNode(path);
            return VSUtils.ReadAttrEnum(node, "value", DefenceType.Light);
        }

        return DefenceType.Light;
    }

    
    public static DamageType GetDamageType(string partName)
    {
        string path = "/Part/Info/DamageType";

        XmlDocument doc;
        if (m_DocDict[(int)PartType.Weapon].TryGetValue(partName, out doc))
        {
            XmlElement node = (XmlElement)doc.SelectSingleNode(path);
            return VSUtils.ReadAttrEnum(node, "value", DamageType.Normal);
        }

        // An unknown weapon name returns AntiLight, while a known weapon passes Normal to
        // ReadAttrEnum as its default.
        return DamageType.AntiLight;
    }

    public static XmlElement GetEngineInfo(string partName)
    {
        string path = "/Part/Info/Engine";

        XmlDocument doc;
        if (m_DocDict[(int)PartType.MainFrame].TryGetValue(partName, out doc))
        {
            return (XmlElement)doc.SelectSingleNode(path);
        }

        return null;
    }

    public static XmlElement GetBaseAttrInfo(string partName, PartType partType)
    {
        string path = "/Part/Info/BaseAttr";

        XmlDocument doc;
        if (m_DocDict[(int)partType].TryGetValue(partName, out doc))
        {
            return (XmlElement)doc.SelectSingleNode(path);
        }

        return null;
    }

	public static XmlElement GetAppliabeChar(string partName, PartType partType)
	{
		string path = "/Part/AppliabeChar";

		XmlDocument doc;
		if (m_DocDict[(int)partType].TryGetValue(partName, out doc))
		{
			return (XmlElement)doc.SelectSingleNode(path);
		}

		return null;
	}

	public static XmlElement GetDefaultAppliabeChar(PartType partType)
	{
   		// The element under DefaultAppliabeChar is named after the PartType value, so those
   		// elements must use the enum names. m_CommonDoc stays null until Init runs.
   		string path = "/PartCommon/DefaultAppliabeChar/" + partType.ToString();
		return (XmlElement)m_CommonDoc.SelectSingleNode(path);
	}

	public static XmlElement GetLevelUpAdd(string partName, PartType partType)
    {
        string path = "/Part/Info/LevelUpAdd";

        XmlDocument doc;
        if (m_DocDict[(int)partType].TryGetValue(partName, out doc))
        {
            return (XmlElement)doc.SelectSingleNode(path);
        }

        return null;
    }

   public static XmlElement GetStarUpAdd(string partName, PartType partType)
   {
       string path = "/Part/Info/StarUpAdd";

       XmlDocument doc;
       if (m_DocDict[(int)partType].TryGetValue(partName, out doc))
       {
           return (XmlElement)doc.SelectSingleNode(path);
       }

       return null;
   }

    public static int GetBaseValue(string partName, PartType partType)
    {
        string path = "/Part/Info/BaseValue";

        XmlDocument doc;
        if (m_DocDict[(int)partType].TryGetValue(partName, out doc))
        {
            XmlElement node = (XmlElement)doc.SelectSingleNode(path);
            return VSUtils.ReadAttrInt(node, "value", 0);
        }

        return 0;
    }

    public static float GetFlux(string partName, PartType partType)
    {
        string path = "/Part/Info/Flux";

        XmlDocument doc;
        if (m_DocDict[(int)partType].TryGetValue(partName, out doc))
        {
            XmlElement node = (XmlElement)doc.SelectSingleNode(path);
            return VSUtils.ReadAttrFloat(node, "value", 0);
        }

        return 0;
    }

    public static int GetPowerCost(string partName, PartType partType)
    {
        string path = "/Part/Info/PowerCost";

        XmlDocument doc;
        if (m_DocDict[(int)partType].TryGetValue(partName, out doc))
        {
            XmlElement node = (XmlElement)doc.SelectSingleNode(path);
            return VSUtils.ReadAttrInt(node, "value", 0);
        }

        return 0;
    }

   public static float GetStarCharGainPercent(string partName, PartType partType)
   {
       string path = "/Part/Info/StarUpCharGainPercent";

       XmlDocument doc;
       if (m_DocDict[(int)partType].TryGetValue(partName, out doc))
       {
           XmlElement node = (XmlElement)doc.SelectSingleNode(path);
           return VSUtils.ReadAttrFloat(node, "value", 0);
       }

       return 0;
   }

   public static float GetLevelCharGainPercent(string partName, PartType partType)
   {
       string path = "/Part/Info/LevelUpCharGainPercent";

       XmlDocument doc;
       if (m_DocDict[(int)partType].TryGetValue(partName, out doc))
       {
           XmlElement node = (XmlElement)doc.SelectSingleNode(path);
           return VSUtils.ReadAttrFloat(node, "value", 0);
       }

       return 0;
   }

   public static XmlElement GetPartNode(string partName, PartType partType)
   {
       string path = "/Part";

       XmlDocument doc;
       if (m_DocDict[(int)partType].TryGetValue(partName, out doc))
       {
           return (XmlElement)doc.SelectSingleNode(path);
       }

       return null;
   }

   private static bool _CreateRandomCharAndSkill(
        XmlDocument doc, XmlElement partCreate, XmlElement partDefine, ref float qualityGrade)
    {
        // Returns false and adds nothing when the definition has no Drop element or is marked
        // special. CreateRandom then discards the part.
        XmlNodeList nodes = partDefine.GetElementsByTagName("Drop");
        if (nodes == null || nodes.Count == 0)
        {
            return false;
        }

        float totalWeight = 0;
        XmlElement charParentNode = null;
        XmlElement skillParentNode = null;

        XmlElement drops = (XmlElement)nodes[0];
        bool special = VSUtils.ReadAttrBool(partDefine, "special", false);
        if (special)
        {
            return false;
        }

        // The Drop element is deep-cloned so that picked drops can be removed without changing the
        // shared definition document.
        drops = (XmlElement)drops.CloneNode(true);

        // Every direct child must be an element. Any other node type makes the cast throw, and the
        // caller catches the exception, logs it and returns null.
        foreach (XmlElement drop in drops.ChildNodes)
        {
            totalWeight += VSUtils.ReadAttrFloat(drop, "weight", 1);
        }
        
        // Callers reach this only with quality above 0, so qualityGrade is at least 10 and grade
        // at least 0.1, which keeps the later division finite. The budget is grade times two
        // thirds of the total weight: qualityGrade 60 with total weight 10 gives 0.6 * 10 * 0.666
        // = 3.996.
        float grade = qualityGrade * 0.01f;
        float countdown = grade * totalWeight * 0.666f;
        while (countdown > 0 && drops.ChildNodes.Count > 0)
        {
            // Each pass takes one random remaining drop and subtracts its weight. The loop stops
            // once the budget is spent or every drop has been used.
            int index = Random.Range(0, drops.ChildNodes.Count);

            XmlElement drop = (XmlElement)drops.ChildNodes[index];
            float weight = VSUtils.ReadAttrFloat(drop, "weight", 1);
            if (drop.GetAttribute("type") == "char")
            {
                XmlElement newChar = doc.CreateElement(drop.Name);
                if (drop.HasAttribute("value"))
                {
                    string val = drop.GetAttribute("value");
                    newChar.SetAttribute("value", val);
                }
                else if (drop.HasAttribute("min") && drop.HasAttribute("max"))
                {
                    float min = float.Parse(drop.GetAttribute("min"), System.Globalization.CultureInfo.InvariantCulture);
                    float max = float.Parse(drop.GetAttribute("max"), System.Globalization.CultureInfo.InvariantCulture);
                    // The roll is centered on grade, and Mathf.Lerp clamps it to 0..1, so grade
                    // 0.95 can reach max but never go past it.
                    float val = Random.Range(grade - 0.1f, grade + 0.1f);
                    float num = Mathf.Lerp(min, max, val);
                    string desc;
                    if (drop.HasAttribute("percision"))
                    {
                        // percision is used as a numeric format string for ToString. Without it,
                        // the value is truncated toward zero to an integer.
                        desc = num.ToString(drop.GetAttribute("percision"));
                    }
                    else
                    {
                        desc = ((int)num).ToString();
                    }

                    // Rolls above grade cost more budget and rolls below it cost less. For
                    // example, grade 0.5, roll 0.6 and weight 2 give 2 + (0.1 / 0.5) * 2 = 2.4.
                    weight += (val - grade) / grade * weight;

                    newChar.SetAttribute("value", desc);
                }
                
                if (charParentNode == null)
                {
                    // The containers are created lazily, so a part gets a Characteristics or
                    // Skills child only if at least one matching drop is picked.
                    charParentNode = doc.CreateElement("Characteristics");
                    partCreate.AppendChild(charParentNode);
                }
                charParentNode.AppendChild(newChar);
            }
            else if(drop.GetAttribute("type") == "skill")
            {
                // A skill carries only the drop's element name, with no attributes.
                XmlElement newSkill = doc.CreateElement(drop.Name);
                if (skillParentNode == null)
                {
                    skillParentNode = doc.CreateElement("Skills");
                    partCreate.AppendChild(skillParentNode);
                }
                skillParentNode.AppendChild(newSkill);
            }

            // A drop whose type is neither char nor skill adds nothing, but it is still removed
            // and still spends its weight.
            drops.RemoveChild(drop);
            countdown -= weight;
        }

        // Leftover budget rescales qualityGrade. With qualityGrade 60 and total weight 10, ending
        // at -0.5 gives 60 + 60 * 0.5 / 6.66, about 64.50, while running out of drops with 1.0
        // left gives about 50.99.
        qualityGrade -= (qualityGrade * (countdown / (totalWeight * 0.666f)));

        return true;
    }

    private static bool _CreateSpecialCharAndSkill(
         XmlDocument doc, XmlElement partCreate, XmlElement partDefine)
    {
        XmlNodeList nodes = partDefine.GetElementsByTagName("Special");
        if (nodes == null || nodes.Count == 0)
        {
            return false;
        }

        float totalWeight = 0;
        XmlElement charParentNode = null;
        XmlElement skillParentNode = null;

        XmlElement drops = (XmlElement)nodes[0];
        bool special = VSUtils.ReadAttrBool(partDefine, "special", false);
        // Only parts with special set take this path, the reverse of the random helper, so each
        // part definition yields a part from only one of CreateSpecial and CreateRandom.
        if (!special)
        {
            return false;
        }

        // The quality comes from the Special element, with a default of 1, instead of a roll. No
        // qualityGrade attribute is written for special parts.
        int quality = VSUtils.ReadAttrInt(drops, "quality", 1);
        partCreate.SetAttribute("quality", quality.ToString());
        // Every listed drop is applied, with no random pick and no weight budget. Char drops copy
        // only a fixed value attribute, never a min..max range.
        foreach (XmlElement drop in drops.ChildNodes)
        {
            totalWeight += VSUtils.ReadAttrFloat(drop, "weight", 0);
            if (drop.GetAttribute("type") == "char")
            {
                XmlElement newChar = doc.CreateElement(drop.Name);
                if (drop.HasAttribute("value"))
                {
                    string val = drop.GetAttribute("value");
                    newChar.SetAttribute("value", val);
                }
   
                if (charParentNode == null)
                {
                    charParentNode = doc.CreateElement("Characteristics");
                    partCreate.AppendChild(charParentNode);
                }
                charParentNode.AppendChild(newChar);
            }
            else if (drop.GetAttribute("type") == "skill")
            {
                XmlElement newSkill = doc.CreateElement(drop.Name);
                if (skillParentNode == null)
                {
                    skillParentNode = doc.CreateElement("Skills");
                    partCreate.AppendChild(skillParentNode);
                }
                skillParentNode.AppendChild(newSkill);
            }
        }

        return true;
    }

    public static XmlElement CreateSpecial(XmlDocument doc, string name, PartType partType)
    {
        // Error is rejected here, while CreateRandom treats it as a request to pick a random type.
        if (partType == PartType.Error)
        {
            Debug.LogError(name + " [CreateSpecial] has error type" + partType.ToString());
            return null;
        }

        XmlElement partNode = GetPartNode(name, partType);
        if (partNode == null)
        {
            Debug.LogError(name + " [CreateSpecial] not found in " + partType.ToString());
            return null;
        }
        XmlElement node = doc.CreateElement(name);

        // Every new part starts at level 1 with zero experience, no rotation and the new flag set.
        // CreateRandom writes the same attributes.
        node.SetAttribute("type", partType.ToString());
        node.SetAttribute("level", "1");
        node.SetAttribute("experience", "0");
        node.SetAttribute("rotate", "0");
        node.SetAttribute("new", "1");
        
        try
        {
            // A false result, meaning there is no Special element or the part is not special,
            // discards the node. XML or parse errors are logged and also yield null.
            if (!_CreateSpecialCharAndSkill(doc, node, partNode))
            {
                return null;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("CreateCharAndSkillByQuality failed<{0}><{1}>", name, partType.ToString()) + e.Message);
            return null;
        }
        
        return node;
    }

    /// <summary>
    /// 创建一个符合品质的零件
    /// probAdd: 增加拿到好品阶零件概率
    /// </summary>
    public static XmlElement CreateRandom(XmlDocument doc, PartType partType, int quality = -1, float probAdd = 0f)
    {
        // A quality of -1 means roll one. Values 0 to 4 are fixed grades, and anything else is
        // rejected.
        if (quality < -1 || quality > 4)
        {
            Debug.LogError("[CreateRandom] Invalid quelity level");
            return null;
        }

        if (partType == PartType.Error)
        {
            // The type comes from one roll over 0..100: Base 10%, Armor 8%, Module 10%, Extend 15%
            // and Weapon 57%. MainFrame is never picked.
            float m = Random.Range(0f, 100f);
            if (m < 10)
            {
                partType = PartType.Base;
            }
            else if (m < 18)
            {
                partType = PartType.Armor;
            }
            else if (m < 28)
            {
                partType = PartType.Module;
            }
            else if (m < 43)
            {
                partType = PartType.Extend;
            }
            else
            {
                partType = PartType.Weapon;
            }
        }

        if (m_RandomParts[(int)partType].Count == 0)
        {
            Debug.LogError("[CreateRandom] random parts list is empty");
            return null;
        }
        int random = Random.Range(0, m_RandomParts[(int)partType].Count);
        string name = m_RandomParts[(int)partType][random];

        float qualityGrade = 0.0f;
        if (quality == -1)
        {
            // Each tier is a fresh roll, checked only if the higher tiers failed, and probAdd adds
            // percentage points to every threshold. With probAdd 0, the odds are 5% for 4, 9.5%
            // for 3, about 12.8% for 2, about 21.8% for 1 and about 50.9% for 0.
            if (Random.Range(0f, 100f) < 5.0f + probAdd)
            {
                quality = 4;
            }
            else if (Random.Range(0f, 100f) < 10.0f + probAdd)
            {
                quality = 3;
            }
            else if (Random.Range(0f, 100f) < 15.0f + probAdd)
            {
                quality = 2;
            }
            else if (Random.Range(0f, 100f) < 30.0f + probAdd)
            {
                quality = 1;
            }
            else
            {
                qualityGrade = 0;
                quality = 0;
            }
        }

        // Each quality maps to a qualityGrade band (4: 85-100, 3: 70-85, 2: 50-70, 1: 10-50). The
        // helper then uses that value as its budget and may adjust it.
        if (quality == 4)
        {
            qualityGrade = Random.Range(85.0f, 100.0f);
        }
        else if (quality == 3)
        {
            qualityGrade = Random.Range(70.0f, 85.0f);
        }
        else if (quality == 2)
        {
            qualityGrade = Random.Range(50.0f, 70.0f);
        }
        else if (quality == 1)
        {
            qualityGrade = Random.Range(10.0f, 50.0f);
        }
        else
        {
            qualityGrade = 0;
        }

        XmlElement partNode = GetPartNode(name, partType);
        if (partNode == null)
        {
            Debug.LogError(name + " [CreateRandom] not found in " + partType.ToString());
            return null;
        }
        XmlElement node = doc.CreateElement(name);

        node.SetAttribute("type", partType.ToString());
        node.SetAttribute("level", "1");
        node.SetAttribute("experience", "0");
        node.SetAttribute("rotate", "0");
        node.SetAttribute("new", "1");
        node.SetAttribute("quality", quality.ToString());
        
        // Quality 0 skips characteristics and skills, so such a part is returned without them. For
        // quality above 0, a definition with no Drop element, or one marked special, makes the
        // helper return false and the whole result null.
        if (quality > 0)
        {
            try
            {
                if (!_CreateRandomCharAndSkill(doc, node, partNode, ref qualityGrade))
                {
                    return null;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError(string.Format("CreateCharAndSkillByQuality failed<{0}><{1}><{2}>", 
                    name, partType.ToString(), quality.ToString()) + e.Message);
                return null;
            }
        }

        // qualityGrade is written with two decimals, for example 64.50, after any change the
        // helper made.
        node.SetAttribute("qualityGrade", qualityGrade.ToString("f2"));

        return node;
    }
}
