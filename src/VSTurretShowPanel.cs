/*
 * Steps through the player's turret list with previous and next buttons. On each turret-change
 * event it records the selected index. On the enemy side it disables both buttons; on the player
 * side it disables whichever button would step past an end. A click raises the event with the
 * neighbouring turret's name, so the index is updated again through OnTurretChange.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VSTurretShowPanel : MonoBehaviour 
{
    public Button buttonPrevUnit;
    public Button buttonNextUnit;
    public VSTurretShowButton buttonTurretShow;
    public Transform uiRoot;
    
    private int curShowIdx;
    private bool isPlayer0;
    private List<Unit> unitList = new List<Unit>();
    private List<Unit> unitList2 = new List<Unit>();

    public void Init(List<Unit> unitList, List<Unit> unitList2)
    {
        VSFleetUIEvent.onTurretChange += OnTurretChange;
        this.unitList = unitList;
        this.unitList2 = unitList2;
        buttonPrevUnit.onClick.AddListener(OnClickPrev);
        buttonNextUnit.onClick.AddListener(OnClickNext);
        buttonTurretShow.Init(uiRoot);
    }

    public void OnTurretChange(string name)
    {
        // FindIndex returns -1 when the name isn't in the list. Both click handlers then do
        // nothing.
        int idx = unitList.FindIndex(u => u.unitName == name);
        if (!VSFleetUIEvent.curIsPlayer0)
        {
            curShowIdx = -1;
            buttonPrevUnit.interactable = false;
            buttonNextUnit.interactable = false;
        }
        else
        {
            curShowIdx = idx;
            buttonPrevUnit.interactable = (curShowIdx == 0) ? false : true;
            // For example, with 4 turrets, index 3 disables Next and index 0 disables Prev.
            buttonNextUnit.interactable = (curShowIdx == unitList.Count - 1) ? false : true;
        }
    }

    private void OnClickPrev()
    {
        if (curShowIdx >= 1)
        {
            VSFleetUIEvent.onTurretChange(unitList[curShowIdx - 1].unitName);
            VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
        }
    }

    private void OnClickNext()
    {
        if (curShowIdx >= 0 && curShowIdx < unitList.Count - 1)
        {
            VSFleetUIEvent.onTurretChange(unitList[curShowIdx + 1].unitName);
            VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
        }
    }
}
