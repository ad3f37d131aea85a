/*
 * Fills child skill-icon slots in order with the skills of the shown unit's Part, and hides any
 * slots left over; for skill sources it hides all slots.
 */
using UnityEngine;

public class VSGenericInfo_UnitSkillPanel : MonoBehaviour
{
	public void Show(Unit unit)
	{
		Part component = unit.GetComponent<Part>();
		int num = 0;
		foreach (SkillInfo skillInfo in component.skillInfoList.skills)
		{
			// Each child is expected to carry a VSGenericInfo_UnitSkillIcon.
			base.transform.GetChild(num).gameObject.SetActive(true);
			base.transform.GetChild(num).GetComponent<VSGenericInfo_UnitSkillIcon>().Init(unit, skillInfo);
			num++;
			// Stops when the slots run out, so skills beyond the child count are not shown.
			if (num >= base.transform.childCount)
			{
				break;
			}
		}
		while (num < base.transform.childCount)
		{
			base.transform.GetChild(num).gameObject.SetActive(false);
			num++;
		}
	}

	public void MC_Show(VSGenericSource source)
	{
		if (source.type == GenericType.Turret || source.type == GenericType.Unit || source.type == GenericType.Base)
		{
			this.Show(source.unit);
			return;
		}
		for (int i = 0; i < base.transform.childCount; i++)
		{
			base.transform.GetChild(i).gameObject.SetActive(false);
		}
	}
}
