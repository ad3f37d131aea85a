/*
 * Activates the assigned modal dialog object when this component wakes.
 */
using UnityEngine;

public class ModalDialogCtrlMgr : MonoBehaviour {
	public GameObject modalDialogCtrl;

	void Awake() {
		modalDialogCtrl.SetActive(true);
	}
}
