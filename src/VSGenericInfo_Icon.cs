/*
 * Loads the Image sprite from Resources by source type. Unit and Base icons come from UnitIcon and
 * turret icons from TurretIcon, both keyed by unit name. Base skill icons come from SkillIcon,
 * keyed by skill name.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class VSGenericInfo_Icon : MonoBehaviour {
	/// <summary>
	/// Any other type leaves the previous sprite in place.
	/// </summary>
	public void MC_Show(VSGenericSource source) {
		if (source.type == GenericType.Unit) {
			string file = "GUI/UnitIcon/" + source.unit.unitName;
			GetComponent<Image>().sprite = Resources.Load<Sprite>(file);
		}
		else if (source.type == GenericType.Turret) {
			string file = "GUI/TurretIcon/" + source.unit.unitName;
			GetComponent<Image>().sprite = Resources.Load<Sprite>(file);
		} else if (source.type == GenericType.BaseSkill) {
			// base skill 用unitname 所以手动设置skill的名称
			string file = "GUI/SkillIcon/" + source.skillName;
			GetComponent<Image>().sprite = Resources.Load<Sprite>(file);
		}else if (source.type == GenericType.Base) {
			string file = "GUI/UnitIcon/" + source.unit.unitName;
			GetComponent<Image>().sprite = Resources.Load<Sprite>(file);
		}
	}
}
