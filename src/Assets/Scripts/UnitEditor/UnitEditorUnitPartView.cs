/*
 * Builds the indented list of parts on the edited unit and tracks which row is selected. Load
 * clears the list and walks the part tree depth-first from the root. Each row gets a handler, and
 * each part gets a scene-picking component. Select, CancelPartSelect and RemovePartSelect work
 * through the single curSelectHandler.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitEditorUnitPartView : MonoBehaviour
{
	//当前选中的item
	[HideInInspector]
	public UnitEditorUnitPartHandler curSelectHandler;

	void Awake ()
	{
	}

	void Start ()
	{
	}

	public void Load (AssembleUnit unit)
	{

		GetComponent<ListView> ().Clear ();
		_ReloadInner (unit.rootPart, 0);
		// Clearing the list destroys the old rows, so the old selection reference is dropped here.
		curSelectHandler = null;
		UnitEditorUI.inst.unitPartOperPlan.Hide ();
		UnitEditorUI.inst.unitPartInfoShow.Hide ();
	}

	void _ReloadInner (Part part, int indent)
	{
		string label = string.Empty;
		// There is one dash per tree level. A part two levels below the root is labelled "--
		// Name".
		for (int i = 0; i < indent; ++i) {
			label += "-";
		}
		label += ' ' + Lang.GetCore (part.partType.ToString (), part.name);
		ListViewItem item = GetComponent<ListView> ().CreateItemButton (label);

		//为每个item添加一个监听
		UnitEditorUnitPartHandler h = item.gameObject.AddComponent<UnitEditorUnitPartHandler> ();
		item.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = Common.qualityColors[part.quality];
		h.part = part;
		h.listView = this;
		// The check prevents a second pick component from being added when the unit is reloaded.
		if (part.GetComponent<UnitEditorUnitPartPickCtrl> () == null) {
			part.gameObject.AddComponent<UnitEditorUnitPartPickCtrl> ();
		}

		Transform tr = part.transform;
		//递归调用
		for (int i = 0; i < tr.childCount; ++i) {
			GameObject childGo = tr.GetChild (i).gameObject;
			// Only children tagged "Slot" that have a part plugged in are followed, so other child
			// objects are ignored.
			if (!childGo.tag.Equals ("Slot"))
				continue;
			GameObject plug = childGo.GetComponent<Slot>().partPlugin;
			if (plug != null) {
				_ReloadInner (plug.GetComponent<Part>(), indent + 1);
			}
		}

	}

	/// <summary>
	/// 取消当前部件选择
	/// </summary>
	public void CancelPartSelect ()
	{
		if (curSelectHandler != null) {
			curSelectHandler.CancelSelect ();
			curSelectHandler = null;
		}

		UnitEditorUI.inst.unitPartOperPlan.Hide ();
		UnitEditorUI.inst.unitPartInfoShow.Hide ();
	}



	/// <summary>
	/// 选择一个部件
	/// </summary>
	public void Select (Part part)
	{
		// Every row whose handler points to the part is selected.
		foreach (ListViewItem item in GetComponent<ListView>().items) {
			if (item.GetComponent<UnitEditorUnitPartHandler>().part == part) {
				item.GetComponent<UnitEditorUnitPartHandler>().Select ();
			}
		}
	}

	/// <summary>
	/// 移除选中的部件
	/// </summary>
	public void RemovePartSelect ()
	{
		if (curSelectHandler) {
			curSelectHandler.Remove ();
			UnitEditorUI.inst.unitPartOperPlan.Hide ();
			UnitEditorUI.inst.unitPartInfoShow.Hide ();
		}
	}
}
