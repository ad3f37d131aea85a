/*
 * Fills the turret detail view whenever the turret-change event fires. It looks the name up in the
 * player list or the enemy list, chosen by the event's current-side flag. It then writes the
 * localized name, level, damage type and defence type, and passes the unit to the skill, character
 * and description sub-panels. Init must run before the event fires, so that it subscribes and
 * supplies the lists.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class VSTurretInfoPanel : MonoBehaviour
{
    public Text textName;
    public Text textLevel;
    public Text textDamageType;
    public Text textDefenecType;

    public void OnTurretChange(string name)
    {
        Unit unit = null;
        if(VSFleetUIEvent.curIsPlayer0)
        {
            unit = unitList.Find(u => u.unitName == name);
        }
        else
        {
            unit = unitList2.Find(u => u.unitName == name);
        }

        // A name not found in the active list leaves the panel showing the previous turret.
        if(unit == null)
            return;

        // The unit must carry Part and Weapon components: the level comes from Part, and the
        // damage type from Weapon's attack info.
        Part part = unit.GetComponent<Part>();

        textName.text = AlralioLocalization.GetCore("Unit", unit.unitName);
        textLevel.text = "Lv." + part.level.ToString();
        textDamageType.text = AlralioLocalization.GetCore("DamageType", unit.GetComponent<Weapon>().attackInfo.damageType.ToString());
        textDamageType.gameObject.SetActive(true);
        textDefenecType.text = AlralioLocalization.GetCore("DefenceType", unit.GetDefenceType().ToString());
        textDefenecType.gameObject.SetActive(true);
        panelCharInfo.Show(unit);
        panelUnitSkill.Show(unit);
        iconUnitDesc.Show(unit);
    }

    private List<Unit> unitList = new List<Unit>();
    private List<Unit> unitList2 = new List<Unit>();

    public VSGenericInfo_UnitSkillPanel panelUnitSkill;
    public VSGenericInfo_CharInfoPanel panelCharInfo;
    public VSUnitDescIcon iconUnitDesc;

    public void Init(List<Unit> unitList, List<Unit> unitList2)
    {
        VSFleetUIEvent.onTurretChange += OnTurretChange;
        this.unitList = unitList;
        this.unitList2 = unitList2;
    }
}
