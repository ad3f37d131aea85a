/*
 * MC_Show caches a description: skill info for BaseSkill, at its level plus the driver level-up
 * bonus, or else the localized unit description. A button click shows that text in a fixed-width
 * popup at the icon's position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class VSGenericInfo_DescIcon : VSGenericInfo_Clickable {
	string infoStr;

	void Awake() {
		GetComponent<Button>().onClick.AddListener(OnClick);
	}

	public void MC_Show(VSGenericSource source) {
		if (source.type == GenericType.BaseSkill) 
			infoStr = SkillInfo.ToInfoText(null, null, source.skillName, source.level + VSWorldData.driver.GetLevelUpValue(source.genericName), source.star);
		else
			infoStr = AlralioLocalization.GetCore("UnitDesc", source.unit.unitName);
	}

	public void OnClick() {
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);

		AlralioPopupFixWidthWindow.ShowMsg(infoStr, transform.position);
	}
}
