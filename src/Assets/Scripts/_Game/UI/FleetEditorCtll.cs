/*
 * Two controllers are added to fleet-editor units. The existing-unit controller opens the unit
 * popup menu on press and selects the unit. While the editor is in MoveUnit state, it drags the
 * selected unit and commits the move on mouse release. The new-unit controller follows the mouse
 * every frame until a release at an allowed position adds the unit to the fleet. It then swaps
 * itself for the existing-unit controller.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

// 管理已经存在的战术单位
public class FleetEditorUnitExistsCtrl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    RTEffectRenderer m_Outterline = null;
    FleetData m_Fleet = null;

    void Awake()
    {
        // The fleet is read once at Awake, so GobalVar.editFleetId must be set before this
        // component is added.
        m_Fleet = WorldData.fleets[GobalVar.editFleetId];
    }

    public void OnDrag(PointerEventData data) 
    {
    }

    public void OnPointerUp(PointerEventData data)
    {
    }

    public void OnPointerDown(PointerEventData data)
    {
        // Presses are ignored while a new unit is being placed or a unit is being moved.
        if (FleetEditorMain.inst.StateCanChange())
        {
            // Cancelling first clears any earlier selection or pending new unit before this unit
            // becomes the target.
            FleetEditorMain.inst.CancelSelect();
            FleetEditorUI.inst.unitPopupMenu.Show(data.position);
            FleetEditorMain.inst.Select(GetComponent<Unit>(), FleetEditorMain.State.SelectUnit);
            // Move and Remove carry the NotForCommander remark, so they are disabled for the fleet
            // commander and re-enabled for any other unit.
            if (GetComponent<Unit>() == m_Fleet.commander.unit)
            {
                FleetEditorUI.inst.unitPopupMenu.GetComponent<ListView>().SetItemInteractableByTypeRemark("NotForCommander", false);
            }
            else
            {
                FleetEditorUI.inst.unitPopupMenu.GetComponent<ListView>().SetItemInteractableByTypeRemark("NotForCommander", true);
            }
        }
    }

    void Update()
    {
        if (Common.pause)
        {
            return;
        }

        // Every unit runs this Update, but only the selected one goes on; the others hide their
        // outline.
        if (FleetEditorMain.inst.targetUnit != GetComponent<Unit>())
        {
            if (m_Outterline)
            {
                m_Outterline.Hide();
            }
            return;
        }
       
        // 更新战术单位朝向和位置
        if (FleetEditorMain.inst.state == FleetEditorMain.State.MoveUnit)
        {
            int offsetX;
            int offsetY;
            bool allowPos = FleetEditorCommon.UpdateUnitPosition(GetComponent<Unit>(), m_Fleet, m_Outterline, out offsetX, out offsetY);
            // The move commits only if the position is allowed in the frame the left button is
            // released.
            if (allowPos && Input.GetMouseButtonUp(0))
            {
                // 执行战术单位移动结束
                FleetEditorMain.inst.MoveFleetMember(offsetX, offsetY, GetComponent<Unit>());
            }
        }

    }
}

// 管理正在创建的战术单位
public class FleetEditorUnitNewCtrl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    RTEffectRenderer m_Outterline = null;
    FleetData m_Fleet = null;

    void Awake()
    {
        m_Fleet = WorldData.fleets[GobalVar.editFleetId];
        // 初始化战术单位的位置
        var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // The new unit starts at the mouse's world position.
        GetComponent<Unit>().transform.position = mousePos;
    }

    void Update()
    {
        if (Common.pause)
        {
            return;
        }

        int offsetX;
        int offsetY;
        var unit = GetComponent<Unit>();
        // No selection check is needed, because this component exists only on the pending unit.
        bool allowPos = FleetEditorCommon.UpdateUnitPosition(unit, m_Fleet, m_Outterline, out offsetX, out offsetY);
        if (allowPos && Input.GetMouseButtonUp(0))
        {
            FleetEditorMain.inst.AddFleetMember(offsetX, offsetY, unit);
            if (m_Outterline)
            {
                m_Outterline.Hide();
            }
            // The placed unit gets the existing-unit controller so it can be selected later.
            unit.gameObject.AddComponent<FleetEditorUnitExistsCtrl>();

            // Removing this immediately stops its Update from placing the unit a second time.
            DestroyImmediate(this);
        }

    }

    public void OnDrag(PointerEventData data)
    {
    }

    public void OnPointerUp(PointerEventData data)
    {
    }

    public void OnPointerDown(PointerEventData data)
    {
    }
}
