/*
 * The single skill slot for one side. Init fills its item from the saved skill for the player or
 * from the mission's skill for the enemy, and subscribes to slot selection. On the player side,
 * dropping a skill show button stores and saves that skill, refreshes the item, broadcasts the
 * skill change and selects this slot. Pressing the slot on either side opens the skill view and
 * rebroadcasts the current skill.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VSSkillSlot : MonoBehaviour, IPointerDownHandler, IDropHandler
{
    public VSSkillSlotItem slotItem;
    public Image imageSlotFrame;

    private bool isPlayer0;

    public void Init(bool isPlayer0)
    {
        this.isPlayer0 = isPlayer0;
        // The item is initialised before Set, so its own skill-change subscription exists when Set
        // broadcasts.
        slotItem.Init(isPlayer0);
        if (isPlayer0)
        {
            slotItem.Set(VSWorldData.playerFleet.skillInUse);
        }
        else
        {
            var idx = VSConfig.missionSelect;
            VSMissionData.Mission mission = VSMissionDefine.missionData.Get(idx);
            slotItem.Set(mission.skill);
        }
        VSFleetUIEvent.onSelectSlotChange += OnSlotChange;
    }

    public void Start()
    {
    }

    public void OnDrop(PointerEventData eventData)
    {
        //只有玩家1執行
        if (!isPlayer0) return;

        // Drops from anything other than a skill show button are ignored.
        if (eventData.pointerDrag.GetComponent<VSSkillShowButton>() != null)
        {
            VSWorldData.playerFleet.skillInUse = eventData.pointerDrag.GetComponent<VSSkillShowButton>().skillName;

            //release
            eventData.pointerDrag.GetComponent<VSSkillShowButton>().EndDrop();

            //save
            VSWorldData.playerFleet.Save();

            // The item is refreshed from the stored value after saving, so it shows what was
            // persisted.
            slotItem.Set(VSWorldData.playerFleet.skillInUse);

            VSFleetUIEvent.onSkillChange(VSWorldData.playerFleet.skillInUse);
            VSFleetUIEvent.onSelectSlotChange(this.gameObject);
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        VSMissionPrepareMain.instance.SetUIActive(VSFleetInfo.ItemType.Skill);
        VSFleetUIEvent.onSkillChange(slotItem.skillName);
        VSFleetUIEvent.onSelectSlotChange(this.gameObject);
        VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
    }

    private void OnSlotChange(GameObject slot)
    {
        // Every subscribed slot runs this comparison, so the active frame follows the last
        // announced slot.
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
