/*
 * Clicking an assembled part on the robot selects it together with its entry in the assembled
 * parts list, found by matching the Part each list handler refers to.
 */
using UnityEngine;
using DG.Tweening;

//已经装上的零件列表界面
[RequireComponent(typeof(Part))]
public class LabPartSelectUICtrl : MonoBehaviour {

	// Use this for initialization
	void Awake()
	{
	}

	void OnMouseDown()
	{
		if (Common.pause)
		{
			return;
		}
		LabAssembledPartHanler handler= null;

		Transform viewContent = LabMain.instance.partsView.viewContent.transform;
		// Every entry is scanned, the last match wins, and with no match a null handler is passed
		// on.
		for(int i =0; i<viewContent.childCount;i++){
			if(this.GetComponent<Part>() ==viewContent.GetChild(i).GetComponent<LabAssembledPartHanler>().part){
				handler  =viewContent.GetChild(i).GetComponent<LabAssembledPartHanler>() ;
			}
		}

		LabMain.instance.SetPartSelected(gameObject, null,handler);

	}

}
