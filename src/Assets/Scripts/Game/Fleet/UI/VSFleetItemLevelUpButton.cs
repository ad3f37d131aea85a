/*
 * Drives a level-up button for a fleet unit or for the base, bound to a VSGenericSource through
 * MC_Show, which must run before Update or OnClick because both read that source. MC_Show hides
 * the button when the source type does not match the isBase flag. It also shows the localized
 * cost, or disables the button at level 30. OnClick charges money through CostMoney and raises the
 * level only when payment succeeds, then saves world data and raises onItemChange so other UI
 * refreshes. Update recolors the cost text every frame depending on whether the player can afford
 * the next level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class VSFleetItemLevelUpButton : MonoBehaviour
{
	/// <summary>
	/// Set only by MC_Show; Update and OnClick dereference it, so the button must be shown with a
	/// source first.
	/// </summary>
	private VSGenericSource _source;
	public Button button;
	public Text textCost;
	/// <summary>
	/// Marks this instance as the base upgrade button; MC_Show hides it for non-base sources, and
	/// hides a non-base instance for non-unit sources.
	/// </summary>
	public bool isBase;
	/// <summary>
	/// Captured in Awake before Update can overwrite it, so Update can restore the normal color
	/// once the cost becomes affordable.
	/// </summary>
	private Color _orignColor;

	void Awake()
	{
		this.button.onClick.AddListener(this.OnClick);
		this._orignColor = this.textCost.color;
	}

    /// <summary>
    /// Hides the mothership level-up hint two seconds after OnClick shows it.
    /// </summary>
    IEnumerator _CloseHitsTransform(Transform hitsMothershipLevelUp)
    {
        yield return new WaitForSeconds(2.0f);
        hitsMothershipLevelUp.gameObject.SetActive(false);
    }

	private void OnClick()
	{
        if (this._source.type == GenericType.Unit)
        {
            // A unit cannot exceed the base level: with a base at level 5, a level 5 unit is
            // refused and the hint panel is shown.
            if (this._source.level >= VSWorldData.playerFleet.baseInfo.level)
            {
                AlralioPopupTextWindow.ShowMsgWithKey("BaseLevelLimit");
                VSAudioPlayer.PlayOneShot(VSAudio.UIError);
                var hitsMothershipLevelUp = VSFleetMain.instance.tutorialShowPanel.transform.Find("Hits_MothershipLevelUp");
                if (hitsMothershipLevelUp != null)
                {
                    hitsMothershipLevelUp.gameObject.SetActive(true);
                    StartCoroutine(_CloseHitsTransform(hitsMothershipLevelUp));
                }
                return;
            }

			VSPlayerUnitInfo unitInfo = VSWorldData.playerFleet.GetUnitInfo(this._source.unitName);
			// The cost uses the level before the increment below, scaled by the unit's configured
			// levelCostFactor.
			int cost = VSConst.GetDefaultLevelUpMoneyCost(unitInfo.level, VSUnitConfigDefine.Get(unitInfo.name).levelCostFactor);
            // CostMoney reports whether the money was taken; nothing changes on failure except the
            // error sound and message.
            if (VSWorldData.playerInfo.CostMoney(cost))
            {
				// 升级 
                VSAudioPlayer.PlayOneShot(VSAudio.UILevelUp);

                // The saved unit info and the live unit are raised separately, then the Part
                // level-up and Recalc bring the unit's stats in line with the new level.
                unitInfo.level++;
				this._source.unit.level++;
				this._source.unit.GetComponent<Part>().LevelUp(1);
				this._source.unit.Recalc();

                VSWorldData.SaveAll();

                VSFleetUIEvent.onItemChange(this._source);
            }
            else
            {
                VSAudioPlayer.PlayOneShot(VSAudio.UIError);
                AlralioPopupTextWindow.ShowMsgWithKey("NoEnoughMoney");
            }
        }
        else if (this._source.type == GenericType.Base)
        {
            // The base caps at level 30; each base level also grants one tech point.
            if (VSWorldData.playerFleet.baseInfo.level < 30)
            {
                int cost = VSConst.GetBaseLevelUpMoneyCost(VSWorldData.playerFleet.baseInfo.level);
                if (VSWorldData.playerInfo.CostMoney(cost))
                {
                    VSAudioPlayer.PlayOneShot(VSAudio.UILevelUp);
                    VSWorldData.playerFleet.baseInfo.level++;
                    VSWorldData.playerInfo.techPointLeft++;
					VSGenericPlayerFleet.BaseLevelUp();
                    VSFleetUIEvent.onItemChange(this._source);
                    VSWorldData.SaveAll();
                }
                else
                {
                    VSAudioPlayer.PlayOneShot(VSAudio.UIError);
                    AlralioPopupTextWindow.ShowMsgWithKey("NoEnoughMoney");
                }
            }
            else
            {
                VSAudioPlayer.PlayOneShot(VSAudio.UIError);
                AlralioPopupTextWindow.ShowMsgWithKey("MaxLimit");
            }
        }
	}

	public void MC_Show(VSGenericSource source)
	{
		this._source = source;
        
        // 普通单元显示 
        if (source.type != GenericType.Unit && this.isBase == false)
        {
            this.button.gameObject.SetActive(false);
            return;
        }

        // 基础数据升级按钮显示 
        if (source.type != GenericType.Base && this.isBase == true)
        {
            this.button.gameObject.SetActive(false);
            return;
        }

        if (source.type == GenericType.Unit)
        {
            // Level 30 is the cap: the button stays visible but not interactable, and the cost
            // text is cleared.
            if (this._source.level < 30)
            {
                this.button.gameObject.SetActive(true);
                this.button.interactable = true;
                this.textCost.text = AlralioLocalization.FormatScene<int>("LevelUpCast", VSConst.GetDefaultLevelUpMoneyCost(this._source.level, VSUnitConfigDefine.Get(this._source.unitName).levelCostFactor));
            }
            else
            {
                this.button.gameObject.SetActive(true);
                this.button.interactable = false;
                this.textCost.text = string.Empty;
            }
        }
        else if (source.type == GenericType.Base)
        {
            if (this._source.level < 30)
            {
                this.button.gameObject.SetActive(true);
                this.button.interactable = true;
                this.textCost.text = AlralioLocalization.FormatScene<int>("LevelUpCast", VSConst.GetBaseLevelUpMoneyCost(this._source.level));
            }
            else
            {
                this.button.gameObject.SetActive(true);
                this.button.interactable = false;
                this.textCost.text = string.Empty;
            }
        }
	}

	/// <summary>
	/// Recomputing the cost against current money each frame keeps the color right after spending
	/// elsewhere, e.g. cost 500 with 400 money shows the error color.
	/// </summary>
	void Update()
	{
		if (this._source.type == GenericType.Unit)
		{
			if (VSConst.GetDefaultLevelUpMoneyCost(this._source.level, VSUnitConfigDefine.Get(this._source.unitName).levelCostFactor) > VSWorldData.playerInfo.money)
			{
				this.textCost.color = VSConst.uiColorError;
			}
			else
			{
                this.textCost.color = this._orignColor;
			}
		} 
		else if (this._source.type == GenericType.Base)
		{
			if (VSConst.GetBaseLevelUpMoneyCost(this._source.level) > VSWorldData.playerInfo.money)
			{
				this.textCost.color = VSConst.uiColorError;
			}
			else
			{
                this.textCost.color = this._orignColor;
			}
		} 
	}
}
