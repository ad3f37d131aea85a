/*
 * Reads a level's rewards from the LevelDefine XML asset into a LevelInfo. LevelDefine.Init loads
 * the document, and GetLevelInfo then finds the level's element by name. It folds the children of
 * the level's Reward element into the money, bill, unlocked-unit and part-reward fields. Each Part
 * element becomes a RewardPart through that struct's constructor, which reads the element's
 * attributes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;



public class LevelInfo
{
    /// <summary>
    /// Built from a Part element. Name and type are read the same way in both cases, with type
    /// defaulting to PartType.Error.
    /// </summary>
    public struct RewardPart
    {
        public string name;
        public PartType type;
        public int quality;
        public bool special;
        public RewardPart (XmlElement e)
        {
            special = VSUtils.ReadAttrBool(e, "special", false);
            // Special parts take no quality: it is fixed at 0. Other parts read quality and get -1
            // when the attribute is absent.
            if(special)
            {
                name = VSUtils.ReadAttrStr(e, "name", string.Empty);
                type = VSUtils.ReadAttrEnum<PartType>(e, "type", PartType.Error);
                quality = 0;
            }
            else
            {
                name = VSUtils.ReadAttrStr(e, "name", string.Empty);
                type = VSUtils.ReadAttrEnum<PartType>(e, "type", PartType.Error);
                quality = VSUtils.ReadAttrInt(e, "quality", -1);
            }
        }
    }

    public List<RewardPart> rewardParts;
    public int rewardMoney;
    public int rewardBill;

    public string unlockedUnitName;
}


public class LevelDefine
{
    static XmlDocument m_DefineDoc;
    /// <summary>
    /// Must run before GetLevelInfo, which queries the document loaded here.
    /// </summary>
    public static void Init()
    {
        m_DefineDoc = VSUtils.LoadFromAsset("Data/Define/LevelDefine");
    }


    /// <summary>
    /// With no element for levelName, returns an empty reward: zero money and bill, no unit and no
    /// parts.
    /// </summary>
    static public LevelInfo GetLevelInfo(string levelName)
    {
        string path = "/LevelDefine/" + levelName;
        var levelNode = (XmlElement)m_DefineDoc.SelectSingleNode(path);
        LevelInfo info = new LevelInfo();
        info.rewardBill = 0;
        info.rewardMoney = 0;
        info.unlockedUnitName = string.Empty;
        info.rewardParts = new List<LevelInfo.RewardPart>();
        if (levelNode != null)
        {
            path += "/Reward";
            // A level element must have a Reward child, since rewardNode is used by the loop
            // without a null check.
            var rewardNode = (XmlElement)m_DefineDoc.SelectSingleNode(path);
            foreach(XmlElement child in rewardNode.ChildNodes)
            {
                // Money and Bill add up over repeated elements, so values 100 and 50 give 150. A
                // missing or non-numeric value makes int.Parse throw, and nothing here catches it.
                // A repeated UnitUnlocked keeps the last name, and other element names are
                // ignored.
                if(child.Name == "Money")
                {
                    info.rewardMoney += int.Parse(child.GetAttribute("value"));
                }
                else if(child.Name=="Bill")
                {
                    info.rewardBill += int.Parse(child.GetAttribute("value"));
                }
                else if(child.Name=="UnitUnlocked")
                {
                    info.unlockedUnitName = child.GetAttribute("name");
                }
                else if(child.Name=="Part")
                {
                    info.rewardParts.Add(new LevelInfo.RewardPart(child));
                }
            }
        }
        return info;
    }
}
