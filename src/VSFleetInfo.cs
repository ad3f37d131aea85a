/*
 * Sets up and coordinates the fleet slots for both sides of the mission prepare screen. Init fills
 * player unit slots from the saved in-use list and enemy slots from the selected mission. It also
 * sets up both skill and turret slots and both base buttons, then selects the first player slot.
 * OnClickChangeSide flips the shared curIsPlayer0 flag, swaps the info panels and selects the new
 * side's first unit. StartDrag and EndDrag toggle raycast blocking on the player's slots, so only
 * the slot kind matching the dragged item can catch the drop.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VSFleetInfo : MonoBehaviour
{
    public GameObject mpUnitButtonType;

    public VSUnitSlot[] slotUnits0;
    public VSUnitSlot[] slotUnits1;

    public VSSkillSlot slotSkill0;
    public VSSkillSlot slotSkill1;

    public VSTurretSlot slotTurret0;
    public VSTurretSlot slotTurret1;

    public VSBaseButton buttonBase0;
    public VSBaseButton buttonBase1;

    public GameObject panelInfo0;
    public GameObject panelInfo1;


    public Sprite spriteSlotFrameNormal;
    public Sprite spriteSlotFrameActive;

    /// <summary>
    /// This second frame pair is the one the base and skill slots switch between.
    /// </summary>
    public Sprite spriteSlotFrame2Normal;
    public Sprite spriteSlotFrame2Active;

    /// <summary>
    /// Item kinds; passed to SetUIActive to pick a detail view and to StartDrag to pick which slots
    /// accept the drop.
    /// </summary>
    public enum ItemType
    {
        Unit,
        Turret,
        Skill,
        Base,
    }


    public void OnClickChangeSide()
    {
        // In each branch the flag flips before SetUIActive and the broadcasts, so listeners
        // reading curIsPlayer0 during them see the new side.
        if (VSFleetUIEvent.curIsPlayer0)
        {
            panelInfo1.SetActive(true);
            panelInfo0.SetActive(false);
            VSFleetUIEvent.curIsPlayer0 = false;
            VSMissionPrepareMain.instance.SetUIActive(ItemType.Unit);
            // The side's first unit slot must already hold a slot item; its unit name drives the
            // unit-change broadcast.
            VSFleetUIEvent.onSelectSlotChange(slotUnits1[0].gameObject);
            VSFleetUIEvent.onUnitChange(slotUnits1[0].slotItem.unitName);
        }
        else
        {
            panelInfo0.SetActive(true);
            panelInfo1.SetActive(false);
            VSFleetUIEvent.curIsPlayer0 = true;
            VSMissionPrepareMain.instance.SetUIActive(ItemType.Unit);
            VSFleetUIEvent.onSelectSlotChange(slotUnits0[0].gameObject);
            VSFleetUIEvent.onUnitChange(slotUnits0[0].slotItem.unitName);
        }
    }

    public void Init()
    {
        // The screen always opens on the player's side.
        VSFleetUIEvent.curIsPlayer0 = true;

        //init player0
        for (int i = 0; i < VSWorldData.playerFleet.inUse.Count; i++)
        {
            // Requires slotUnits0 to have at least as many slots as the saved in-use list.
            slotUnits0[i].InitPlayer0(i, VSWorldData.playerFleet.inUse[i]);
        }
        slotSkill0.Init(true);
        slotTurret0.Init(true);

        //init player1
        slotSkill1.Init(false);
        slotTurret1.Init(false);
        // Base names are fixed: the player always gets Human_Base and the enemy Alien_Base.
        buttonBase0.Init(true, "Human_Base");
        buttonBase1.Init(false, "Alien_Base");

        //init enemy
        var idx = VSConfig.missionSelect;
        VSMissionData.Mission mission = VSMissionDefine.missionData.Get(idx);
        // Only the first three mission units are read; a null entry leaves that enemy slot
        // uninitialised.
        for (int i = 0; i < 3; i++)
        {
            if (mission.units[i] != null)
            {
                slotUnits1[i].InitEnemy1(i, mission.units[i].name, mission.units[i].level, mission.units[i].star);
            }
        }

        //init ui
        panelInfo0.SetActive(true);
        panelInfo1.SetActive(false);

        VSFleetUIEvent.onSelectSlotChange(slotUnits0[0].gameObject);
    }

    public void StartDrag(ItemType type)
    {
        // All player slots stop blocking raycasts first, then only the matching kind is
        // re-enabled. Unit and Base both fall to the unit slots; dragging a skill leaves only
        // slotSkill0 hit-testable.
        slotSkill0.GetComponent<CanvasGroup>().blocksRaycasts = false;
        slotTurret0.GetComponent<CanvasGroup>().blocksRaycasts = false;
        for (int i = 0; i < slotUnits0.Length; i++)
        {
            slotUnits0[i].GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        if(type == ItemType.Skill)
        {
            slotSkill0.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        else if(type == ItemType.Turret)
        {
            slotTurret0.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        else
        {
            for (int i = 0; i < slotUnits0.Length; i++)
            {
                slotUnits0[i].GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
        }
    }

    public void EndDrag(ItemType type)
    {
        // Restores raycasts on every player slot, whatever type was dragged.
        slotSkill0.GetComponent<CanvasGroup>().blocksRaycasts = true;
        slotTurret0.GetComponent<CanvasGroup>().blocksRaycasts = true;
        for (int i = 0; i < slotUnits0.Length; i++)
        {
            slotUnits0[i].GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
    }

}
