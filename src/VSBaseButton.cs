/*
 * Shows a base icon and reacts to presses. A press switches the prepare screen to the base view,
 * broadcasts this button's unit name on the base-change event, and announces this button as the
 * selected slot. Every subscribed slot then sets its frame to the active sprite if it was
 * announced and to the normal sprite otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VSBaseButton : MonoBehaviour, IPointerDownHandler
{
    public Image imageIcon;
    public Image imageSlotFrame;

    private bool isPlayer0;
    private int slotIdx;
    private string unitName;

    /// <summary>
    /// Must run before any press. It loads the icon from Resources under GUI/UnitIcon/ plus the
    /// unit name and subscribes to both events, so calling it twice subscribes twice.
    /// </summary>
    public void Init(bool isPlayer0, string unitName)
    {
        this.unitName = unitName;
        this.isPlayer0 = isPlayer0;
        string path = "GUI/UnitIcon/" + unitName;
        imageIcon.sprite = Resources.Load<Sprite>(path);
        VSFleetUIEvent.onSelectSlotChange += OnSlotChange;
        VSFleetUIEvent.onBaseChange += OnBaseChange;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The view switch happens before the two broadcasts.
        VSMissionPrepareMain.instance.SetUIActive(VSFleetInfo.ItemType.Base);
        VSFleetUIEvent.onBaseChange(this.unitName);
        VSFleetUIEvent.onSelectSlotChange(this.gameObject);
        VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
    }

    private void OnBaseChange(string name)
    {
    }

    private void OnSlotChange(GameObject slot)
    {
        // Every subscribed slot runs this comparison, so the frame follows whichever slot was
        // announced last.
        if (slot == this.gameObject)
        {
            imageSlotFrame.sprite = VSMissionPrepareMain.instance.panelFleetInfo.spriteSlotFrame2Active;
        }
        else
        {
            imageSlotFrame.sprite = VSMissionPrepareMain.instance.panelFleetInfo.spriteSlotFrame2Normal;
        }
    }
}
