/*
 * Builds a skill's description text for the side being viewed and shows it in a fixed-width popup
 * at this icon when its Button is clicked. Show must run before a click, because OnClick only
 * displays the text that Show last cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSSkillDescIcon : MonoBehaviour
{
    /// <summary>
    /// Filled by Show and read by OnClick. It stays null until Show has run at least once.
    /// </summary>
    private string infoStr;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void Show(string name)
    {
        if (VSFleetUIEvent.curIsPlayer0)
        {
            infoStr = SkillInfo.ToInfoText(
                VSMissionPrepareMain.instance.player0base,
                VSMissionPrepareMain.instance.player0base.GetComponent<Part>(),
                name,
                VSWorldData.playerFleet.baseInfo.level,
                VSWorldData.playerFleet.baseInfo.star);
        }
        else
        {
            // On the enemy side, level and star come from the mission at the current selection
            // index, not from a fleet.
            int missionIdx = VSConfig.missionSelect;
            VSMissionData.Mission mission = VSMissionDefine.missionData.Get(missionIdx);
            infoStr = SkillInfo.ToInfoText(
                VSMissionPrepareMain.instance.enemy1base,
                VSMissionPrepareMain.instance.enemy1base.GetComponent<Part>(),
                name,
                mission.baseInfo.level,
                mission.baseInfo.star);
        }
    }

    public void OnClick()
    {
        AlralioPopupFixWidthWindow.ShowMsg(infoStr, transform.position);
    }
}
