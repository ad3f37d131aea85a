/*
 * Attaches to each row of the unit's part list and ties that row to one Part on the unit.
 * Selecting a row disables its button as a marker, adds a highlight and a rotate control to the
 * part, and records itself as the list's current selection. Removing a part returns it to the
 * warehouse or refunds money, then triggers a full unit change.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitEditorUnitPartHandler : MonoBehaviour
{
	public Part part;
	public UnitEditorUnitPartView listView;
	/// <summary>
	/// These components live on the part's GameObject, not on the row, and are destroyed when the
	/// selection is cancelled.
	/// </summary>
	private UnitEditorUnitPartSelectEffect _selectEffect;
	private UnitEditorUnitPartRotateCtrl _rotateCtrl;

	void Awake ()
	{
		GetComponent<StdButton> ().onClick.AddListener (OnClick);
	}

	#region methods

	public void OnClick ()
	{
		Select ();
	}

	public void CancelSelect ()
	{
		GetComponent<StdButton> ().interactable = true;
		Destroy (_selectEffect);
		Destroy (_rotateCtrl);
	}

	public void Select ()
	{
		UnitEditorUI.inst.warehousePartInfoShow.Hide ();
		// Reselecting the current row does nothing. Otherwise, the previous selection is undone
		// first.
		if (listView.curSelectHandler == this)
			return;
		if (listView.curSelectHandler != null) {
			listView.curSelectHandler.CancelSelect ();
		}
		GetComponent<StdButton> ().interactable = false;
		_selectEffect = part.gameObject.AddComponent<UnitEditorUnitPartSelectEffect> ();
		_rotateCtrl = part.gameObject.AddComponent<UnitEditorUnitPartRotateCtrl>();
		UnitEditorUI.inst.unitPartOperPlan.Show (part);
		UnitEditorUI.inst.unitPartInfoShow.Show(part);
		listView.curSelectHandler = this;

	}

	public bool Remove ()
	{
		if (part) {
			// The core part, parts marked as non-removable, and parts that still have parts
			// plugged into them are refused.
			if (part.partType == PartType.Core)
				return false;
			if (!part.couldRemove)
				return false;
			if (part.HasChildPart ())
				return false;
			Destroy (_selectEffect);
			Destroy (_rotateCtrl);
			UnitEditorUI.inst.unitPartOperPlan.Hide ();
			UnitEditorUI.inst.unitPartInfoShow.Hide();
			part.PlugOut ();
			// Extend parts are not returned to the warehouse. Outside dev mode, they refund half
			// their base value, rounded down by integer division, so a base value of 301 refunds
			// 150.
			if (part.partType == PartType.Extend) {
				if (!UnitEditorMain.inst.devMode) {
					int v = PartDefine.GetBaseValue (part.name, part.partType);
					PlayerData.playerInfo.AddMoney (v / 2);
				}
				UnitEditorMain.inst.DoUnitChange (false);
			} else {
				PlayerData.warehouse.AddPart (part);
				UnitEditorMain.inst.DoUnitChange (true);
			}
			Destroy (part.gameObject);
			return true;
		}
		return false;
	}
	#endregion

}
