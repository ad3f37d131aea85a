/*
 * Fills the attached Dropdown at Start with localized part type names from Lang, added after any
 * options it already has.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PartTypeDropDown : MonoBehaviour {
	// Use this for initialization
	void Start () {
		List<string> options = new List<string>();
		options.Add(Lang.Get("PartType", "MainFrame"));
		options.Add(Lang.Get("PartType", "Base"));
		options.Add(Lang.Get("PartType", "Weapon"));
		options.Add(Lang.Get("PartType", "Extend"));
		options.Add(Lang.Get("PartType", "Module"));
		options.Add(Lang.Get("PartType", "Weapon"));

		GetComponent<Dropdown>().AddOptions(options);
	}
}
