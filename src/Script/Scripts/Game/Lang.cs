/*
 * Holds localized text loaded from XML assets and hands it out by dictionary, group and entry
 * name. Init fills a three-level lookup from the "Ch" language folder, converting entries marked
 * as rich text at load time. It then makes the Common dictionary the default that the shorter Get
 * and GetFormat overloads read. The dictionary lookups catch any failure, log a warning and return
 * a %...% placeholder naming the missing key, so callers get a string instead of an exception.
 * TextTrans turns the bracket markup used in the data into Unity rich-text tags, and it is also
 * applied to level texts read on demand from a separate level document.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text.RegularExpressions;

//
//多语言字符显示基类
//
public class Lang
{
    /// <summary>
    /// Source for DialogGet, whose /Lang/{t} children become DialogItem entries.
    /// </summary>
    static private XmlDocument m_DocDialog;
    /// <summary>
    /// Source for the GetLevel* methods, which query it by XPath under /Lang/Level{n}.
    /// </summary>
    static private XmlDocument m_DocLevel;

    /// <summary>
    /// Maps dictionary name, then group element name, then entry element name, to text. It is null
    /// until Init runs, and Init's run-once guard relies on that.
    /// </summary>
    static private Dictionary<string, Dictionary<string, Dictionary<string, string>>> m_LangDicts;
    /// <summary>
    /// The Common dictionary, set at the end of Init. Overloads without a dictionary argument read
    /// from it and fall back to placeholders while it is null.
    /// </summary>
    static private Dictionary<string, Dictionary<string, string>> m_DefaultDict = null;

    /// <summary>
    /// Trims the string, then expands bracket markup into Unity rich-text tags. Trimming comes
    /// first, so " [b]Hi[/b][n] " becomes "&lt;b&gt;Hi&lt;/b&gt;\n" and keeps its newline.
    /// </summary>
    static public string TextTrans(string str)
    {
        string temp = str;
        temp = temp.Trim();
        temp = temp.Replace("[t]", "\t");
        temp = temp.Replace("[n]", "\n");
        temp = temp.Replace("[s1]", " ");
        temp = temp.Replace("[s2]", "  ");
        temp = temp.Replace("[s4]", "    ");
        temp = temp.Replace("[i]", "<i>");
        temp = temp.Replace("[/i]", "</i>");
        temp = temp.Replace("[b]", "<b>");
        temp = temp.Replace("[/b]", "</b>");
        temp = temp.Replace("[/color]", "</color>");
        temp = temp.Replace("[/size]", "</size>");
        temp = temp.Replace("[/cs]", "</color>");
        temp = temp.Replace("[/c]", "</color>");
        // Named [cs=...] kinds must be replaced before the last regex, which turns any [cs=...]
        // still left into white.
        temp = temp.Replace("[cs=Person]", "<color=yellow>");
        temp = temp.Replace("[p]", "<color=yellow>");
        temp = temp.Replace("[/p]", "</color>");
        temp = temp.Replace("[cs=Ship]", "<color=#80FE80FF>");
        temp = temp.Replace("[s]", "<color=#80FE80FF>");
        temp = temp.Replace("[/s]", "</color>");
        temp = temp.Replace("[cs=MyFaction]", "<color=cyan>");
        temp = temp.Replace("[cs=Friend]", "<color=green>");
        temp = temp.Replace("[cs=Enemy]", "<color=#FF0F00FF>");
        temp = temp.Replace("[cs=Place]", "<color=orange>");
        // Bracket colors pass their value through unchanged, so [c=red] becomes <color=red>.
        // [size=...] only matches digits, so [size=big] stays as written.
        temp = Regex.Replace(temp, @"\[color=(.+?)\]", @"<color=$1>");
        temp = Regex.Replace(temp, @"\[c=(.+?)\]", @"<color=$1>");
        temp = Regex.Replace(temp, @"\[size=([0-9]+)\]", @"<size=$1>");
        temp = Regex.Replace(temp, @"\[cs=(.+)\]", @"<color=white>");
        return temp;
    }

    //
    //@type 如: ChamberDoor, Power, Ship, Missile, Debris......
    //@name 如: Spin, KeyNeeded, 自己灵活定义即可
    //返回多语言字符串
    //
    static public string GetUI(string type, string name) { return Get(LangDictName.UI, type, name); }
    static public string GetCore(string type, string name) { return Get(LangDictName.Core, type, name); }
    static public string GetScene(string type, string name) { return Get(LangDictName.Scene, type, name); }
    /// <summary>
    /// Any failure is caught, whether a missing dictionary, group or entry, or Init not yet run.
    /// The placeholder names the key, so a missing UI/Power/Spin returns %UI-Power-Spin%.
    /// </summary>
    static public string Get(LangDictName dict, string type, string name)
    {
        try
        {
            return m_LangDicts[dict.ToString()][type][name];
        }
        catch
        {
            Debug.LogWarning(string.Format("<{0}><{1}><{2}> lang dict no found", dict.ToString(), type, name));
            return string.Format("%{0}-{1}-{2}%", dict.ToString(), type, name);
        }
    }
    /// <summary>
    /// Same lookup and placeholder, keyed by the dictionary's name as a string.
    /// </summary>
    static public string Get(string dictName, string type, string name)
    {
        try
        {
            return m_LangDicts[dictName][type][name];
        }
        catch
        {
            Debug.LogWarning(string.Format("<{0}><{1}><{2}> lang dict no found", dictName, type, name));
            return string.Format("%{0}-{1}-{2}%", dictName, type, name);
        }
    }
    /// <summary>
    /// Fills {0} in the stored template. A template with an index beyond {0} throws
    /// FormatException, which is caught like a missing key and gives the placeholder.
    /// </summary>
    static public string GetFormat(string dict, string type, string name, float value)
    {
        try
        {
            return string.Format(m_LangDicts[dict][type][name], value);
        }
        catch
        {
            Debug.LogWarning(string.Format("<{0}><{1}><{2}> lang dict no found", dict, type, name));
            return string.Format("%{0}-{1}-{2}%", dict, type, name);
        }
    }
    static public string GetFormat(string dict, string type, string name, int value)
    {
        try
        {
            return string.Format(m_LangDicts[dict][type][name], value);
        }
        catch
        {
            Debug.LogWarning(string.Format("<{0}><{1}><{2}> lang dict no found", dict, type, name));
            return string.Format("%{0}-{1}-{2}%", dict, type, name);
        }
    }
    static public string GetFormat(string dict, string type, string name, string value)
    {
        try
        {
            return string.Format(m_LangDicts[dict][type][name], value);
        }
        catch
        {
            Debug.LogWarning(string.Format("<{0}><{1}><{2}> lang dict no found", dict, type, name));
            return string.Format("%{0}-{1}-{2}%", dict, type, name);
        }
    }

    /// <summary>
    /// Replaces each {key} with its value, in dictionary order, so "Lv {lvl}" with lvl=3 gives "Lv
    /// 3". Tokens with no matching key stay in the text, and no {0}-style formatting is done, so
    /// braces need no escaping.
    /// </summary>
    static public string GetFormat(string dict, string type, string name, Dictionary<string, string> formatDict)
    {
        try
        {
            string s = m_LangDicts[dict][type][name];
            foreach (var kv in formatDict)
            {
                s = s.Replace("{" + kv.Key + "}", kv.Value);
            }
            return s;
        }
        catch
        {
            Debug.LogWarning(string.Format("<{0}><{1}><{2}> lang dict no found", dict, type, name));
            return string.Format("%{0}-{1}-{2}%", dict, type, name);
        }
    }

    /// <summary>
    /// Same substitution, using each attribute's name as the key, so an element such as &lt;X
    /// lvl="3"/&gt; can supply its attributes directly.
    /// </summary>
    static public string GetFormat(string dict, string type, string name, XmlAttributeCollection formatDict)
    {
        try
        {
            string s = m_LangDicts[dict][type][name];
            foreach (XmlAttribute n in formatDict)
            {
                s = s.Replace("{" + n.Name + "}", n.Value);
            }
            return s;
        }
        catch
        {
            Debug.LogWarning(string.Format("<{0}><{1}><{2}> lang dict no found", dict, type, name));
            return string.Format("%{0}-{1}-{2}%", dict, type, name);
        }
    }


    /// <summary>
    /// Reads from the Default group of the Common dictionary; a miss returns %name%.
    /// </summary>
    static public string Get(string name)
    {
        try
        {
            return m_DefaultDict["Default"][name];
        }
        catch
        {
            Debug.LogWarning(string.Format("<{0}> lang dict no found", name));
            return string.Format("%{0}%", name);
        }
    }

    /// <summary>
    /// Looks up group t in the Common dictionary. The fallback here is %&lt;t&gt;name%, unlike the
    /// %dict-type-name% form used by the dictionary-specific lookups.
    /// </summary>
    static public string Get(string t, string name)
    {
        try
        {
            return m_DefaultDict[t][name];
        }
        catch
        {
            Debug.LogWarning(string.Format("<{0}><{1}> lang dict no found", t, name));
            return string.Format("%<{0}>{1}%", t, name);
        }
    }
    /// <summary>
    /// Default-dictionary counterparts of the GetFormat overloads above, with the same catch-all
    /// fallback.
    /// </summary>
    static public string GetFormat(string t, string name, float value)
    {
        try
        {
            return string.Format(m_DefaultDict[t][name], value);
        }
        catch
        {
            Debug.LogWarning(string.Format("<{0}><{1}> lang dict no found", t, name));
            return string.Format("%<{0}>{1}%", t, name);
        }
    }
    static public string GetFormat(string t, string name, int value)
    {
        try
        {
            return string.Format(m_DefaultDict[t][name], value);
        }
        catch
        {
            Debug.LogWarning(string.Format("<{0}><{1}> lang dict no found", t, name));
            return string.Format("%<{0}>{1}%", t, name);
        }
    }

    static public string GetFormat(string t, string name, Dictionary<string, string> dict)
    {
        try
        {
            string s = m_DefaultDict[t][name];
            foreach (var kv in dict)
            {
                s = s.Replace("{" + kv.Key + "}", kv.Value);
            }
            return s;
        }
        catch
        {
            Debug.LogWarning(string.Format("<{0}><{1}> lang dict no found", t, name));
            return string.Format("%<{0}>{1}%", t, name);
        }
    }

    static public string GetFormat(string t, string name, XmlAttributeCollection dict)
    {
        try
        {
            string s = m_DefaultDict[t][name];
            foreach (XmlAttribute n in dict)
            {
                s = s.Replace("{" + n.Name + "}", n.Value);
            }
            return s;
        }
        catch
        {
            Debug.LogWarning(string.Format("<{0}><{1}> lang dict no found", t, name));
            return string.Format("%<{0}>{1}%", t, name);
        }
    }


    /// <summary>
    /// Arguments are forwarded in order, so the parameter called name selects the group and type
    /// selects the entry.
    /// </summary>
    static public string GetFormat(LangDictName ld, string name, string type, float value)
    {
        return GetFormat(ld.ToString(), name, type, value);
    }

    static public string GetFormat(LangDictName ld, string name, string type, int value)
    {
        return GetFormat(ld.ToString(), name, type, value);
    }
    static public string GetFormat(LangDictName ld, string name, string type, Dictionary<string, string> dict)
    {
        return GetFormat(ld.ToString(), name, type, dict);
    }
    static public string GetFormat(LangDictName ld, string name, string type, XmlAttributeCollection dict)
    {
        return GetFormat(ld.ToString(), name, type, dict);
    }

    /// <summary>
    /// Loads the tutorial asset on every call instead of caching it. A missing asset gives an empty
    /// list. A missing /Lang/{t} node leaves root null, which is caught and logged and also gives
    /// an empty list.
    /// </summary>
    static public List<TutorialItem> TutorialGet(string t)
    {
        var tutorials = new List<TutorialItem>();

        string s = "Data/Lang/LangTutorialCh";
        XmlDocument doc = VSUtils.LoadFromAsset(s);
        if (doc == null) return tutorials;

        try
        {
            XmlElement root = (XmlElement)doc.SelectSingleNode("/Lang/" + t);

            foreach (XmlElement e in root.ChildNodes)
            {
                tutorials.Add(new TutorialItem(e));
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Load Languge Tutorial failed" + e.Message);
        }

        return tutorials;
    }

    /// <summary>
    /// Builds one DialogItem per child of /Lang/{t}. On any failure the error is logged and
    /// whatever items were added before it are returned.
    /// </summary>
    static public List<DialogItem> DialogGet(string t)
    {

        var dialogs = new List<DialogItem>();
        try
        {
            XmlElement root = (XmlElement)m_DocDialog.SelectSingleNode("/Lang/" + t);
            foreach(XmlElement e in root.ChildNodes)
            {
                dialogs.Add(new DialogItem(e));
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Load Languge Dialog failed" + e.Message);
            return dialogs;
        }

        return dialogs;
    }

    /// <summary>
    /// Returns the inner text of /Lang/Level{level}/Quest after TextTrans, so level 3 reads
    /// /Lang/Level3/Quest. A missing node gives an empty string.
    /// </summary>
    static public string GetLevelQuest(int level)
    {
        XmlElement node = (XmlElement)m_DocLevel.SelectSingleNode("/Lang/Level" + level.ToString() + "/Quest");
        if(node!=null)
        {
            return TextTrans(node.InnerText);
        }
        return string.Empty;
    }
    /// <summary>
    /// An empty condition reads WinMsg; otherwise the condition is appended, so level 2 with "Fast"
    /// reads /Lang/Level2/WinMsg_Fast.
    /// </summary>
    static public string GetLevelWinMsg(int level, string condition = "")
    {
        XmlElement node;
        if (condition == string.Empty)
            node = (XmlElement)m_DocLevel.SelectSingleNode("/Lang/Level" + level.ToString() + "/WinMsg");
        else
            node = (XmlElement)m_DocLevel.SelectSingleNode("/Lang/Level" + level.ToString() + "/WinMsg_" +condition);
        if(node!=null)
        {
            return TextTrans(node.InnerText);
        }
        return string.Empty;
    }

    /// <summary>
    /// Same selection as GetLevelWinMsg, for LoseMsg and LoseMsg_{condition}.
    /// </summary>
    static public string GetLevelLoseMsg(int level, string condition = "")
    {
        XmlElement node;
        if (condition == string.Empty)
            node = (XmlElement)m_DocLevel.SelectSingleNode("/Lang/Level" + level.ToString() + "/LoseMsg");
        else
            node = (XmlElement)m_DocLevel.SelectSingleNode("/Lang/Level" + level.ToString() + "/LoseMsg_" +condition);
        if(node!=null)
        {
            return TextTrans(node.InnerText);
        }
        return string.Empty;
    }

    /// <summary>
    /// Uses the name attribute of the same Quest node that GetLevelQuest reads, defaulting to an
    /// empty string.
    /// </summary>
    static public string GetLevelQuestName(int level)
    {

        XmlElement node = (XmlElement)m_DocLevel.SelectSingleNode("/Lang/Level" + level.ToString() + "/Quest");
        if (node != null)
        {
            return TextTrans(VSUtils.ReadAttrStr(node, "name", string.Empty));
        }
        return string.Empty;
    }



    /// <summary>
    /// Story and Tips follow the same pattern as Quest, each with its own child element.
    /// </summary>
    static public string GetLevelStory(int level)
    {
        XmlElement node = (XmlElement)m_DocLevel.SelectSingleNode("/Lang/Level" + level.ToString() + "/Story");
        if (node != null)
        {
            return TextTrans(node.InnerText);
        }
        return string.Empty;
    }

    static public string GetLevelTips(int level)
    {
        XmlElement node = (XmlElement)m_DocLevel.SelectSingleNode("/Lang/Level" + level.ToString() + "/Tips");
        if (node != null)
        {
            return TextTrans(node.InnerText);
        }
        return string.Empty;
    }

    /// <summary>
    /// Runs once: after the first call m_LangDicts is non-null, so later calls return at once even
    /// if loading failed part way.
    /// </summary>
    static public void Init()
    {
        if (m_LangDicts != null) return;

        m_LangDicts = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
        string t = "Ch";
        try
        {
            // Loads the first four LangDictName values, by integer value 0 to 3, from
            // Data/Lang/Ch/{name}. A dictionary whose asset is missing is skipped without error.
            for (int i = 0; i < 4; i++)
            {
                var dictName = ((LangDictName)i).ToString();
                string path = "Data/Lang/" + t + "/" + dictName;
                XmlDocument doc = VSUtils.LoadFromAsset(path);
                if (doc != null)
                {
                    var dict = new Dictionary<string, Dictionary<string, string>>();
                    XmlElement root = (XmlElement)doc.SelectSingleNode("/Lang");
                    // Every child of the root must be an element, since a comment or text node
                    // fails the cast. A duplicate group or entry name makes Add throw, which ends
                    // loading with only the dictionaries already added.
                    foreach (XmlElement node in root.ChildNodes)
                    {
                        dict.Add(node.Name, new Dictionary<string, string>());
                        foreach (XmlElement e in node.ChildNodes)
                        {
                            // Entries marked richText get TextTrans once here, so lookups return
                            // them ready to show. Other entries are stored raw and untrimmed.
                            if (VSUtils.ReadAttrBool(e, "richText", false))
                                dict[node.Name].Add(e.Name, TextTrans(e.InnerText));
                            else
                                dict[node.Name].Add(e.Name, e.InnerText);
                        }
                    }
                    m_LangDicts.Add(dictName, dict);
                }
            }
            // If an earlier step threw, this line is skipped. If no Common dictionary was loaded,
            // the lookup throws and is caught. Either way m_DefaultDict stays null and the
            // default-dictionary lookups return placeholders.
            m_DefaultDict = m_LangDicts["Common"];
        }
        catch (Exception e)
        {
            Debug.LogError("Load Languge failed:" + e.Message);
        }
    }
}
