/*
 * Provides a draggable unit icon that drops the unit straight into a VSMPUnitSlot. On each
 * onUnitChange it loads the icon with no faction suffix and sets isPlayer0 only if the name is in
 * unitList. The three drag handlers apply the same guards. When a drag ends over a slot, the slot
 * receives the unit name before the icon snaps back to its home position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.EventSystems;



public class VSUnitShowButton_O1 : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IBeginDragHandler,IEndDragHandler,IDragHandler {
	public Image imageHighlight;
	public Image imageUnitIcon;
	public Image imageLight;

	[HideInInspector] public string unitName;

	private float value;
	private Transform uiRoot;
	private Transform orignParent;
	private Vector2 orignLocalPos;
	private bool isPlayer0;

	private List<Unit> unitList = new List<Unit>();
	private List<Unit> unitList2 = new List<Unit>();

	public void Init(Transform uiRoot, List<Unit> unitList, List<Unit> unitList2) {
		VSFleetUIEvent.onUnitChange += OnUnitChange;

		this.uiRoot = uiRoot;
		orignParent = transform.parent;
		orignLocalPos = transform.localPosition;

		this.unitList = unitList;
		this.unitList2 = unitList2;
	}

	private void _SetState() {
		var path = "GUI/UnitIcon/" + unitName;
		imageUnitIcon.sprite = Resources.Load<Sprite>(path);

		// A name found only in unitList2, or in neither list, leaves isPlayer0 false and blocks
		// every drag handler.
		isPlayer0 = unitList.Find((u)=>u.unitName==unitName)!=null;
	}

	public void OnUnitChange(string name) {
		unitName = name;
		_SetState();
	}

	public void OnDrag(PointerEventData data) {
		if(!isPlayer0){
			return;
		}
		
		if(VSWorldData.playerFleet.IsInUse(unitName)){
			return;
		}

		if(VSWorldData.playerFleet.GetUnitInfo(unitName)==null){
			return;
		}

		var trans = GetComponent<RectTransform>();

		trans.localPosition += (Vector3)data.delta;
		transform.SetAsLastSibling();

		_ClampToWindow();
	}

	public void OnEndDrag(PointerEventData data) {
		if(!isPlayer0){
			return;
		}
		
		if(VSWorldData.playerFleet.IsInUse(unitName)){
			return;
		}

		if(VSWorldData.playerFleet.GetUnitInfo(unitName)==null){
			return;
		}
		
		// pointerEnter can be the slot under the icon because OnBeginDrag turned raycast blocking
		// off. A drop over anything else just returns the icon home.
		if(data.pointerEnter!=null && data.pointerEnter.GetComponent<VSMPUnitSlot>()){
			data.pointerEnter.GetComponent<VSMPUnitSlot>().PlaceUnit(unitName);
		}

		transform.SetParent(orignParent);
		transform.localPosition = orignLocalPos;
		GetComponent<CanvasGroup>().blocksRaycasts = true;
	}

	public void OnBeginDrag(PointerEventData data) {
		if(!isPlayer0){
			return;
		}
		
		if(VSWorldData.playerFleet.IsInUse(unitName)){
			return;
		}

		if(VSWorldData.playerFleet.GetUnitInfo(unitName)==null){
			return;
		}

		transform.SetParent(uiRoot);
		transform.SetAsLastSibling();
		GetComponent<CanvasGroup>().blocksRaycasts = false;
	}

	public void OnPointerUp(PointerEventData data) {
		

	}

	public void OnPointerDown(PointerEventData data) {
		
	}

	private void _OnUpdate(float v) {
		value = v;
		imageHighlight.color = VSUtils.Alpha(imageHighlight.color,v);
	}

	private void _ClampToWindow() {
		var trans = GetComponent<RectTransform>();
		Vector3 pos = trans.localPosition;

		// Min and max are uiRoot's rect corners minus the icon's own, so while the icon is
		// parented to uiRoot its edges stay inside the root.
		Vector3 minPosition = uiRoot.GetComponent<RectTransform>().rect.min - trans.rect.min;
		Vector3 maxPosition = uiRoot.GetComponent<RectTransform>().rect.max - trans.rect.max;

		pos.x = Mathf.Clamp(trans.localPosition.x, minPosition.x, maxPosition.x);
		pos.y = Mathf.Clamp(trans.localPosition.y, minPosition.y, maxPosition.y);

		trans.localPosition = pos;
	}
}
