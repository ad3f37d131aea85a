/*
 * The panels subscribe inside their Init calls, so the event fired last reaches all three and
 * starts them on the fleet's skill in use.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSSkillSelectUI : MonoBehaviour
{
    public VSSkillInfoPanel panelSkillInfo;
    public VSSkillShowPanel panelSkillShow;    
    public VSSkillOperPanel panelSkillOper;

    public void Init()
    {
        panelSkillInfo.Init();
        panelSkillOper.Init();
        panelSkillShow.Init();
        VSFleetUIEvent.onSkillChange(VSWorldData.playerFleet.skillInUse);
    }
}
