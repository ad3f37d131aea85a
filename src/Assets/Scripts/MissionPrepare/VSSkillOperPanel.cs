/*
 * Shows the unlock, in-use and drag-hint controls for the selected skill and performs the unlock
 * purchase. Init must run first to subscribe to skill changes and wire the button. Each
 * skill-change event stores its name, so the unlock button knows which skill to buy. On the enemy
 * side every control is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSSkillOperPanel : MonoBehaviour
{
    public Button buttonUnlock;
	public AlralioTextLocalize textUnlockCost;
    public GameObject panelInUse;
    public GameObject panelDragTips;

    public Text textLevel;

    private string curSkillName = string.Empty;

    public void Init()
    {
        // 事件监听
        VSFleetUIEvent.onSkillChange += OnSkillChange;
        buttonUnlock.onClick.AddListener(OnClickButtonUnlock);
    }

    #region Event-Callback
    public void OnSkillChange(string name)
    {
        // Remembered for OnClickButtonUnlock, which gets no name of its own.
        curSkillName = name;

        if (VSFleetUIEvent.curIsPlayer0)
        {
            if (VSWorldData.playerFleet.HasSkill(name) == false)
            {
                buttonUnlock.gameObject.SetActive(true);
                // The displayed cost is the same fixed 6000 that OnClickButtonUnlock charges, so
                // both must change together.
                textUnlockCost.Refresh(6000.ToString());
            }
            else
            {
                buttonUnlock.gameObject.SetActive(false);
            }

            if (VSWorldData.playerFleet.skillInUse == curSkillName)
            {
                panelInUse.SetActive(true);
                panelDragTips.SetActive(false);
            }
            else
            {
                panelInUse.SetActive(false);
                panelDragTips.SetActive(true);
            }
            textLevel.text = "Lv." + VSWorldData.playerFleet.baseInfo.level;
        }
        else
        {
            panelInUse.SetActive(false);
            panelDragTips.SetActive(false);
            buttonUnlock.gameObject.SetActive(false);
        }
    }
    #endregion

    private void OnClickButtonUnlock()
    {
        // Checked again at click time so that a skill already owned is never charged.
        if (VSWorldData.playerFleet.HasSkill(curSkillName) == false)
        {
            int money = 6000;
            if (VSWorldData.playerInfo.CostMoney(money))
            {
                VSAudioPlayer.PlayOneShot(VSAudio.UIUnlock, 1.0f);

                VSWorldData.playerFleet.skills.Add(curSkillName);
                // Re-raising the event redraws every listening panel with the new ownership before
                // the fleet is saved.
                VSFleetUIEvent.onSkillChange(curSkillName);

                VSWorldData.SaveAll();
            }
            else
            {
                VSAudioPlayer.PlayOneShot(VSAudio.UIError, 1.0f);
                AlralioPopupTextWindow.ShowMsgWithKey("NoEnoughTech");
            }
        }
    }
}
