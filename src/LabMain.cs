/*
 * Runs the lab scene, where the player inspects, assembles, removes and upgrades parts on the
 * current unit. Awake looks up scene UI objects by name and publishes a static instance. Each
 * frame, Update polls the selected part and the unit to refresh button states, cost labels, unit
 * stats and a rolling money and bill readout. Selection is static state: SetPartSelected records
 * the selected part object and the warehouse or assembled-list handler it came from. The click
 * handlers act on that selection, charge the player, save the unit or warehouse XML, call Recalc
 * and then redraw the part panel through ShowInfor.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


/// <summary>
/// Awake overwrites the static instance each time it runs, so instance always points at the
/// component that woke most recently.
/// </summary>
public class LabMain : MonoBehaviour
{
    /// <summary>
    /// Both views are found by object name in Awake and are null until then.
    /// </summary>
    public LabWarehouseView wareHouseView { get; private set; }
    public LabPartsView partsView { get; private set; }

    /// <summary>
    /// These are static, so they belong to the type rather than this component, and Awake does not
    /// reset them. Each holds the list handler the current selection was picked from, or null.
    /// </summary>
    static private LabWarehousePartHandler m_PartSelectedWarehouseHandler;
    static private LabAssembledPartHanler m_PartSelectedViewHandler;

    /// <summary>
    /// Found by name in Awake. myRobot dereferences it, so it throws if read before Awake has run.
    /// </summary>
    private PlayerUnit m_MyUnit;
    public AssembleUnit unit { get { return m_MyUnit; } }
    public GameObject myRobot { get { return m_MyUnit.gameObject; } }

    public LabPartBenchCtrl partBenchCtrl;

    /// <summary>
    /// Names of owned units, loaded once in Awake. OnUnitNext and OnUnitPrev find their position by
    /// matching Player.currentUnitName.
    /// </summary>
    private List<string> m_UnitsList;

    /// <summary>
    /// All four rotate buttons are switched on or off together by EnableRotate.
    /// </summary>
    private StdButton[] m_RotateButtons = new StdButton[4];
    private StdButton m_RemoveButton;
    private StdButton m_RepairButton;
    private StdButton m_StarUpButton;
    private StdButton m_LevelUpButton;
    public bool showWeaponRange = false;

    private Text m_MsgText;
    private Text m_MsgTextCannotAssemble;
    private Text m_MoneyText;
    private Text m_LevelUpText;
    private Text m_StarUpText;
    private Text m_RepairText;
    private Text m_RotateText;
    /// <summary>
    /// Displayed money, which Update moves toward Player.money a step per frame, so the label rolls
    /// instead of jumping. m_BillShow does the same for Player.bill.
    /// </summary>
    private long m_MoneyShow = 0;
    private Text m_BillText;
    private long m_BillShow = 0;
    /// <summary>
    /// Seconds left for m_MsgText. ShowMsg sets it to 5, Update fades the alpha during the last
    /// second and clears the text once it reaches zero.
    /// </summary>
    private float m_MsgTimer = 0;

    private Text m_UnitHpText;
    private Text m_UnitDefenceText;
    private Text m_UnitShieldHpText;
    private Text m_UnitShieldDefenceText;
    private Text m_UnitShieldRpsText;
    private Text m_UnitMoveSpeedText;
    private Text m_UnitAccelerationText;
    private Text m_UnitTypeText;
    private Text m_UnitFluxCapText;
    private Text m_UnitPowerText;
    private GameObject m_UnitInfo;
    private Text m_UnitNameText;

    /// <summary>
    /// GameObject of the selected part, or null when nothing is selected. It is either a part on
    /// the unit or a loose part (unit == null), and the whole tree of a loose part is destroyed
    /// when it is deselected.
    /// </summary>
    static private GameObject m_PartSelected = null;
    /// <summary>
    /// Cycles 0, 1, 2 in OnZoomPressed and is passed straight to Common.SetCameraScale.
    /// </summary>
    private int zoomPressed = 0;

    static private LabMain m_Instance;
    public static LabMain instance
    {
        get { return m_Instance; }
    }


    /// <summary>
    /// Looks msgKey up in the "LabMsg" table and shows it for five seconds in the given colour.
    /// </summary>
    public void ShowMsg(string msgKey, Color color)
    {
        m_MsgText.text = Lang.Get("LabMsg", msgKey);
        m_MsgTimer = 5.0f;
        m_MsgText.color = color;
    }

    /// <summary>
    /// Takes colour components that default to white, and fixes alpha at 1.
    /// </summary>
    public void ShowMsg(string msgKey, float r=1, float g=1, float b=1)
    {
        m_MsgText.text = Lang.Get("LabMsg", msgKey);
        m_MsgTimer = 5.0f;
        m_MsgText.color = new Color(r, g, b, 1);
    }

    /// <summary>
    /// Unlike ShowMsg, this text has no timer and stays until replaced. An empty key clears it
    /// instead of doing a lookup, which SetPartSelected relies on to reset the warning.
    /// </summary>
    public void ShowMsgCannotAssemble(string msgKey, float r = 1, float g = 1, float b = 1)
    {
        if( msgKey == string.Empty )
        {
            m_MsgTextCannotAssemble.text = string.Empty;
        }
        else
        {
            m_MsgTextCannotAssemble.text = Lang.Get("LabMsg", msgKey);
        }

        m_MsgTextCannotAssemble.color = new Color(r, g, b, 1);
    }

    /// <summary>
    /// Called once a warehouse part has been plugged onto the unit. It drops the part's handler
    /// from the warehouse, refreshes the assembled list, saves and recalculates the unit, then
    /// redraws the info panel and slot highlights.
    /// </summary>
    public void DoAfterPlugin()
    {
        wareHouseView.RemovePart(m_PartSelectedWarehouseHandler);
        m_PartSelectedWarehouseHandler = null;
        partsView.Reload();
        m_MyUnit.Save();
        m_MyUnit.Recalc();
        if (m_PartSelected != null)
        {
            ShowInfor();
        }

        // Passing null when nothing is selected turns every slot highlight off.
        m_MyUnit.rootPart.EnableSlotHitSprite(m_PartSelected != null ? m_PartSelected.GetComponent<Part>() : null);
    }

    /// <summary>
    /// An assembled part has three outcomes. couldRemove false shows PartReversed, a part with
    /// children shows HasChild, and otherwise the part is plugged out, saved and returned to the
    /// warehouse. A loose part just has its whole tree destroyed. In every case where a part was
    /// selected, the selection and the bench are cleared.
    /// </summary>
    public void OnRemovePart()
    {
        if (m_PartSelected != null)
        {
            Part partComponent = m_PartSelected.GetComponent<Part>();
            if (partComponent.isAssembledOnUnit)
            {
                if( !partComponent.couldRemove)
                {
                    ShowMsg("PartReversed", 1.0f, 0.0f, 0.0f);
                }
                else if( partComponent.HasChildPart() )
                {
                    ShowMsg("HasChild", 1.0f, 0.0f, 0.0f);
                }
                else
                {
                    // The owning unit is read before PlugOut and Destroy, so the save below
                    // targets the unit the part was on.
                    PlayerUnit thisUnit = (PlayerUnit)partComponent.unit;
                    partComponent.PlugOut();
                    // Unity defers Destroy until the end of the frame, so partComponent can still
                    // be handed to AddPart below.
                    Destroy(m_PartSelected);
                    if(thisUnit != null)
                    {
                        thisUnit.Save();
                    }
                    partsView.Reload();
                    wareHouseView.AddPart(partComponent);
                }
            }
            else
            {
                Destroy(partComponent.GetTop().gameObject);
            }
            m_PartSelected = null;

            // reset LabPartBench bench
            instance.partBenchCtrl.SetPart(null);
        }
        else
        {
            ShowMsg("NoModuleSelected", 1.0f, 0.0f, 0.0f);
        }
        // The warehouse button is re-enabled and its handler dropped even when nothing was
        // selected.
        if (m_PartSelectedWarehouseHandler != null)
        {
            (m_PartSelectedWarehouseHandler.GetComponent<Button>()).interactable = true;
            m_PartSelectedWarehouseHandler = null;
        }
        // This runs on every path, so the unit stats and slot highlights are refreshed even after
        // a refused removal.
        m_MyUnit.Recalc();
        m_MyUnit.rootPart.EnableSlotHitSprite(null);
    }

    /// <summary>
    /// Fills the PartInfo panel for m_PartSelected, so it needs a selection. It finds each child
    /// object by path on every call, and part.quality indexes Common.qualityColors.
    /// </summary>
    private void ShowInfor()
    {
        Part part = m_PartSelected.GetComponent<Part>();
        Text partName = GameObject.Find("PartInfo/PartName").GetComponent<Text>();
        partName.color = Common.qualityColors[part.quality];
        partName.text = Lang.Get("PartName", part.name);

        Text partLevel = GameObject.Find("PartInfo/PartLevel").GetComponent<Text>();
        partLevel.text = "Lv." + part.level.ToString();

        Text partQuality = GameObject.Find("PartInfo/PartQuality").GetComponent<Text>();
        partQuality.text = Lang.Get("PartDesc", "q" + part.quality.ToString());
        partQuality.color = Common.qualityColors[part.quality];

        Text partType = GameObject.Find("PartInfo/PartType").GetComponent<Text>();
        partType.text = Lang.Get("PartType", part.partTypeStr);
        Text partSubType = GameObject.Find("PartInfo/PartSubType").GetComponent<Text>();
        // The subtype line uses the Extend component's extendType or the MainFrame engine's
        // moveType. Weapons and every other type get a blank line.
        if (part.partType == PartType.Weapon) 
        {
            partSubType.text = string.Empty;
        }
        else if( part.partType == PartType.Extend)
        {
            partSubType.text = Lang.Get("PartDesc", part.GetComponent<Extend>().extendType.ToString());
        }
        else if( part.partType == PartType.MainFrame)
        {
            partSubType.text = Lang.Get("PartDesc", part.GetComponent<MainFrame>().engine.moveType.ToString());
        }
        else
        {
            partSubType.text = string.Empty;
        }

        Text partPowerCost = GameObject.Find("PartInfo/PartPowerCost").GetComponent<Text>();
        partPowerCost.text = Lang.Get("Part", "PowerCost") + part.powerCost.ToString();

        Text partDamaged = GameObject.Find("PartInfo/PartDamaged").GetComponent<Text>();
        // Damage bands are 0 → d0, 1–49 → d1, 50–99 → d50 and 100 or more → d100. For example,
        // damaged = 73 shows the "d50" text followed by "(73)".
        string damagedText = "d0";
        if (part.damaged >= 100)
        {
            damagedText = "d100";
        }
        else if (part.damaged >= 50)
        {
            damagedText = "d50";
        }
        else if (part.damaged >= 1)
        {
            damagedText = "d1";
        }
        partDamaged.text = Lang.Get("PartDesc", damagedText) + "(" + part.damaged.ToString() + ")";

        Image[] stars = new Image[5];
        stars[0] = GameObject.Find("PartInfo/StarPanel/Star1").GetComponent<Image>();
        stars[1] = GameObject.Find("PartInfo/StarPanel/Star2").GetComponent<Image>();
        stars[2] = GameObject.Find("PartInfo/StarPanel/Star3").GetComponent<Image>();
        stars[3] = GameObject.Find("PartInfo/StarPanel/Star4").GetComponent<Image>();
        stars[4] = GameObject.Find("PartInfo/StarPanel/Star5").GetComponent<Image>();
        // active corresponding star
        int starIndex = 0;
        // The first loop lights part.star stars and the second hides the rest. A star value of 3
        // shows Star1–Star3 and hides Star4 and Star5.
        for (starIndex = 0; starIndex < part.star; starIndex++)
        {
            stars[starIndex].enabled = true;
        }
        for (; starIndex < 5; starIndex++)
        {
            stars[starIndex].enabled = false;
        }

        // show other data
        Text partInfo = GameObject.Find("PartInfo/PartInfo").GetComponent<Text>();
        // SendMessage calls MC_WriteInfoText on every component of the selected object that has
        // it, and DontRequireReceiver keeps objects without one from raising an error. The filled
        // PartInfoText is then appended as a string.
        PartInfoText infoText = new PartInfoText();
        partInfo.text = string.Empty;
        m_PartSelected.SendMessage("MC_WriteInfoText", infoText, SendMessageOptions.DontRequireReceiver);
        partInfo.text += infoText;
        // add data by myself
        partInfo.text += part.charList.ToInfoText();
        partInfo.text += part.skillInfoList.ToInfoText();
    }

    /// <summary>
    /// The single entry point for changing the selection, where p == null deselects. Reselecting
    /// the same object returns at once. Otherwise the old selection is torn down, the handler
    /// buttons are swapped, and the new part gets the info panel, the highlight effect and slot
    /// hints.
    /// </summary>
    public void SetPartSelected(GameObject p, LabWarehousePartHandler warehouseHandler = null, LabAssembledPartHanler viewHandler = null)
    {
        if(m_PartSelected == p)
        {
            return;
        }

        // When the old and new selections are both loose parts in the same detached tree (same
        // GetTop), only the highlight moves. The general path below would destroy that tree, new
        // part included. The handlers are kept as they are.
        if(m_PartSelected != null 
            && p != null 
            && p.GetComponent<Part>().unit == null 
            && m_PartSelected.GetComponent<Part>().unit == null 
            && p.GetComponent<Part>().GetTop() == m_PartSelected.GetComponent<Part>().GetTop() )
        {
            m_PartSelected.GetComponent<LabPartSelectEffect>().Delete();
            m_PartSelected = p;
            m_PartSelected.AddComponent<LabPartSelectEffect>();
            ShowInfor();
            return;
        }


        // A loose previous selection has its whole tree destroyed. An assembled one only loses its
        // select effect.
        if (m_PartSelected != null)
        {
            Part part = m_PartSelected.GetComponent<Part>();
            if(part.unit == null)
            {
                Destroy(part.GetTop().gameObject);
            }
            else
            {
                m_PartSelected.GetComponent<LabPartSelectEffect>().Delete();
            }
        }
        // The previous handlers' buttons are re-enabled before the new ones are disabled, so at
        // most the current source buttons stay non-interactable.
        if (m_PartSelectedWarehouseHandler != null)
        {
            (m_PartSelectedWarehouseHandler.GetComponent<Button>()).interactable = true;
        }
        if (m_PartSelectedViewHandler != null)
        {
            (m_PartSelectedViewHandler.GetComponent<Button>()).interactable = true;
        }
        m_PartSelected = p;
        m_PartSelectedWarehouseHandler = warehouseHandler;
        m_PartSelectedViewHandler = viewHandler;

        // show translucent cover
        if( m_PartSelectedWarehouseHandler != null)
        {
            (m_PartSelectedWarehouseHandler.GetComponent<Button>()).interactable = false;
        }
        if( m_PartSelectedViewHandler != null )
        {
            (m_PartSelectedViewHandler.GetComponent<Button>()).interactable = false;
        }

        if (m_PartSelected != null)
        {
            ShowInfor();
            // add select effect
            m_PartSelected.AddComponent<LabPartSelectEffect>();

        }


        // any part selected ?
        if (m_MyUnit.rootPart && m_PartSelected != null )
        {
            // tell rootPart ( and all child )
            m_MyUnit.rootPart.EnableSlotHitSprite(m_PartSelected.GetComponent<Part>());
            Part part = m_PartSelected.GetComponent<Part>();
            // check could assemble on unit
            ShowMsgCannotAssemble(string.Empty, 1.0f, 0.0f, 0.0f);
            // Only parts not yet on the unit are checked against spare power. For example,
            // leftPower 20 and powerCost 30 show PowerNoEnough, which stays until the next
            // selection clears it.
            if (!part.isAssembledOnUnit )
            {
                if( m_MyUnit.leftPower < part.powerCost)
                {
                    instance.ShowMsgCannotAssemble("PowerNoEnough", 1.0f, 0.0f, 0.0f);
                }
            }
        }
        else
        {
            m_MyUnit.rootPart.EnableSlotHitSprite(null);

            ShowMsgCannotAssemble(string.Empty, 1.0f, 0.0f, 0.0f);
        }
    }

    public GameObject partSelected
    {
        get { return m_PartSelected; }
    }

    /// <summary>
    /// The label reads Rotate when enabled, RotateDisable when a part is selected but cannot
    /// rotate, and is blank when nothing is selected.
    /// </summary>
    private void EnableRotate(bool enable)
    {
        foreach(StdButton b in m_RotateButtons)
        {
            b.interactable = enable;
        }

        if (enable)
        {
            m_RotateText.text = Lang.Get("LabText", "Rotate");
        }
        else
        {
            if (m_PartSelected != null)
            {
                m_RotateText.text = Lang.Get("LabText", "RotateDisable");
            }
            else
            {
                m_RotateText.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// The lab tutorial is shown once, gated by a Config flag. The flag is only set if the dialog
    /// object was actually returned.
    /// </summary>
    void Start()
    {
        if (Config.IsTutorialShown("Lab") == false)
        {
            Dictionary<MB, MBCallback> buttons = new Dictionary<MB, MBCallback>();
            GameObject mbObj = ModalDialogCtrl.instance.Show("MessageBoxTutorial", buttons);
            if (mbObj)
            {
                var tutorialController = mbObj.GetComponent<MessageBoxTutorial>();
                tutorialController.Init("Lab");
                Config.SetTutorialShown("Lab");
            }
        }
    }

    /// <summary>
    /// Common.Init runs first, before the game state and camera scale are set. Each UI object is
    /// looked up by name, and a missing one makes GetComponent throw. The shown money and bill
    /// start at the real values, so the counters do not roll on entry.
    /// </summary>
    void Awake()
    {
        Common.Init();
        m_UnitsList = Player.GetShipOwned();

        Common.gameState = GameState.Lab;
        zoomPressed = 0;
        Common.SetCameraScale(zoomPressed);

        m_Instance = this;
        wareHouseView = GameObject.Find("WarehouseView").GetComponent<LabWarehouseView>();
        partsView = GameObject.Find("PartsView").GetComponent<LabPartsView>();

        partBenchCtrl = GameObject.Find("PartBench").GetComponent<LabPartBenchCtrl>();

        m_RotateButtons[0] = GameObject.Find("RotateLeft").GetComponent<StdButton>();
        m_RotateButtons[1] = GameObject.Find("RotateLeft2").GetComponent<StdButton>();
        m_RotateButtons[2] = GameObject.Find("RotateRight").GetComponent<StdButton>();
        m_RotateButtons[3] = GameObject.Find("RotateRight2").GetComponent<StdButton>();

        m_RemoveButton = GameObject.Find("Remove").GetComponent<StdButton>();
        m_RepairButton = GameObject.Find("Repair").GetComponent<StdButton>();
        m_LevelUpButton = GameObject.Find("LevelUp").GetComponent<StdButton>();
        m_StarUpButton = GameObject.Find("StarUp").GetComponent<StdButton>();

        m_MsgTextCannotAssemble = GameObject.Find("MsgTextCannotAssemble").GetComponent<Text>();
        m_MsgText = GameObject.Find("MsgText").GetComponent<Text>();

        m_BillText = GameObject.Find("LabelBill").GetComponent<Text>();
        m_MoneyText = GameObject.Find("LabelMoney").GetComponent<Text>();
        m_LevelUpText = GameObject.Find("LabelLevelUp").GetComponent<Text>();
        m_StarUpText = GameObject.Find("LabelStarUp").GetComponent<Text>();
        m_RepairText = GameObject.Find("LabelRepair").GetComponent<Text>();
        m_UnitNameText = GameObject.Find("LabelUnitName").GetComponent<Text>();
        m_RotateText = GameObject.Find("LabelRotate").GetComponent<Text>();

        m_UnitInfo = GameObject.Find("UnitInfo");
        m_UnitHpText = GameObject.Find("UnitHp").GetComponent<Text>();
        m_UnitDefenceText = GameObject.Find("UnitDefence").GetComponent<Text>();
        m_UnitMoveSpeedText = GameObject.Find("UnitMoveSpeed").GetComponent<Text>();
        m_UnitAccelerationText = GameObject.Find("UnitAcceleration").GetComponent<Text>();
        m_UnitTypeText = GameObject.Find("UnitType").GetComponent<Text>();
        m_UnitPowerText = GameObject.Find("UnitPower").GetComponent<Text>();
        m_UnitFluxCapText = GameObject.Find("UnitFlux").GetComponent<Text>();
        m_UnitShieldHpText = GameObject.Find("UnitShieldHp").GetComponent<Text>();
        m_UnitShieldDefenceText = GameObject.Find("UnitShieldDefence").GetComponent<Text>();
        m_UnitShieldRpsText = GameObject.Find("UnitShieldRps").GetComponent<Text>();

        GameObject.Find("LabelWarehouse").GetComponent<Text>().text = Lang.Get("LabText", "Warehouse");
        GameObject.Find("LabelEquip").GetComponent<Text>().text = Lang.Get("LabText", "Equiped");
        GameObject.Find("PartBenchText").GetComponent<Text>().text = Lang.Get("LabText", "PartBench");

        m_MoneyShow = Player.money;
        m_BillShow = Player.bill;

        m_MyUnit = GameObject.Find("PlayerUnit").GetComponent<PlayerUnit>();

        m_UnitNameText.text = Lang.Get("PlayerUnitName", Player.currentUnitName);
    }

    /// <summary>
    /// Recomputes all button states and labels from the current selection and unit every frame,
    /// rather than on change.
    /// </summary>
    void Update()
    {
        if (m_PartSelected == null)
        {
            EnableRotate(false);
            m_RemoveButton.interactable = false;
            m_RepairButton.interactable = false;
            m_LevelUpButton.interactable = false;
            m_StarUpButton.interactable = false;

            m_LevelUpText.text = string.Empty;
            m_StarUpText.text = string.Empty;
            m_RepairText.text = string.Empty;
        }
        else
        {
            Part part = m_PartSelected.GetComponent<Part>();
            // A part with no slotPlug is not in a slot, so rotation is off. Otherwise the slot
            // decides.
            if (part.slotPlug == null)
            {
                EnableRotate(false);
            }
            else
            {
                Slot slot = part.slotPlug.GetComponent<Slot>();
                EnableRotate(slot.couldModifyRotate());
            }

            m_RemoveButton.interactable = true;
            // These are the same couldRemove and child checks that OnRemovePart enforces.
            if (!part.couldRemove)
            {
                m_RemoveButton.interactable = false;
            }
            else if (part.HasChildPart())
            {
                m_RemoveButton.interactable = false;
            }
            else
            {
                m_RemoveButton.interactable = true;
            }

            m_RepairButton.interactable = true;
            m_LevelUpButton.interactable = true;
            m_StarUpButton.interactable = true;

            m_LevelUpText.text = Lang.GetFormat("LabText", "LevelUp", part.GetLevelUpCostMoney());
            // The star-up cost is hidden at five stars, matching the MaxStar cap in OnStarUpClick.
            if (part.star < 5)
            {
                m_StarUpText.text = Lang.GetFormat("LabText", "StarUp", part.GetStarUpCostBill());
            }
            else
            {
                m_StarUpText.text = string.Empty;
            }

            m_RepairText.text = Lang.GetFormat("LabText", "Repair", part.GetRepairCostMoney());
        }

        if (m_MsgTimer > 0.0f)
        {
            m_MsgTimer -= Time.deltaTime;
            // During the last second the alpha equals the time left. For example, 0.4 s remaining
            // gives alpha 0.4.
            if (m_MsgTimer < 1)
            {
                m_MsgText.color = new Color(m_MsgText.color.r, m_MsgText.color.g, m_MsgText.color.b, m_MsgTimer);
            }
        }
        else
        {
            m_MsgText.text = string.Empty;
        }

        // Colour follows the used/supply ratio: above 0.8 is red, above 0.6 is yellow, and
        // anything else is green. For example, 45/60 = 0.75 is yellow. With powerSupply 0 the
        // float division gives NaN for 0 used, which shows green, and infinity otherwise, which
        // shows red.
        if (m_MyUnit.curPowerUsed / (float)m_MyUnit.powerSupply > 0.8)
        {
            m_UnitPowerText.color = Color.red;
        }
        else if( m_MyUnit.curPowerUsed / (float)m_MyUnit.powerSupply > 0.6 )
        {
            m_UnitPowerText.color = Color.yellow;
        }
        else
        {
            m_UnitPowerText.color = Color.green;
        }

        m_UnitPowerText.text = Lang.Get("LabText", "PowerUsed") + " " + m_MyUnit.curPowerUsed.ToString() + "/" + m_MyUnit.powerSupply.ToString();


        m_UnitFluxCapText.text = m_MyUnit.gainInfo.ToFluxCapacityText();

        m_UnitHpText.text = m_MyUnit.gainInfo.ToHpText();
        m_UnitDefenceText.text = m_MyUnit.gainInfo.ToDefenceText();

        m_UnitTypeText.text = Lang.Get("UnitType") + " " + Lang.Get("PartDesc", m_MyUnit.engine.moveType.ToString());
        m_UnitMoveSpeedText.text = m_MyUnit.engine.ToMoveSpeedText();
        m_UnitAccelerationText.text = m_MyUnit.engine.ToAccelerationText();


        // A unit without a shield shows the ShieldNo text and blanks the other two shield lines.
        if( m_MyUnit.shield != null )
        {

            m_UnitShieldHpText.text = m_MyUnit.shield.ToHpText();
            m_UnitShieldDefenceText.text = m_MyUnit.shield.ToDefenceText();
            m_UnitShieldRpsText.text = m_MyUnit.shield.ToRpsText();
        }
        else
        {
            m_UnitShieldHpText.text = Lang.Get("Part", "ShieldNo");
            m_UnitShieldDefenceText.text = string.Empty;
            m_UnitShieldRpsText.text = string.Empty;
        }

        m_MoneyText.text = Lang.Get("LabText", "Money") + m_MoneyShow.ToString();
        m_BillText.text = Lang.Get("LabText", "Bill") + m_BillShow.ToString();
        // The step is 50 while the gap is over 100, 5 while it is over 10, and 1 otherwise, so it
        // never overshoots. For example, 1000 → 1230 takes four +50 steps to 1200, then six +5
        // steps.
        if (m_MoneyShow != Player.money)
        {
            int delta = 1;
            if (Mathf.Abs(Player.money - m_MoneyShow) > 100)
            {
                delta = 50;
            }
            else if (Mathf.Abs(Player.money - m_MoneyShow) > 10)
            {
                delta = 5;
            }

            m_MoneyShow += (Player.money > m_MoneyShow) ? delta : -delta;
        }
        if (m_BillShow != Player.bill)
        {
            int delta = 1;
            if (Mathf.Abs(Player.bill - m_BillShow) > 100)
            {
                delta = 50;
            }
            else if (Mathf.Abs(Player.bill - m_BillShow) > 10)
            {
                delta = 5;
            }

            m_BillShow += (Player.bill > m_BillShow) ? delta : -delta;
        }
    }

    /// <summary>
    /// The unit is saved before leaving for MainMenu.
    /// </summary>
    public void OnQuit()
    {
        m_MyUnit.Save();

        SceneManager.LoadScene("MainMenu");
    }

    public void OnShowRangePressed()
    {
        showWeaponRange = !showWeaponRange;
    }

    /// <summary>
    /// Cycles 0 → 1 → 2 → 0, resets the bench part positions, then recentres the camera on x and y
    /// while keeping its z. Any other value changes nothing but still recentres.
    /// </summary>
    public void OnZoomPressed()
    {
        if (zoomPressed == 0)
        {
            zoomPressed = 1;
            Common.SetCameraScale(zoomPressed);
            partBenchCtrl.resetPartPos();
        }
        else if (zoomPressed == 1)
        {
            zoomPressed = 2;
            Common.SetCameraScale(2);
            partBenchCtrl.resetPartPos();
        }
        else if( zoomPressed ==2 )
        {
            zoomPressed = 0;
            Common.SetCameraScale(zoomPressed);
            partBenchCtrl.resetPartPos();
        }
        Camera.main.transform.position = new Vector3(0.0f, 0.0f, Camera.main.transform.position.z);
    }

    /// <summary>
    /// Finds the current unit by a linear search and does nothing if it is not in the list. The
    /// modulo wraps around, so with 3 units index 2 becomes 0. The selection is cleared before the
    /// assembled list reloads.
    /// </summary>
    public void OnUnitNext()
    {
        int unitIndex;
        for (unitIndex = 0; unitIndex < m_UnitsList.Count; unitIndex++)
        {
            if (m_UnitsList[unitIndex] == Player.currentUnitName)
            {
                break;
            }
        }
        if (unitIndex < m_UnitsList.Count)
        {
            unitIndex++;
            unitIndex = unitIndex % m_UnitsList.Count;
            Player.SetCurrent(m_UnitsList[unitIndex]);
            m_UnitNameText.text = Lang.Get("PlayerUnitName", Player.currentUnitName);
            SetPartSelected(null, null, null);
            partsView.Reload();
        }
    }

    public void OnUnitPrev()
    {
        int unitIndex;
        for (unitIndex = 0; unitIndex < m_UnitsList.Count; unitIndex++)
        {
            if (m_UnitsList[unitIndex] == Player.currentUnitName)
            {
                break;
            }
        }
        if (unitIndex < m_UnitsList.Count)
        {
            // Stepping back from index 0 wraps to the last unit.
            unitIndex--;
            if (unitIndex < 0)
            {
                unitIndex = m_UnitsList.Count - 1;
            }
            Player.SetCurrent(m_UnitsList[unitIndex]);
            m_UnitNameText.text = Lang.Get("PlayerUnitName", Player.currentUnitName);
            SetPartSelected(null, null, null);
            partsView.Reload();
        }
    }

    /// <summary>
    /// Requires a selection and fewer than five stars. Only when Player.CostBill succeeds does it
    /// add one star. It then saves the unit if the part is assembled, rewrites and saves the
    /// warehouse XML if the part came from the warehouse, refreshes both handler images,
    /// recalculates the unit and redraws the panel.
    /// </summary>
    public void OnStarUpClick()
    {
        if (m_PartSelected == null)
        {
            return;
        }
        Part part = m_PartSelected.GetComponent<Part>();
        if (part.star >= 5)
        {
            ShowMsg("MaxStar", Color.white);
            return;
        }
        if( Player.CostBill(part.GetStarUpCostBill()))
        {
            part.StarUp(1);
            ShowMsg("StarUpOK", Color.white);
            if (part.isAssembledOnUnit)
            {
                m_MyUnit.Save();
            }
            if( m_PartSelectedWarehouseHandler != null)
            {
                // modify xml documnet which in memory
                part.RewriteXml(wareHouseView.warehouseDoc, m_PartSelectedWarehouseHandler.partDocNode);
                // change xml file
                wareHouseView.Save();
                // recalculate part attribute
                part.BroadcastMessage("MC_CalAttributeAtPart", SendMessageOptions.DontRequireReceiver);
                // render handler part image
                m_PartSelectedWarehouseHandler.UpdateState(part);
            }
            if( m_PartSelectedViewHandler != null )
            {
                m_PartSelectedViewHandler.UpdateState(part);
            }
            m_MyUnit.Recalc();
            ShowInfor();
        }
        else
        {
            ShowMsg("NoBill", Color.red);
        }
    }

    /// <summary>
    /// Does nothing costly for an undamaged part. Otherwise it charges money and follows the
    /// star-up save path, but does not refresh either handler image.
    /// </summary>
    public void OnRepairClick()
    {
        if (m_PartSelected == null)
        {
            return;
        }
        Part part = m_PartSelected.GetComponent<Part>();
        if (part.damaged == 0)
        {
            ShowMsg("RepairNoNeed", Color.white);
            return;
        }
        if( Player.CostMoney(part.GetRepairCostMoney()))
        {
            part.Repair();
            ShowMsg("RepairOK", Color.white);
            if (part.isAssembledOnUnit)
            {
                m_MyUnit.Save();
            }
            if (m_PartSelectedWarehouseHandler != null)
            {
                // modify xml documnet which in memory
                part.RewriteXml(wareHouseView.warehouseDoc, m_PartSelectedWarehouseHandler.partDocNode);
                // change xml file
                wareHouseView.Save();
                // recalculate part attribute
                part.BroadcastMessage("MC_CalAttributeAtPart", SendMessageOptions.DontRequireReceiver);
            }

            m_MyUnit.Recalc();
            ShowInfor();
        }
        else
        {
            ShowMsg("NoMomey", Color.red);
        }
    }

    /// <summary>
    /// Capped at level 60. Otherwise it charges money, adds one level and persists the result the
    /// same way as repair.
    /// </summary>
    public void OnLevelUpClick()
    {
        if (m_PartSelected == null)
        {
            return;
        }
        Part part = m_PartSelected.GetComponent<Part>();
        if (part.level >= 60)
        {
            ShowMsg("MaxLevel", Color.white);
            return;
        }
        if( Player.CostMoney(part.GetLevelUpCostMoney()))
        {
            part.LevelUp(1);
            ShowMsg("LevelUpOK", Color.white);
            if (part.isAssembledOnUnit)
            {
                m_MyUnit.Save();
            }
            if (m_PartSelectedWarehouseHandler != null)
            {
                // modify xml documnet which in memory
                part.RewriteXml(wareHouseView.warehouseDoc, m_PartSelectedWarehouseHandler.partDocNode);
                // change xml file
                wareHouseView.Save();
                // recalculate part attribute
                part.BroadcastMessage("MC_CalAttributeAtPart", SendMessageOptions.DontRequireReceiver);
            }

            m_MyUnit.Recalc();
            ShowInfor();
        }
        else
        {
            ShowMsg("NoMomey", Color.red);
        }
    }

    /// <summary>
    /// Opens the tutorial without touching the shown flag, so it can be replayed any number of
    /// times. The help dialog's User1 button calls it.
    /// </summary>
    public void ShowTutorial()
    {
        var mbObj = ModalDialogCtrl.instance.Show("MessageBoxTutorial", null);
        if (mbObj)
        {
            var messageBox = mbObj.GetComponent<MessageBoxTutorial>();
            messageBox.Init("Lab");
        }
    }

    /// <summary>
    /// The help dialog gets a single User1 button wired to ShowTutorial.
    /// </summary>
    public void OnHelpClick()
    {
        Dictionary<MB, MBCallback> buttons = new Dictionary<MB, MBCallback>();
        buttons.Add(MB.User1, ShowTutorial);
        var o = ModalDialogCtrl.instance.Show("MessageBoxHelp", buttons);
    }

    /// <summary>
    /// Toggles the unit stats panel. Update keeps writing its texts even while it is hidden.
    /// </summary>
    public void OnShowUnitInfoClick()
    {
        m_UnitInfo.SetActive(!m_UnitInfo.activeSelf);
    }
}
