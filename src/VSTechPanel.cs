/*
 * Shows the fleet level as the total tech points and the unspent points, refreshed every frame. It
 * also offers a paid tech reset through a yes/no dialog, whose Yes callback performs the reset.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class VSTechPanel : MonoBehaviour
{
    public Text textTechPoint;
    public Text textTechPointLeft;

    public void Start()
    {

    }

    public void Update()
    {
        textTechPoint.text = VSWorldData.playerFleet.baseInfo.level.ToString();
        textTechPointLeft.text = VSWorldData.playerInfo.techPointLeft.ToString();
    }

    public void OnClickTechReset()
    {
        Dictionary<MB, MBCallback> dict = new Dictionary<MB, MBCallback>();
        // Only Yes gets a callback, so choosing No changes nothing here.
        dict.Add(MB.Yes, _TechReset);
        VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
        GameObject obj = ModalDialogCtrl.instance.Show("MessageBoxYesNo", dict);
        if(obj)
        {
            VSMsgBoxYesNo msgbox = obj.GetComponent<VSMsgBoxYesNo>();
            msgbox.textMsg.text = AlralioLocalization.FormatUI("TechResetMsg", 2000);
            msgbox.textYes.text = AlralioLocalization.GetUI("ButtonReset");
            msgbox.textNo.text = AlralioLocalization.GetUI("ButtonCancel");
            // The localize components are switched off so the texts assigned just above stay as
            // set.
            msgbox.textYes.GetComponent<AlralioTextLocalize>().enabled = false;
            msgbox.textNo.GetComponent<AlralioTextLocalize>().enabled = false;
        }
    }

    private void _TechReset()
    {
        // The reset costs 2000 money, the same figure shown in the message. On success, every tech
        // level is cleared and the refunded points equal the fleet level; level 12 gives 12
        // points.
        if(VSWorldData.playerInfo.CostMoney(2000))
        {
            VSWorldData.playerFleet.ClearTech();
            VSWorldData.playerInfo.techPointLeft = VSWorldData.playerFleet.baseInfo.level;
            VSWorldData.SaveAll();
        }
        else
        {
            AlralioPopupTextWindow.ShowMsgWithKey("NoEnoughMoney");
        }
        // The unlock sound plays whether or not the payment succeeded.
        VSAudioPlayer.PlayOneShot(VSAudio.UIUnlock);
    }
}
