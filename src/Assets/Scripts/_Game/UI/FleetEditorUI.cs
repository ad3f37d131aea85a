/*
 * Builds the fleet editor's UI. It lists unit-house items as buttons that call
 * FleetEditorMain.UnitHouseItemSelect, and it creates the unit popup menu whose entries call
 * StartMove and RemoveToUnitHouse. Each frame, Escape cancels the selection, and a click outside
 * any UI closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FleetEditorUI : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so FleetEditorMain and the unit controllers can reach the popup menu and
    /// list.
    /// </summary>
    public static FleetEditorUI inst = null;

    [HideInInspector]
    public GameObject uiNode = null;
    [HideInInspector]
    public PopupMenu unitPopupMenu = null;
    [HideInInspector]
    public ListView unitHouseView = null;

    UnitHouseData m_UnitHouse = null;
    FleetData m_Fleet = null;

    void Awake()
    {
        inst = this;
    }

    public void CreateUnitHouseViewItem(UnitHouseData.ItemData data)
    {
        string itemName;
        if (data.isCustom)
        {
            string nickName = WorldData.customUnits.GetNickName(data.customUnitId);
            string unitName = WorldData.customUnits.GetUnitName(data.customUnitId);
            // Custom units show their nickname in brackets before the unit name. Nickname "Ace"
            // with unit name "Frigate" gives "[Ace]Frigate"; with no nickname it gives "Frigate".
            if (nickName == string.Empty)
            {
                itemName = unitName;
            }
            else
            {
                itemName = $"[{nickName}]{unitName}";
            }
        }
        else
        {
            itemName = data.prefabUnitName;
        }
        // The item data is stored on the button. UnitHouseItemSelect receives it and
        // AddFleetMember reads it back from curItemSelected.
        unitHouseView.CreateTextButton(itemName).Init("UnitHouseItem", data, true,
            FleetEditorMain.inst.UnitHouseItemSelect);
    }

    void Start()
    {
        // 获取当前编辑的数据
        m_UnitHouse = WorldData.planets[(int)GobalVar.curPlanetId].unitHouseData;
        m_Fleet = WorldData.fleets[GobalVar.editFleetId];

        // 获取节点
        uiNode = GameObject.Find("UI");
        // Both objects are found by name, so they must exist in the scene when Start runs.
        unitHouseView = GameObject.Find("UnitHouseView").GetComponent<ListView>();

        // 初始化军火库
        foreach (var it in m_UnitHouse.itemList)
        {
            CreateUnitHouseViewItem(it);
        }

        // 初始化弹出菜单物件
        unitPopupMenu = PopupMenu.Create("Unit", 150, uiNode, null, null);
        // Item remarks on this list are what FleetEditorUnitExistsCtrl toggles by type.
        var listView = unitPopupMenu.GetComponent<ListView>();
        // NotForCommander lets both entries be disabled when the commander is selected.
        listView.CreateTextButton(Lang.GetScene("FleetEditor", "Move")).Init("NotForCommander", null, true, FleetEditorMain.inst.StartMove);
        listView.CreateTextButton(Lang.GetScene("FleetEditor", "Remove")).Init("NotForCommander", null, true, FleetEditorMain.inst.RemoveToUnitHouse);
        // A nested popup under this button holds two entries with no callback.
        var subMenu = listView.CreateTextButton("Test3").InitPopup("SubPopup", 150, uiNode, unitPopupMenu, false).GetComponent<ListView>();
        subMenu.CreateTextButton("Test").Init("UnitPopupMenuItem", null, true, null);
        subMenu.CreateTextButton("Test").Init("UnitPopupMenuItem", null, true, null);
    }

    void Update()
    {
        // 一般的取消
        if (!Common.pause)
        {
            // StateCanCannel always allows cancelling, so Escape clears any selection.
            if (FleetEditorMain.inst.StateCanCannel())
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    FleetEditorMain.inst.CancelSelect();
                }
            }
            // 关闭弹出菜单
            if (Input.GetMouseButtonDown(0))
            {
                // Clicks landing on UI, including the menu itself, leave it open.
                if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                {
                    if (unitPopupMenu.shown)
                    {
                        unitPopupMenu.Hide(false);
                    }
                }
            }
        }
    }

}
