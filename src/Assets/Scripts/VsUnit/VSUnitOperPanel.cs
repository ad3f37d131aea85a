/*
 * Shows and runs the unlock and level-up actions for the unit last named by
 * VSFleetUIEvent.onUnitChange. OnUnitChange records that name and rebuilds the buttons from the
 * player's saved unit info. A click handler that goes ahead spends money through playerInfo,
 * updates the saved info and any matching Unit in unitList, and rebroadcasts onUnitChange so every
 * subscribed panel redraws before VSWorldData.SaveAll persists the change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;


public class VSUnitOperPanel : MonoBehaviour {

	public Button buttonLevelUp;
	public Button buttonStarUp;
	public Button buttonUnlock;

	public GameObject panelInUse;
	public GameObject panelDragTips;

	public Text textLevelUpCost;
	public Text textStarUpCost;
	public Text textLevel;
	public AlralioTextLocalize textUnlockCost;

	/// <summary>
	/// Only OnUnitChange sets this, and every click handler acts on this name.
	/// </summary>
	private string curSelectUnitName;
	private List<Unit> unitList = new List<Unit>();

	public void Init(List<Unit> unitList) {
		VSFleetUIEvent.onUnitChange += OnUnitChange;

		this.unitList = unitList;

		buttonLevelUp.onClick.AddListener(OnClickButtonLevelUp);
		buttonStarUp.onClick.AddListener(OnClickButtonStarUp);
		buttonUnlock.onClick.AddListener(OnClickButtonUnlock);
	}


	public void OnUnitChange(string name) {
		curSelectUnitName = name;

		var unitInfo = VSWorldData.playerFleet.GetUnitInfo(name);

		_SetState(unitInfo);
	}

	/// <summary>
	/// A null unitInfo means the player has not unlocked the unit, so only the unlock button and
	/// its cost appear. When curIsPlayer0 is false, all three buttons are hidden and the texts and
	/// panels keep their last values.
	/// </summary>
	private void _SetState(VSPlayerUnitInfo unitInfo) {
		if(VSFleetUIEvent.curIsPlayer0){
			if(unitInfo==null){
				buttonLevelUp.gameObject.SetActive(false);
				buttonStarUp.gameObject.SetActive(false);
				buttonUnlock.gameObject.SetActive(true);
				var cost = VSUnitConfigDefine.Get(curSelectUnitName).unlockCost;
				textUnlockCost.Refresh(cost.ToString());

				textStarUpCost.text = string.Empty;
				textLevelUpCost.text = string.Empty;

				panelInUse.SetActive(false);
				panelDragTips.SetActive(false);

				textLevel.text = string.Empty;
			}else{
				buttonUnlock.gameObject.SetActive(false);
				buttonLevelUp.gameObject.SetActive(true);
				buttonStarUp.gameObject.SetActive(true);

				// Level 30 is the cap: at level 29 the cost of the next level is shown, and at
				// level 30 the button is disabled.
				if(unitInfo.level<30){
					buttonLevelUp.interactable = true;
					textLevelUpCost.text = AlralioLocalization.FormatScene("LevelUpCast",VSConst.GetDefaultLevelUpMoneyCost(unitInfo.level,VSUnitConfigDefine.Get(curSelectUnitName).levelCostFactor));
				}else{
					buttonLevelUp.interactable = false;
					textLevelUpCost.text = string.Empty;
				}

				if(unitInfo.star<5){
					buttonStarUp.interactable = true;
					textStarUpCost.text = AlralioLocalization.FormatScene("StarUpCast",VSConst.GetDefaultStarUpTechCost(unitInfo.star));
				}else{
					buttonStarUp.interactable = false;
					textStarUpCost.text = string.Empty;
				}

				// A unit already in use cannot be dragged, so the drag hint is swapped for the
				// in-use panel.
				if(VSWorldData.playerFleet.IsInUse(curSelectUnitName)){
					panelInUse.SetActive(true);
					panelDragTips.SetActive(false);
				}else{
					panelInUse.SetActive(false);
					panelDragTips.SetActive(true);
				}

				textLevel.text = "Lv."+unitInfo.level;
			}
		}else{
			buttonLevelUp.gameObject.SetActive(false);
			buttonStarUp.gameObject.SetActive(false);
			buttonUnlock.gameObject.SetActive(false);
		}
	}

	private void OnClickButtonLevelUp() {
		var unitInfo = VSWorldData.playerFleet.GetUnitInfo(curSelectUnitName);

		// A unit may not go past the base level. With a base at level 5, a unit at level 5 is
		// refused before any money is spent.
		if(unitInfo.level >= VSWorldData.playerFleet.baseInfo.level){
			AlralioPopupTextWindow.ShowMsgWithKey("BaseLevelLimit");
			VSAudioPlayer.PlayOneShot(VSAudio.UIError,1.0f);
			return;
		}

		if(unitInfo!=null){
			var cost = VSConst.GetDefaultLevelUpMoneyCost(unitInfo.level,VSUnitConfigDefine.Get(curSelectUnitName).levelCostFactor);
			if(VSWorldData.playerInfo.CostMoney(cost)){
				VSAudioPlayer.PlayOneShot(VSAudio.UILevelUp,1.0f);
				unitInfo.level += 1;
				var unit = unitList.Find((u)=>u.unitName==curSelectUnitName);
				if(unit!=null){
					unit.level += 1;
					unit.GetComponent<Part>().LevelUp(1);
					unit.Recalc();
				}
				// The rebroadcast makes every subscribed panel, this one included, redraw from the
				// raised level before the save.
				VSFleetUIEvent.onUnitChange(curSelectUnitName);

				VSWorldData.SaveAll();
			}else{
				VSAudioPlayer.PlayOneShot(VSAudio.UIError,1.0f);
				AlralioPopupTextWindow.ShowMsgWithKey("NoEnoughMoney");
			}
		}
	}

	private void OnClickButtonStarUp() {
	}

	private void OnClickButtonUnlock() {

		var unitInfo = VSWorldData.playerFleet.GetUnitInfo(curSelectUnitName);
		if(unitInfo==null){
			var cost = VSUnitConfigDefine.Get(curSelectUnitName).unlockCost;
			if(VSWorldData.playerInfo.CostMoney(cost)){
				VSAudioPlayer.PlayOneShot(VSAudio.UIUnlock,1.0f);
				// New units start at level 1 with no stars. Adding this entry makes GetUnitInfo
				// return non-null, so the broadcast below flips this panel to the upgrade view.
				unitInfo = new VSPlayerUnitInfo() {
					name = curSelectUnitName,
					level = 1,
					star = 0
				};
				VSWorldData.playerFleet.unitInfos.Add(unitInfo);

				VSFleetUIEvent.onUnitChange(curSelectUnitName);

				VSWorldData.SaveAll();
			}else{
				VSAudioPlayer.PlayOneShot(VSAudio.UIError,1.0f);
				AlralioPopupTextWindow.ShowMsgWithKey("NoEnoughMoney");
			}
		}
	}
}
