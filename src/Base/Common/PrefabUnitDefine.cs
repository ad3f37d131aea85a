/*
 * Holds the unit XML documents loaded from Data/Unit, keyed by name, and hands them out whole or
 * one by one.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class PrefabUnitDefine
{
    static Dictionary<string, XmlDocument> m_DocDict = new Dictionary<string, XmlDocument>();

    public static void Init()
    {
        m_DocDict = VSUtils.LoadAllFromAsset("Data/Unit");
    }

    public static Dictionary<string, XmlDocument> GetAllUnitDoc()
    {
        return m_DocDict;
    }

    public static XmlDocument GetUnitDoc(string name)
    {
        XmlDocument doc;
        // An unknown name yields null rather than an exception.
        if (m_DocDict.TryGetValue(name, out doc))
        {
            return doc;
        }

        return null;
    }
}
