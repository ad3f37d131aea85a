/*
 * Provides a draggable icon for the selected unit, which follows onUnitChange and loads a
 * faction-specific sprite. A drag may start only for the local player, for a unit that is unlocked
 * and not already in use. OnBeginDrag lifts the icon into uiRoot, OnDrag moves and clamps it, and
 * OnEndDrag puts it back and notifies panelFleetInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.EventSystems;



public class VSUnitShowButton : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IBeginDragHandler,IEndDragHandler,IDragHandler {
	public Image imageHighlight;
	public Image imageUnitIcon;
	public Image imageLight;

	[HideInInspector] public string unitName;

	private float value;
	private Transform uiRoot;
	private Transform orignParent;
	/// <summary>
	/// A Vector2 drops the z of localPosition, so EndDrop restores the icon at z 0.
	/// </summary>
	private Vector2 orignLocalPos;

	private List<Unit> unitList = new List<Unit>();
	private List<Unit> unitList2 = new List<Unit>();

	/// <summary>
	/// Captures the icon's current parent and position, which EndDrop returns it to, so Init should
	/// run while the icon sits in its home slot.
	/// </summary>
	public void Init(Transform uiRoot, List<Unit> unitList, List<Unit> unitList2) {
		VSFleetUIEvent.onUnitChange += OnUnitChange;

		this.uiRoot = uiRoot;
		orignParent = transform.parent;
		orignLocalPos = transform.localPosition;

		this.unitList = unitList;
		this.unitList2 = unitList2;
	}

	private void _SetState() {
		// The local player always uses faction 1; otherwise the faction comes from the selected
		// mission's data.
		int faction = 0;
		if(VSFleetUIEvent.curIsPlayer0){
			faction = 1;
		}else{
			var levelIndex = VSConfig.missionSelect;
			var m = VSMissionDefine.missionData.Get(levelIndex);
			faction = m.faction;
		}

		string path = "GUI/UnitIcon/" + unitName;

		// A non-zero look index picks a variant sprite: unit A with look 2 loads GUI/UnitIcon/A_2.
		if(Common.factions[faction].defaultPartLooks != 0)
		{
			path = path + "_" + Common.factions[faction].defaultPartLooks;
		}

		var imageUnitIconTexture = Resources.Load<Sprite>(path);

		imageUnitIcon.sprite = imageUnitIconTexture;
	}

	public void OnUnitChange(string name) {
		unitName = name;
		_SetState();
	}

	public void OnDrag(PointerEventData data) {
		if(!VSFleetUIEvent.curIsPlayer0){
			data.dragging = false;
			return;
		}
		
		if(VSWorldData.playerFleet.IsInUse(unitName)){
			data.dragging = false;
			return;
		}

		if(VSWorldData.playerFleet.GetUnitInfo(unitName)==null){
			data.dragging = false;
			return;
		}

		var trans = GetComponent<RectTransform>();

		trans.localPosition += (Vector3)data.delta;
		transform.SetAsLastSibling();

		_ClampToWindow();
	}

	public void OnEndDrag(PointerEventData data) {
		EndDrop();
	}


	public void EndDrop() {

		transform.SetParent(orignParent);
		transform.localPosition = orignLocalPos;
		GetComponent<CanvasGroup>().blocksRaycasts = true;
		VSMissionPrepareMain.instance.panelFleetInfo.EndDrag(VSFleetInfo.ItemType.Unit);

		VSAudioPlayer.PlayOneShot(VSAudio.UIUnitUse,1.0f);
	}

	public void OnBeginDrag(PointerEventData data) {


		if(!VSFleetUIEvent.curIsPlayer0){
			data.dragging = false;
			return;
		}
		
		if(VSWorldData.playerFleet.IsInUse(unitName)){
			data.dragging = false;
			return;
		}

		if(VSWorldData.playerFleet.GetUnitInfo(unitName)==null){
			data.dragging = false;
			return;
		}

		// Reparenting to uiRoot draws the icon above its old siblings and puts its localPosition
		// in the same space as the bounds used by _ClampToWindow.
		transform.SetParent(uiRoot);
		transform.SetAsLastSibling();
		VSMissionPrepareMain.instance.panelFleetInfo.EndDrag(VSFleetInfo.ItemType.Unit);
		// With raycast blocking off, pointer events during the drag reach whatever lies under the
		// icon instead of the icon itself.
		GetComponent<CanvasGroup>().blocksRaycasts = false;
	}

	public void OnPointerUp(PointerEventData data) {
		
	}

	public void OnPointerDown(PointerEventData data) {
		
		if(!VSFleetUIEvent.curIsPlayer0){
			VSAudioPlayer.PlayOneShot(VSAudio.UIError,1.0f);
			return;
		}

		if(VSWorldData.playerFleet.IsInUse(unitName)){
			VSAudioPlayer.PlayOneShot(VSAudio.UIError,1.0f);
			return;
		}
		
		if(VSWorldData.playerFleet.GetUnitInfo(unitName)==null){
			VSAudioPlayer.PlayOneShot(VSAudio.UIError,1.0f);
			return;
		}

		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick,1.0f);
	}

	private void _OnUpdate(float v) {
		value = v;
		imageHighlight.color = VSUtils.Alpha(imageHighlight.color,v);
	}

	private void _ClampToWindow() {
		var trans = GetComponent<RectTransform>();
		Vector3 pos = trans.localPosition;

		// The bounds keep the whole icon inside uiRoot. A root rect from (-960,-540) to (960,540)
		// and an icon rect from (-50,-50) to (50,50) give x within -910..910 and y within
		// -490..490.
		Vector3 minPosition = uiRoot.GetComponent<RectTransform>().rect.min - trans.rect.min;
		Vector3 maxPosition = uiRoot.GetComponent<RectTransform>().rect.max - trans.rect.max;

		pos.x = Mathf.Clamp(trans.localPosition.x, minPosition.x, maxPosition.x);
		pos.y = Mathf.Clamp(trans.localPosition.y, minPosition.y, maxPosition.y);

		trans.localPosition = pos;
	}
}
