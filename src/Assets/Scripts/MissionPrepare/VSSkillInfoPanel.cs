/*
 * Fills the skill info panel with a skill's localized name, level, skill-point cost and cast type
 * each time the shared skill-change event fires. Init must run once to subscribe. The level
 * follows the side being viewed: the player fleet's base or the selected mission. Point cost and
 * cast type are read from the skill's XML definition.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class VSSkillInfoPanel : MonoBehaviour
{
    public Text textName;
    public Text textLevel;
    public VSSkillDescIcon iconSkillDesc;
	public AlralioTextLocalize textSkillPoint;
	public AlralioTextLocalize textSkillCastType;

    public void Init()
    {
        VSFleetUIEvent.onSkillChange += OnSkillChange;
    }

    #region Event-Callback
    public void OnSkillChange(string name)
    {
        textName.text = AlralioLocalization.GetCore("Skill", name);
        
        if (VSFleetUIEvent.curIsPlayer0)
        {
            textLevel.text = "Lv." + VSWorldData.playerFleet.baseInfo.level.ToString();
        }
        else
        {
            int missionIdx = VSConfig.missionSelect;
            VSMissionData.Mission mission = VSMissionDefine.missionData.Get(missionIdx);
            textLevel.text = "Lv." + mission.baseInfo.level.ToString();
        }

        // Passes the name on so the description icon caches matching text for its click popup.
        iconSkillDesc.Show(name);

		XmlElement typeElem, codeElem, inputElem;
		XmlElement staticElem;
		string maskStr;
		SkillDefine.GetSkillInfo(name, out typeElem, out codeElem, out inputElem, out staticElem, out maskStr);

		// 获取技能占用
		int skillPoint = codeElem.ReadAttrInt("skillPoint", 0);
		textSkillPoint.Refresh(skillPoint.ToString());

		// A definition with no castType attribute falls back to Click.
		BaseSkill.CastType castType = typeElem.ReadAttrEnum("castType", BaseSkill.CastType.Click);
		textSkillCastType.Refresh(AlralioLocalization.GetCore("SkillCastType", castType.ToString()));
    }
    #endregion
}
