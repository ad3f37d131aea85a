/*
 * Picks the display name by source type. Base skills use the Skill table and turrets the Unit
 * table. Other sources prefer the UnitAgent entry and fall back to the Unit table when
 * GetEmptyIfNull returns empty.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class VSGenericInfo_NameText : MonoBehaviour {
	Text textName;
	
	void Awake() {
		textName = GetComponent<Text>();
	}
	
	public void MC_Show(VSGenericSource source) {
		if (source.type == GenericType.BaseSkill) {
			textName.text = AlralioLocalization.GetCore("Skill", source.skillName);
		} else if (source.type == GenericType.Turret) {
			textName.text = AlralioLocalization.GetCore("Unit", source.unit.unitName);
		} else {
            string str = AlralioLocalization.GetEmptyIfNull(2, "UnitAgent", source.unit.unitName);
            if (str == string.Empty) {
                textName.text = AlralioLocalization.GetCore("Unit", source.unit.unitName);
            } else {
                textName.text = str;
            }
		}
	}
}
