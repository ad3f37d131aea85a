/*
 * A turret slot that shows the turret in use, accepts a turret button dropped on it on the player
 * side, and marks itself as the selected slot. Init fills the slot from the player fleet or the
 * selected mission and subscribes to slot-selection changes. Both drop and press broadcast turret
 * and slot events so other panels follow.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VSTurretSlot : MonoBehaviour, IPointerDownHandler, IDropHandler
{
    public VSTurretSlotItem slotItem;
    public Image imageSlotFrame;

    private bool isPlayer0;

    public void Init(bool isPlayer0)
    {
        this.isPlayer0 = isPlayer0;
        slotItem.Init(isPlayer0);

        if (isPlayer0)
        {
            // Set also raises the turret-change event for this name.
            slotItem.Set(VSWorldData.playerFleet.turretInUse);
        }
        else
        {
            int missionIdx = VSConfig.missionSelect;
            VSMissionData.Mission mission = VSMissionDefine.missionData.Get(missionIdx);
            slotItem.Set(mission.turret);
        }

        VSFleetUIEvent.onSelectSlotChange += OnSlotChange;
    }

    public void Start()
    {
    }

    public void OnDrop(PointerEventData eventData)
    {
        // Enemy slots only display, so drops on them are ignored.
        if (isPlayer0 == false)
        {
            return;
        }

    	// Only a dragged turret button is accepted. Any other dragged object is ignored.
    	if (eventData.pointerDrag.GetComponent<VSTurretShowButton>())
        {
            // 证明是拖进去
            VSWorldData.playerFleet.turretInUse = eventData.pointerDrag.GetComponent<VSTurretShowButton>().unitName;
            eventData.pointerDrag.GetComponent<VSTurretShowButton>().EndDrop();

            // EndDrop sends the dragged button home, and the save then keeps the new turret.
            VSWorldData.playerFleet.Save();

            slotItem.Set(VSWorldData.playerFleet.turretInUse);
            VSFleetUIEvent.onTurretChange(VSWorldData.playerFleet.turretInUse);

            VSFleetUIEvent.onSelectSlotChange(gameObject);
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        VSMissionPrepareMain.instance.SetUIActive(VSFleetInfo.ItemType.Turret);
        VSFleetUIEvent.onTurretChange(slotItem.turretName);
        VSFleetUIEvent.onSelectSlotChange(gameObject);

        VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1.0f);
    }

    #region Event-Callback
    private void OnSlotChange(GameObject slot)
    {
        // Every slot subscribes, so each event swaps this frame between the active and normal
        // sprites and only the selected slot stays highlighted.
        if (slot == gameObject)
        {
            imageSlotFrame.sprite = VSMissionPrepareMain.instance.panelFleetInfo.spriteSlotFrame2Active;
        }
        else
        {
            imageSlotFrame.sprite = VSMissionPrepareMain.instance.panelFleetInfo.spriteSlotFrame2Normal;
        }
    }
    #endregion
}
