/*
 * A unit slot of the fleet panel. Player slots accept dropped unit buttons; enemy slots only
 * display. InitPlayer0 or InitEnemy1 must run first to set the slot index, the side and the item
 * contents, and to subscribe to slot selection. Pressing any slot switches to the unit view and
 * broadcasts its unit and itself as selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VSUnitSlot : MonoBehaviour, IPointerDownHandler, IDropHandler
{
    public VSUnitSlotItem slotItem;
    public Image imageSlotFrame;

    private bool isPlayer0;
    private int slotIdx;

    public void InitPlayer0(int slotIdx, string unitName)
    {
        this.slotIdx = slotIdx;
        slotItem.InitPlayer0(unitName);
        isPlayer0 = true;

        VSFleetUIEvent.onSelectSlotChange += OnSlotChange;
    }

    public void InitEnemy1(int slotIdx, string unitName, int level, int star)
    {
        this.slotIdx = slotIdx;
        slotItem.InitEmeny1(unitName, level, star);
        isPlayer0 = false;

        VSFleetUIEvent.onSelectSlotChange += OnSlotChange;
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (isPlayer0 == false)
        {
            return;
        }

        if (eventData.pointerDrag.GetComponent<VSUnitShowButton>())
        {
            // 证明是拖进去
            string unitName = eventData.pointerDrag.GetComponent<VSUnitShowButton>().unitName;
            // The slot index picks which fleet position takes the dropped unit. The item is
            // updated before EndDrop returns the dragged button home.
            VSWorldData.playerFleet.SetInUse(slotIdx, unitName);
            slotItem.Set(unitName);
            eventData.pointerDrag.GetComponent<VSUnitShowButton>().EndDrop();

            VSWorldData.playerFleet.Save();

            // The unit event lets panels refresh for the new unit. The slot event highlights this
            // slot and dims the others.
            VSFleetUIEvent.onUnitChange(unitName);
            VSFleetUIEvent.onSelectSlotChange(gameObject);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
		VSMissionPrepareMain.instance.SetUIActive(VSFleetInfo.ItemType.Unit);
        VSFleetUIEvent.onUnitChange(slotItem.unitName);
        VSFleetUIEvent.onSelectSlotChange(gameObject);

        VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1.0f);
    }

    #region Event-Callback
    private void OnSlotChange(GameObject slot)
    {
        if (slot == gameObject)
        {
            imageSlotFrame.sprite = VSMissionPrepareMain.instance.panelFleetInfo.spriteSlotFrameActive;
        }
        else
        {
            imageSlotFrame.sprite = VSMissionPrepareMain.instance.panelFleetInfo.spriteSlotFrameNormal;
        }
    }
    #endregion
}
