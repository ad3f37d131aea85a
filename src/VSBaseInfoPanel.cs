/*
 * Fills the base detail panel with name, Part level, defence type, character info and description
 * icon whenever a base name is broadcast. It picks between the two base units passed to Init. The
 * tech button opens a tech tree dialog for the player's side only and hides the mission-prepare
 * panel until the dialog's Ok callback shows it again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VSBaseInfoPanel : MonoBehaviour
{
    public Text textName;
    public Text textLevel;
    public Text textDefenecType;

    public VSGenericInfo_CharInfoPanel panelCharInfo;
    public VSUnitDescIcon iconUnitDesc;

    private Unit unit0;
    private Unit unit1;

    /// <summary>
    /// Must run before the first base broadcast, since OnBaseChange reads both stored units.
    /// </summary>
    public void Init(Unit baseUnit0, Unit baseUnit1)
    {
        this.unit0 = baseUnit0;
        this.unit1 = baseUnit1;
        VSFleetUIEvent.onBaseChange += OnBaseChange;
    }

    public void OnBaseChange(string name)
    {
        // Any name that does not match unit0 falls back to unit1, so an unknown name shows the
        // second base.
        Unit unit = unit0.unitName == name ? unit0 : unit1;

        Part unitPart = unit.GetComponent<Part>();
        textName.text = AlralioLocalization.GetCore("Unit", unit.unitName);
        // The level shown here comes from the Part component, not from Unit.level.
        textLevel.text = "Lv." + unitPart.level;
        textDefenecType.text = AlralioLocalization.GetCore("DefenceType", unit.GetDefenceType().ToString());
        textDefenecType.gameObject.SetActive(true);
        panelCharInfo.Show(unit);
        iconUnitDesc.Show(unit);
    }

    public void OnClickTech()
    {
        // Only the player's own side may open the tech tree.
        if (!VSFleetUIEvent.curIsPlayer0) return;

        VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
        Dictionary<MB, MBCallback> myResponce = new Dictionary<MB, MBCallback>();
        myResponce.Add(MB.Ok, _OnCloseTechMB);

        GameObject box = ModalDialogCtrl.instance.Show("MessageBoxTechTree", myResponce);
        // The prepare panel is hidden only when Show returned a dialog; otherwise nothing changes
        // and the close callback has nothing to undo.
        if (box)
        {
            VSMissionPrepareMain.instance.panelMissionPrepare.SetActive(false);
        }
    }

    private void _OnCloseTechMB()
    {
        VSMissionPrepareMain.instance.panelMissionPrepare.SetActive(true);
    }
}
