/*
 * Fills a Dropdown with localized labels for three part types and four extend subtypes, and on a
 * change maps the shown caption back to its enum name to reload the editor's part view. Labels
 * come from the "PartType" group of Lang.Get, keyed by each enum name, and the options are added
 * once in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UnitEditorWarehousePartTypeDropdown : MonoBehaviour
{

	void Start() {
        List<string> ls = new List<string>();
        ls.Add(Lang.Get("PartType", PartType.Weapon.ToString()));
        ls.Add(Lang.Get("PartType", PartType.Module.ToString()));
        ls.Add(Lang.Get("PartType", PartType.Base.ToString()));
        ls.Add(Lang.Get("PartType", ExtendSubType.Command.ToString()));
        ls.Add(Lang.Get("PartType", ExtendSubType.Thruster.ToString()));
        ls.Add(Lang.Get("PartType", ExtendSubType.Structure.ToString()));
        ls.Add(Lang.Get("PartType", ExtendSubType.Decorate.ToString()));
        GetComponent<Dropdown>().AddOptions(ls);
    }

    public void OnValueChanged(int index)
    {
        // The index argument is not used; the selection is read from the caption's localized text,
        // and the loop turns it back into an enum name, taking the first name whose translation
        // matches.
        string str = GetComponent<Dropdown>().captionText.text;
        foreach (string n in new string[] { PartType.Weapon.ToString(), PartType.Module.ToString(), PartType.Base.ToString(),
            ExtendSubType.Command.ToString(), ExtendSubType.Thruster.ToString(), ExtendSubType.Structure.ToString(), ExtendSubType.Decorate.ToString() })
        {
            if (Lang.Get("PartType", n) == str) { str = n; break; }
        }
        // Weapon, Module and Base load as part types directly; any other name is parsed as a
        // subtype and loaded under PartType.Extend.
        if (str == PartType.Weapon.ToString()
            || str == PartType.Module.ToString()
            || str == PartType.Base.ToString())
        {
            UnitEditorUI.inst.partView.Load((PartType)System.Enum.Parse(typeof(PartType), str));
        }
        else {
            UnitEditorUI.inst.partView.Load(PartType.Extend, (ExtendSubType)System.Enum.Parse(typeof(ExtendSubType), str));
        }
    }
}
