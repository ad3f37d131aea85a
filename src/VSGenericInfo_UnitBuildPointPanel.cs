/*
 * Lights one to three of exactly three child pips to show a unit's build point, and hides all
 * children for non-unit sources.
 */
using UnityEngine;

public class VSGenericInfo_UnitBuildPointPanel : MonoBehaviour
{
	private void Awake()
	{
	}

	public void MC_Show(VSGenericSource source)
	{
		if (source.type == GenericType.Unit)
		{
			this._Show(source.unit.name);
			return;
		}
		for (int i = 0; i < base.transform.childCount; i++)
		{
			base.transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	private void _Show(string unitName)
	{
		// The panel must have exactly three children; otherwise it logs an error and leaves the
		// pips untouched.
		if (base.transform.childCount == 3)
		{
			int buildPoint = VSUnitConfigDefine.Get(unitName).buildPoint;
			// Out-of-range values are logged and leave the pips as they were.
			if (buildPoint <= 0 || buildPoint > 3)
			{
				Debug.LogError("unit buidPoint not in [1,3]");
				return;
			}
			int j;
			// Example: buildPoint 2 turns children 0 and 1 on, then the while loop turns child 2
			// off.
			for (j = 0; j < buildPoint; j++)
			{
				base.transform.GetChild(j).gameObject.SetActive(true);
			}
			while (j < 3)
			{
				base.transform.GetChild(j).gameObject.SetActive(false);
				j++;
			}
			return;
		}
		else
		{
			Debug.LogError("VSUnitBuildPointPanel childCount != 3");
		}
	}
}
