/*
 * Drives the level-up and star-up controls for the selected base. On each base broadcast it shows
 * the buttons only for the player's side. Level-up is enabled with a localized cost below level
 * 30, and star-up below 5 stars of the main frame. A level-up click charges money, raises the
 * saved base level and tech points, levels the base unit and every player turret, rebroadcasts the
 * base name so every listener refreshes, and saves all data.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSBaseOperPanel : MonoBehaviour
{
    public Button buttonLevelUp;
    public Button buttonStarUp;
    public Text textLevelUpCost;
    public Text textStarUpCost;
    public Text textLevel;

    private Unit unit0;
    private Unit unit1;

    public void Init(Unit baseUnit0, Unit baseUnit1)
    {
        this.unit0 = baseUnit0;
        this.unit1 = baseUnit1;
        VSFleetUIEvent.onBaseChange += OnBaseChange;
        buttonLevelUp.onClick.AddListener(OnClickButtonLevelUp);
        buttonStarUp.onClick.AddListener(OnClickButtonStarUp);
    }

    public void OnBaseChange(string name)
    {
        // Same selection rule as the info panel: a name that does not match unit0 selects unit1.
        Unit unit = unit0.unitName == name ? unit0 : unit1;

        // On the enemy side both buttons are hidden and both cost texts cleared.
        if (VSFleetUIEvent.curIsPlayer0)
        {
            buttonLevelUp.gameObject.SetActive(true);
            buttonStarUp.gameObject.SetActive(true);

            //更新基地等級
            if (unit.level < 30)
            {
                buttonLevelUp.interactable = true;
                // The cost is looked up for the current level; the click handler charges the same
                // lookup before incrementing, so a level 29 base shows the price it will pay to
                // reach 30.
                textLevelUpCost.text = AlralioLocalization.FormatScene("LevelUpCast", VSConst.GetBaseLevelUpMoneyCost(unit.level));
            }
            else
            {
                // At the cap of 30 the button stays visible but disabled, with no cost shown.
                buttonLevelUp.interactable = false;
                textLevelUpCost.text = string.Empty;
            }

            //更新星等
            if (unit.GetMainFrame().GetComponent<Part>().star < 5)
            {
                buttonStarUp.interactable = true;
                // The star cost is keyed by the main frame Part's star count, not by the base
                // unit's own Part.
                textStarUpCost.text = AlralioLocalization.FormatScene("StarUpCast", VSConst.GetBaseStarUpTechCost(unit.GetMainFrame().GetComponent<Part>().star));
            }
            else
            {
                buttonStarUp.interactable = false;
                textStarUpCost.text = string.Empty;
            }



            // This text reads Unit.level, while the info panel reads the Part level.
            textLevel.text = "Lv." + unit.level;
        }
        else
        {
            buttonLevelUp.gameObject.SetActive(false);
            buttonStarUp.gameObject.SetActive(false);
            textLevelUpCost.text = string.Empty;
            textStarUpCost.text = string.Empty;
        }
    }

    private void OnClickButtonLevelUp()
    {
        //更新基地等級
        if (VSFleetUIEvent.curIsPlayer0 && VSWorldData.playerFleet.baseInfo.level < 30)
        {

            // The cap is checked against saved fleet data, but the cost is read from unit0.level;
            // both are raised by one below on success.
            var cost = VSConst.GetBaseLevelUpMoneyCost(unit0.level);
            // The upgrade proceeds only when CostMoney returns true.
            if (VSWorldData.playerInfo.CostMoney(cost))
            {
                VSAudioPlayer.PlayOneShot(VSAudio.UILevelUp);

                //data
                VSWorldData.playerFleet.baseInfo.level ++;
                // Each base level also grants one tech point.
                VSWorldData.playerInfo.techPointLeft ++;

                //unit
                unit0.level ++;
                // The Part is levelled before Recalc runs, so Recalc sees the new level.
                unit0.GetComponent<Part>().LevelUp(1);
                unit0.Recalc();

                //turret
                for (int i = 0; i < VSMissionPrepareMain.instance.player0Turrets.Count; ++i)
                {
                    // Every turret in player0Turrets also gains one Part level and is
                    // recalculated, keeping turrets in step with the base.
                    VSMissionPrepareMain.instance.player0Turrets[i].GetComponent<Part>().LevelUp(1);
                    VSMissionPrepareMain.instance.player0Turrets[i].Recalc();
                }

                //更新UI
                VSFleetUIEvent.onBaseChange(unit0.unitName);

                //save
                VSWorldData.SaveAll();
            }
            else
            {
                // Without enough money, an error sound plays and the not-enough-money popup is
                // shown; no data changes.
                VSAudioPlayer.PlayOneShot(VSAudio.UIError);
                AlralioPopupTextWindow.ShowMsgWithKey("NoEnoughMoney");
            }
        }
    }

    private void OnClickButtonStarUp()
    {
    }
}
