/*
 * Controls the buttons of the selected-part operation panel and forwards cancel and remove clicks
 * to the part list view. Show enables or disables buttons according to the selected part's type
 * and whether it has children.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UnitEditorUnitPartOperPlan : MonoBehaviour
{

	public StdButton btnOperRotateR1;
	public StdButton btnOperRotateL1;
	public StdButton btnCancelSelect;
	public StdButton btnRemovePart;

	#region methods

	public void Show (Part part)
	{
		// Core and Base parts cannot be rotated.
		if (part.partType != PartType.Core && part.partType != PartType.Base) {
			btnOperRotateL1.interactable = true;
			btnOperRotateR1.interactable = true;
		} else {
			btnOperRotateL1.interactable = false;
			btnOperRotateR1.interactable = false;
		}
		btnCancelSelect.interactable = true;
		// This mirrors the checks in UnitEditorUnitPartHandler.Remove for the core part and parts
		// with children.
		if (part.partType == PartType.Core || part.HasChildPart ()) {
			btnRemovePart.interactable = false;
		} else {
			btnRemovePart.interactable = true;
		}
	}

	public void Hide ()
	{

	}

	public void OnClickSelectCancel ()
	{
		UnitEditorUI.inst.unitPartView.CancelPartSelect ();
	}

	public void OnClickRemove ()
	{
		UnitEditorUI.inst.unitPartView.RemovePartSelect ();
	}

	#endregion

	#region unity
	void Start ()
	{
	}

	void Update ()
	{

	}

	#endregion
}
