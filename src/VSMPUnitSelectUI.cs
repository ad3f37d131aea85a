/*
 * Sets up the unit selection screen. It records the active scene name for localization and passes
 * the prepared player and enemy unit lists from the mission-prepare singleton to the info,
 * operation and show panels. It then fires the unit-change event for the first unit in use, so the
 * panels start on that unit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class VSMPUnitSelectUI : MonoBehaviour
{
    public VSUnitInfoPanel panelUnitInfo;
    public VSUnitHousePanel panelUnitHouse;
    public VSUnitShowPanel panelUnitShow;
    public VSUnitOperPanel panelUnitOper;

    public void Init()
    {
        AlralioLocalization.sceneName = SceneManager.GetActiveScene().name;
        panelUnitInfo.Init(VSMissionPrepareMain.instance.player0Units, VSMissionPrepareMain.instance.enemy1Units);
        panelUnitOper.Init(VSMissionPrepareMain.instance.player0Units);
        panelUnitShow.Init(VSMissionPrepareMain.instance.player0Units, VSMissionPrepareMain.instance.enemy1Units);

        // Raised after the panels have received their lists, so any listener can look the unit up.
        // It expects inUse to hold at least one entry.
        VSFleetUIEvent.onUnitChange(VSWorldData.playerFleet.inUse[0]);
    }

    public void OnClickCallUnitPick()
    {
        VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
        // No callback map is passed. OnShow is called on the returned dialog object so the picker
        // can fill itself once it is shown.
        GameObject obj = ModalDialogCtrl.instance.Show("MessageBoxUnitPick", null);
        obj.GetComponent<VSMsgBoxUnitPick>().OnShow();
    }
}
