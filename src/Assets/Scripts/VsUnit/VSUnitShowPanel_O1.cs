/*
 * Shows one unit model at a time. OnUnitChange searches unitList2 first: a hit there activates
 * that unit, hides all others in both lists, disables navigation and sets curShowIdx to -1.
 * Otherwise a hit in unitList activates that unit and lets prev and next walk unitList, and a name
 * in neither list changes nothing. Init wires the buttons but does not subscribe to onUnitChange.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;



public class VSUnitShowPanel_O1 : MonoBehaviour {

	public Button buttonPrevUnit;
	public Button buttonNextUnit;

	public GameObject panelLocked;

	private int curShowIdx;
	private Unit specifyUnit;

	private List<Unit> unitList = new List<Unit>();
	private List<Unit> unitList2 = new List<Unit>();

	private void Start() {
		
	}

	public void Init(List<Unit> unitList, List<Unit> unitList2) {
		this.unitList = unitList;
		this.unitList2 = unitList2;

		buttonPrevUnit.onClick.AddListener(OnClickPrev);
		buttonNextUnit.onClick.AddListener(OnClickNext);
	}

	public void OnUnitChange(string name) {
		var nPlayer0 = unitList2.FindIndex((u)=>u.unitName==name);
		if(nPlayer0>=0){
			specifyUnit = unitList2[nPlayer0];

			for(int i=0; i<unitList2.Count; ++i) {
				if(i==nPlayer0) {
					unitList2[i].gameObject.SetActive(true);
					_SetStateSpecify();
				} else {
					unitList2[i].gameObject.SetActive(false);
				}
			}
			for(int i=0; i<unitList.Count; ++i) {
				unitList[i].gameObject.SetActive(false);
			}

			curShowIdx = -1;
		}else{
			var nPlayer1 = unitList.FindIndex((u)=>u.unitName==name);
			if(nPlayer1>=0){
				curShowIdx = nPlayer1;

				for(int i=0; i<unitList.Count; ++i) {
					if(i==curShowIdx) {
						unitList[i].gameObject.SetActive(true);
						_SetState(unitList[i]);
					} else {
						unitList[i].gameObject.SetActive(false);
					}
				}
				for(int i=0; i<unitList2.Count; ++i) {
					unitList2[i].gameObject.SetActive(false);
				}
				specifyUnit = null;
			}
		}
	}

	private void OnClickPrev() {
		if(curShowIdx>=1){
			VSFleetUIEvent.onUnitChange(unitList[curShowIdx-1].unitName);
		}
	}

	private void OnClickNext() {
		if(curShowIdx>=0 && curShowIdx<unitList.Count-1){
			VSFleetUIEvent.onUnitChange(unitList[curShowIdx+1].unitName);
		}
	}

	private void _SetState(Unit unit) {
		if(VSWorldData.playerFleet.GetUnitInfo(unit.unitName)==null){
			// The locked panel shows when the player has no saved info for the unit, which is the
			// state the unlock button handles.
			panelLocked.SetActive(true);
		}else{
			panelLocked.SetActive(false);
		}
		
		// Index 0 disables prev and the last index disables next, matching the click handlers'
		// checks.
		buttonPrevUnit.interactable = !(curShowIdx==0);
		buttonNextUnit.interactable = !(curShowIdx== unitList.Count-1);
	}

	/// <summary>
	/// A unit from unitList2 never shows as locked and cannot be navigated from.
	/// </summary>
	private void _SetStateSpecify() {
		panelLocked.SetActive(false);
		buttonPrevUnit.interactable = false;
		buttonNextUnit.interactable = false;
	}
}
