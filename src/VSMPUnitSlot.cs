/*
 * A player fleet slot that takes a dragged roster unit: PlaceUnit writes the name at slotIdx in
 * fleet data, then passes it to this slot's own button to display and broadcast.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VSMPUnitSlot : MonoBehaviour
{
    public Image imageNoUnit;
    [HideInInspector]
    public VSMPUnitButton buttonMyUnit;

    [HideInInspector]
    public int slotIdx;
    public bool isPlayer0 = false;

    public void Start()
    {
        
    }

    public void StartDrag()
    {
        // Only the slot's button is toggled; EndDrag restores it.
        buttonMyUnit.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void EndDrag()
    {
        buttonMyUnit.GetComponent<CanvasGroup>().blocksRaycasts = true;
    }

    public void PlaceUnit(string unitName)
    {
        VSWorldData.playerFleet.SetInUse(slotIdx, unitName);
        buttonMyUnit.SetPlayer0Unit(unitName);
    }
}
