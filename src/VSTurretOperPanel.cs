/*
 * Manages purchase and in-use state for the turret being shown. On each turret-change event it
 * stores the name. On the player side, it shows the unlock button with its 6000 cost when the
 * turret isn't owned, and swaps between the in-use panel and a drag hint. On the enemy side, all
 * three controls are hidden. Unlocking spends money, adds the turret to the fleet, raises the
 * event again so the panels redraw, and then saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSTurretOperPanel : MonoBehaviour 
{
    public Button buttonUnlock;
    public AlralioTextLocalize textUnlockCost;
    public GameObject panelInUse;
    public GameObject panelDragTips;
    public Text textLevel;
    
    /// <summary>
    /// Last name received from the event; the unlock handler acts on this name.
    /// </summary>
    private string curName = string.Empty;

    public void Init()
    {
        VSFleetUIEvent.onTurretChange += OnTurretChange;
        buttonUnlock.onClick.AddListener(OnClickButtonUnlock);
    }

    public void OnTurretChange(string name)
    {
        curName = name;
        if (VSFleetUIEvent.curIsPlayer0)
        {
            if(!VSWorldData.playerFleet.HasTurret(name))
            {
                buttonUnlock.gameObject.SetActive(true);
                textUnlockCost.Refresh(6000.ToString());
            }
            else
            {
                buttonUnlock.gameObject.SetActive(false);
            }

            if(VSWorldData.playerFleet.turretInUse == curName)
            {
                panelInUse.SetActive(true);
                panelDragTips.SetActive(false);
            }
            else
            {
                panelInUse.SetActive(false);
                panelDragTips.SetActive(true);
            }
            // The level shown is the fleet's base level, not a per-turret value.
            textLevel.text = "Lv." + VSWorldData.playerFleet.baseInfo.level;
        }
        else
        {
            panelInUse.SetActive(false);
            panelDragTips.SetActive(false);
            buttonUnlock.gameObject.SetActive(false);
        }
    }

    private void OnClickButtonUnlock()
    {
        if(!VSWorldData.playerFleet.HasSkill(curName))
        {
            // If the money can't be taken, nothing is added and the error sound plays.
            int cost = 6000;
            if (VSWorldData.playerInfo.CostMoney(cost))
            {
                VSAudioPlayer.PlayOneShot(VSAudio.UIUnlock);
                VSWorldData.playerFleet.turrets.Add(curName);
                // Raising the event again with the same name hides the unlock button here and lets
                // the other listeners redraw.
                VSFleetUIEvent.onTurretChange(curName);
                VSWorldData.SaveAll();
            }
            else
            {
                AlralioPopupTextWindow.ShowMsgWithKey("NoEnoughTech");
                VSAudioPlayer.PlayOneShot(VSAudio.UIError);
            }
        }
    }
}
