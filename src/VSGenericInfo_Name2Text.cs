/*
 * Shows the localized Unit-table name of the source unit, or clears the text for base skills and
 * turrets.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class VSGenericInfo_Name2Text : MonoBehaviour {
	Text textName;
	
	void Awake() {
		textName = GetComponent<Text>();
	}
	
	public void MC_Show(VSGenericSource source) {
		if (source.type == GenericType.BaseSkill || source.type == GenericType.Turret) {
			textName.text = string.Empty;
		}
		else {
			textName.text = AlralioLocalization.GetCore("Unit", source.unit.unitName);
		}
	}
}
