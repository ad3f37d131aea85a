/*
 * Fills the unit selector dropdown and switches the edited unit when the selection changes. In
 * player mode, it lists the units the player owns and preselects the current one. In dev mode, it
 * lists the localized names of all prefab unit documents.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UnitEditorUnitDropdown : MonoBehaviour
{
	/// <summary>
	/// Maps each option index to a custom unit id. It is only filled in player mode.
	/// </summary>
	private Dictionary<int, ulong> idx2UnitId = new Dictionary<int, ulong>();

	void Start ()
	{
		bool custom = !UnitEditorMain.inst.devMode;
		List<string> options = new List<string>();
		idx2UnitId.Clear();
		if (custom) 
		{
			int i = 0;
			int curIdx = 0;
			foreach (var d in PlayerData.unitHouse.itemList) {
				string str = Lang.GetCore("Unit", PlayerData.customUnits.GetUnitName(d.customUnitId));
				idx2UnitId.Add(i, d.customUnitId);
				options.Add (str);
				// If the current unit is not found, the first entry (index 0) stays selected.
				if(d.customUnitId == PlayerData.playerInfo.currentUnitId) {
					curIdx = i;
				}
				++i;
			}
			GetComponent<Dropdown>().value = curIdx;
		} 
		else 
		{
			foreach (var d in PrefabUnitDefine.GetAllUnitDoc()) {
				options.Add (Lang.GetCore ("Unit", d.Key));
			}
		}
			
		GetComponent<Dropdown>().AddOptions(options);
	}

	public void OnValueChanged ()
	{
		bool custom = !UnitEditorMain.inst.devMode;
		string name = GetComponent<Dropdown>().captionText.text;
		// The unit being edited is saved before the new one replaces it.
		UnitEditorMain.inst.Save ();
		if (custom) {
			UnitEditorMain.inst.LoadCustomUnit (idx2UnitId[GetComponent<Dropdown>().value]);
		} else {
			// The caption text itself is passed as the prefab name.
			UnitEditorMain.inst.LoadPrefabUnit (name);
		}
	}

}
