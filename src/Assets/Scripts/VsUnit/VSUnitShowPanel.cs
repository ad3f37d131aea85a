/*
 * Steps the selection backwards and forwards through unitList. Init wires the buttons and passes
 * uiRoot and both lists on to buttonUnitShow. OnUnitChange tracks the selected unit's index, and
 * each button click only rebroadcasts onUnitChange with the neighbouring name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;



public class VSUnitShowPanel : MonoBehaviour {

	public Button buttonPrevUnit;
	public Button buttonNextUnit;

	public VSUnitShowButton buttonUnitShow;

	public Transform uiRoot;

	private int curShowIdx;
	private Unit specifyUnit;

	private List<Unit> unitList = new List<Unit>();
	private List<Unit> unitList2 = new List<Unit>();

	public void Init(List<Unit> unitList, List<Unit> unitList2) {
		VSFleetUIEvent.onUnitChange += OnUnitChange;

		this.unitList = unitList;
		this.unitList2 = unitList2;

		buttonPrevUnit.onClick.AddListener(OnClickPrev);
		buttonNextUnit.onClick.AddListener(OnClickNext);

		buttonUnitShow.Init(uiRoot,unitList,unitList2);
	}


	public void OnUnitChange(string name) {
		if(!VSFleetUIEvent.curIsPlayer0){
			curShowIdx = -1;
			buttonPrevUnit.interactable = false;
			buttonNextUnit.interactable = false;
			return;
		}

		curShowIdx = unitList.FindIndex((u)=>u.unitName==name);
		// With four units, index 0 disables prev and index 3 disables next. A name missing from
		// unitList gives -1, and the click handlers' bounds checks ignore it.
		buttonPrevUnit.interactable  = !(curShowIdx==0);
		buttonNextUnit.interactable = !(curShowIdx== unitList.Count-1);

		
	}

	private void OnClickPrev() {
		if(curShowIdx>=1){
			VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick,1.0f);
			VSFleetUIEvent.onUnitChange(unitList[curShowIdx-1].unitName);
		}
	}

	private void OnClickNext() {
		if(curShowIdx>=0 && curShowIdx < unitList.Count-1){
			VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick,1.0f);
			VSFleetUIEvent.onUnitChange(unitList[curShowIdx+1].unitName);
		}
	}
}
