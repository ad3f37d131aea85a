/*
 * Central state machine of the fleet editor. It tracks the selected unit and whether it is new,
 * selected or moving. Start builds the formation grid and gives every fleet member a controller.
 * Unit controllers and popup menu callbacks then drive it through Select, StartMove,
 * RemoveToUnitHouse, UnitHouseItemSelect, MoveFleetMember and AddFleetMember. Each successful
 * change resets the state to None and saves the fleet and, where touched, the unit house.
 */
using System.Collections.Generic;
using UnityEngine;

public class FleetEditorMain : MonoBehaviour
{
    // 当前状态
    public enum State
    {
        None,       // 无选中
        NewUnit,    // 选中新生成的战术单元
        SelectUnit, // 选中战术单元
        MoveUnit,   // 正在移动战术单元
    }
    /// <summary>
    /// Assigned in Awake, so components' Start and later callbacks can reach the editor through it.
    /// </summary>
    public static FleetEditorMain inst = null;   // 编辑器静态实例
    [HideInInspector]
    public State state = State.None;        // 当前编辑器处于的状态
    [HideInInspector]
    public Unit targetUnit = null;          // 选中的战术单元
    [HideInInspector]
    public ListViewItem curItemSelected = null;

    UnitHouseData m_UnitHouse = null;       // 军火库数据
    FleetData m_Fleet = null;               // 正在编辑的舰队
    FleetEditorUI ui { get { return FleetEditorUI.inst; } }

    public bool StateCanCannel()
    {
        return true;
    }

    /// <summary>
    /// New or moving units must finish or be cancelled before another selection starts.
    /// </summary>
    public bool StateCanChange()
    {
        if (state == State.None || state == State.SelectUnit)
        {
            return true;
        }
        return false;
    }

    void Awake()
    {
        Common.Init();
        // The size is twice the screen height in pixels. At 1080 pixels high it is 2160, so the
        // camera spans 4320 world units vertically.
        Camera.main.orthographicSize = Screen.height * 2;
        inst = this;
    }

    void Start()
    {
        // 初始化背景网格子
        var tilePrefab = Resources.Load<GameObject>("Misc/FormationTile");
        if (tilePrefab != null)
        {
            // The 9 by 9 loop places 81 tiles, each set from FleetFormation offsets for its row
            // and column.
            for (int row = 0; row < 9; ++row)
            {
                for (int col = 0; col < 9; ++col)
                {
                    GameObject obj = GameObject.Instantiate(tilePrefab);
                    obj.GetComponent<FleetEditorFormationTile>().Init(FleetFormation.OffsetX(row), FleetFormation.OffsetY(col));
                }
            }
        }

        // 获取当前编辑的数据
        m_UnitHouse = WorldData.planets[(int)GobalVar.curPlanetId].unitHouseData;
        m_Fleet = WorldData.fleets[GobalVar.editFleetId];
        // CreateUnit runs before the loop below reads each member's unit.
        m_Fleet.CreateUnit(Vector3.zero, 0);

        // 为所有战术单位增加物件
        foreach (var it in m_Fleet.memberList)
        {
            // Members without a unit get no controller.
            if (!it.unit)
            {
                continue;
            }
            it.unit.gameObject.AddComponent<FleetEditorUnitExistsCtrl>();
        }
    }

    public void CancelSelect()
    {
        // 复位战术单元的移动
        if (state == State.MoveUnit)
        {
            // A move in progress is undone by resetting the target member.
            m_Fleet.ResetMember(targetUnit, Vector3.zero, 0);
        }
        // 清理需要创建的战术单元
        if (curItemSelected != null)
        {
            // A pending house item means the target is an unplaced preview. Its button is
            // re-enabled and the preview destroyed before targetUnit is cleared.
            curItemSelected.GetComponent<StdButton>().interactable = true;
            DestroyImmediate(targetUnit.gameObject);
            curItemSelected = null;
        }
        // 复位状态
        targetUnit = null;
        state = State.None;
        // 隐藏SelectUnit弹出菜单
        if (ui.unitPopupMenu.shown)
        {
            ui.unitPopupMenu.Hide(false);
        }
    }

    public void Select(Unit u, State state)
    {
        targetUnit = u;
        this.state = state;
    }

    // 开始移动遥控单元
    public void StartMove(ListViewItem viewItem, object data)
    {
        if (targetUnit != null)
        {
            state = State.MoveUnit;
        }
    }

    // 收起遥控单元到军火库
    public void RemoveToUnitHouse(ListViewItem viewItem, object data)
    {
        if (targetUnit != null)
        {
            state = State.MoveUnit;
        }
        
        // The unit leaves the fleet and gets a new house entry and list button, both data sets are
        // saved, and its object is destroyed before the selection is cleared.
        m_Fleet.RemoveMember(targetUnit);
        var itemData = m_UnitHouse.Add(targetUnit);
        ui.CreateUnitHouseViewItem(itemData);
        m_UnitHouse.Save();
        m_Fleet.Save();
        Destroy(targetUnit.gameObject);
        CancelSelect();
    }
    // 在军火库中选择单位
    public void UnitHouseItemSelect(ListViewItem item, object d)
    {
        // Clearing first removes any earlier pending unit, so at most one house button is disabled
        // at a time.
        CancelSelect();
        var data = (UnitHouseData.ItemData)d;
        if (data.isCustom)
        {
            var u = UnitManager.CreateCustomUnit(data.customUnitId, m_Fleet.faction);
            u.gameObject.AddComponent<FleetEditorUnitNewCtrl>();
            // Disabling the button keeps the same item from being picked again while its unit is
            // pending.
            item.GetComponent<StdButton>().interactable = false;
            curItemSelected = item;
            Select(u, State.NewUnit);
        }
        else
        {
            var u = UnitManager.CreatePrefabUnit(data.prefabUnitName, data.level, m_Fleet.faction);
            u.gameObject.AddComponent<FleetEditorUnitNewCtrl>();
            item.GetComponent<StdButton>().interactable = false;
            curItemSelected = item;
            Select(u, State.NewUnit);
        }
    }

    // 成功移动战术单元后调用
    public void MoveFleetMember(int offsetX, int offsetY, Unit unit)
    {
        // 把战术单元移动到新的位置
        m_Fleet.MoveMember(offsetX, offsetY, unit);
        // 复位状态机
        targetUnit = null;
        state = State.None;
        curItemSelected = null;
        m_Fleet.Save();
    }

    // 成功加入新的战术单元后调用
    public void AddFleetMember(int offsetX, int offsetY, Unit unit)
    {
        // 把战术单元加到指定位置
        m_Fleet.AddMember(offsetX, offsetY, unit);
        // 把单例从军火库移除
        m_UnitHouse.Remove((UnitHouseData.ItemData)curItemSelected.data);
        // curItemSelected must still be the item chosen in UnitHouseItemSelect. Its data and its
        // list button are both removed here.
        ui.unitHouseView.Remove(curItemSelected);
        // 复位状态机
        targetUnit = null;
        state = State.None;
        curItemSelected = null;

        // 保存数据
        m_UnitHouse.Save();
        m_Fleet.Save();
    }

    void _MouseCtrl()
    {

    }

    void Update()
    {
        _MouseCtrl();
    }
}
