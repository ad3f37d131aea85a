/*
 * Hands the player base and first enemy base to the info and operation panels, inits the show
 * panel, then broadcasts the saved base name; the broadcast must follow the Init calls that
 * subscribe.
 */
using UnityEngine;

public class VSBaseSelectUI : MonoBehaviour
{
    public VSBaseInfoPanel panelBaseInfo;
    public VSBaseShowPanel panelBaseShow;
    public VSBaseOperPanel panelBaseOper;

    public void Init()
    {
        panelBaseInfo.Init(VSMissionPrepareMain.instance.player0base, VSMissionPrepareMain.instance.enemy1base);
        panelBaseShow.Init();
        panelBaseOper.Init(VSMissionPrepareMain.instance.player0base, VSMissionPrepareMain.instance.enemy1base);
        VSFleetUIEvent.onBaseChange(VSWorldData.playerFleet.baseInfo.unitName);
    }
}
