/*
 * Lets a press on a part in the scene select its row in the part list, except while the game is
 * paused.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Part))]
public class UnitEditorUnitPartPickCtrl : MonoBehaviour, IPointerDownHandler
{
	void Awake ()
	{
	}

	public void OnPointerDown(PointerEventData data) {
		if (Common.pause) {
			return;
		}
		UnitEditorUI.inst.unitPartView.Select(GetComponent<Part>());
	}
}
