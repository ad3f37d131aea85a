/*
 * Maps each Style to a table of prefab prototypes keyed by name, filled once from the style
 * definition XML and Resources, then used to look up or clone prototypes by style and name. Init
 * must run first; until it does, every lookup fails on the null table. The Unit overloads read the
 * style from the unit and return null for a null unit.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class StyleDefine
{
    /// <summary>
    /// Outer key is the style, inner key the prototype element name; an inner value may be null for
    /// entries whose value is NONE.
    /// </summary>
    static Dictionary<Style, Dictionary<string, GameObject>> m_Dict = null;

    public static GameObject Instantiate(Style style, string name)
    {
        try
        {
            // A missing style or name throws KeyNotFoundException, which the catch turns into a
            // logged error and a null result.
            GameObject go = m_Dict[style][name];
            GameObject i = GameObject.Instantiate(go) as GameObject;
            // Copying the prototype's name drops the (Clone) suffix Unity appends to instantiated
            // objects.
            i.name = go.name;
            return i;
        }
        catch
        {
            Debug.LogError(string.Format("<{0}><{1}> style dict no found", style.ToString(), name));
            return null;
        }
    }

    public static string HasProtoLook(Style style, string name, int look)
    {
        // For name Tower and look 2 the key tested is Tower_LOOK2, returned when present;
        // otherwise the empty string signals no such look.
        if (m_Dict[style].ContainsKey(name + "_LOOK" + look))
        {
            return name + "_LOOK" + look;
        }
        return string.Empty;
    }

    public static string HasProtoLookFlyer(Style style, string name, int look)
    {
        if (m_Dict[style].ContainsKey("Flyer_" + name + "_LOOK" + look))
        {
            return name + "_LOOK" + look;
        }
        return string.Empty;
    }

    public static GameObject GetProtoType(Style style, string name)
    {
        try
        {
            GameObject go = m_Dict[style][name];
            return go;
        }
        catch
        {
            Debug.LogError(string.Format("<{0}><{1}> style dict no found", style.ToString(), name));
            return null;
        }
    }

    public static GameObject Instantiate(Unit u, string name)
    {
        if (u == null)
        {
            return null;
        }

        try
        {
            GameObject prototype = m_Dict[u.style][name];
            // Null prototypes come from NONE entries and yield null without logging.
            if (prototype == null)
            {
                return null;
            }
            GameObject i = GameObject.Instantiate(prototype) as GameObject;
            i.name = prototype.name;
            return i;
        }
        catch
        {
            Debug.LogError(string.Format("<{0}><{1}> style dict no found", u.style.ToString(), name));
            return null;
        }
    }

    public static GameObject GetProtoType(Unit u, string name)
    {
        if (u == null)
        {
            return null;
        }

        try
        {
            GameObject go = m_Dict[u.style][name];
            return go;
        }
        catch
        {
            Debug.LogError(string.Format("<{0}><{1}> style dict no found", u.style.ToString(), name));
            return null;
        }
    }


    public static void Init()
    {
        // Repeat calls keep the table already built.
        if (m_Dict != null)
        {
            return;
        }

        XmlDocument defineDoc = VSUtils.LoadFromAsset("Data/Define/StyleDefine");

        if (defineDoc != null)
        {
            m_Dict = new Dictionary<Style, Dictionary<string, GameObject>>();

            XmlElement moduleNode = (XmlElement)defineDoc.SelectSingleNode("/Style");
            foreach (XmlElement styleNode in moduleNode.ChildNodes)
            {
                Style style;
                try
                {
                    // Each child of /Style must be named after a Style member; other names are
                    // logged and skipped.
                    style = (Style)Enum.Parse(typeof(Style), styleNode.Name);
                }
                catch (System.Exception)
                {
                    Debug.LogError("Style is not defined: " + styleNode.Name);
                    continue;
                }

                m_Dict.Add(style, new Dictionary<string, GameObject>());
                foreach (XmlElement protoType in styleNode.ChildNodes)
                {
                    if ("NONE" == protoType.GetAttribute("value"))
                    {
                        m_Dict[style].Add(protoType.Name, null);
                    }

                    // The value attribute is a Resources path; a prototype that fails to load is
                    // logged and left out of the table.
                    GameObject go = Resources.Load<GameObject>(protoType.GetAttribute("value"));
                    if (go != null)
                    {
                        m_Dict[style].Add(protoType.Name, go);
                    }
                    else
                    {
                        Debug.LogError(string.Format("Style {0} {1} {2} create fail", styleNode.Name, protoType.Name, protoType.GetAttribute("value")));
                    }

                }
            }
        }
    }
}
