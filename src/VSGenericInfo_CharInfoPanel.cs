/*
 * Gathers the VSGenericInfo_CharInfoItem rows among its direct children at Awake and forwards each
 * Show to all of them. Base skills hide every row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VSGenericInfo_CharInfoPanel : MonoBehaviour {
	List<VSGenericInfo_CharInfoItem> items = new List<VSGenericInfo_CharInfoItem>();

	void Awake() {
		for (int icnt = 0; icnt < transform.childCount; ++icnt) {
			VSGenericInfo_CharInfoItem item = transform.GetChild(icnt).GetComponent<VSGenericInfo_CharInfoItem>();
			if (item)
				items.Add(item);
		}
	}

	public void Show(Unit unit) {
		items.ForEach(x => { 
			x.Show(unit);
		});
	} 

	public void MC_Show(VSGenericSource source) {
		if (source.type == GenericType.BaseSkill) {
			items.ForEach(x => { 
				x.Disable();
			});
		} else {
			items.ForEach(x => { 
				// Base and turret sources get the higher HP scale, and unitBasic feeds the
				// comparison bars.
				x.Show(source.unit, source.type == GenericType.Base || source.type == GenericType.Turret, source.unitBasic);
			});
		}
	}

}
