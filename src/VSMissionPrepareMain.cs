/*
 * Builds the fleet-preparation scene. Awake registers the singleton and initializes the shared
 * systems. Start creates preview units for both sides far off-screen, clears the fleet UI event
 * handlers, opens the unit list, initializes the four selection UIs and, in editable mode, may
 * open a tutorial dialog. View-only mode is a one-shot flag in VSConfig: it shows mission 1, keeps
 * the view panel and hides the play panel. Starting a battle spends fuel, saves and loads the
 * battle scene.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using DCnt = VSDialogCondition;

public class VSMissionPrepareMain : MonoBehaviour
{
	public static VSMissionPrepareMain instance;         // 对象指针

	public GameObject panelMissionPrepare;               // 舰队编辑画板

	public Button buttonPlay;                            // 出击按钮

	public VSFleetInfo panelFleetInfo;                   // 物件信息
	public VSMPUnitSelectUI uiUnitSelect;                // 储备舰件信息
	public VSSkillSelectUI uiSkillSelect;                // 技能信息
	public VSTurretSelectUI uiTurretSelect;              // 炮台信息
	public VSBaseSelectUI uiBaseSelect;                  // 基地信息

	// 查看
	public GameObject panelView;                         // 查看舰队画板

	// 可编辑
	public GameObject panelPlay;                         // 出击按钮画板

	// 加载
	public GameObject panelLoading;
	public GameObject tutorialShowPanel; //教学演示画板

	[HideInInspector] public Unit player0base;              // 玩家基地
	[HideInInspector] public Unit enemy1base;               // 敌人基地


	[HideInInspector] public List<Unit> player0Units = new List<Unit>();    // 玩家单位
	[HideInInspector] public List<Unit> enemy1Units = new List<Unit>();     // 敌人单位

	[HideInInspector] public List<Unit> player0Turrets = new List<Unit>();  // 玩家炮台
	[HideInInspector] public List<Unit> enemy1Turrets = new List<Unit>();   // 敌人炮台

	void Awake()
	{
		// Set in Awake so other components can reach the scene through instance from their own
		// Start. OnDestroy clears it.
		instance = this;

		Common.gameState = GameState.FleetPrepare;

		// 工具初始化
		Common.Init();

		// 层初始化
		LayerManager.Init();


		// 本地化
		AlralioLocalization.sceneName = SceneManager.GetActiveScene().name;


		// 任务信息
		VSMissionDefine.SetDiffcult();


		// 声音初始化
		VSAudioPlayer.Init();
	}
	void Start()
	{
		// 音乐
		VSAudioPlayer.PlayBGM(VSAudio.BGMFleetPrepare);

		panelLoading.SetActive(false);



		int curMis = VSConfig.missionSelect;
		bool viewOnly = VSConfig.missionPrepareViewOnly;
		if (viewOnly) {
			panelView.SetActive(true);
			panelPlay.SetActive(false);

			// The flag is consumed here, so the next visit is editable unless something sets it
			// again.
			VSConfig.missionPrepareViewOnly = false;

			// View-only ignores missionSelect, so the enemy side always comes from mission 1's
			// data.
			curMis = 1;
		} else {
			panelView.SetActive(false);
			panelPlay.SetActive(true);
		}

		// 任务数据
		VSMissionData.Mission curMD = VSMissionDefine.missionData.Get(curMis);

		// 基地
		int[] factions = {
			1,
			curMD.faction,
		};

		// The player side uses faction 1 and the enemy side uses the mission's faction. Both bases
		// are built with the NoReg variant, while the other units use CreateSimpleUnit.
		player0base = UnitManager.CreateSimpleUnitNoReg(true, VSWorldData.playerFleet.baseInfo.unitName, VSWorldData.playerFleet.baseInfo.level, VSWorldData.playerFleet.baseInfo.star, factions[0]).GetComponent<Unit>();
		enemy1base = UnitManager.CreateSimpleUnitNoReg(false, curMD.baseInfo.unitName, curMD.baseInfo.level, curMD.baseInfo.star, factions[1]).GetComponent<Unit>();

		// 玩家单位
		foreach (string unitName in VSConst.units0)
		{
			VSPlayerUnitInfo pUnit = VSWorldData.playerFleet.GetUnitInfo(unitName);

			Unit unit;
			// Units the player has no info for still get a preview at level 1 and star 0, so every
			// name in VSConst.units0 gets a unit.
			if (pUnit == null) {
				unit = UnitManager.CreateSimpleUnit(true, unitName, 1, 0, factions[0]);
			} else {
				unit = UnitManager.CreateSimpleUnit(true, unitName, pUnit.level, pUnit.star, factions[0]);
			}

			// Parked far outside the view, facing world up.
			unit.transform.position = new Vector3(9999, 99999, 0);
			unit.transform.up = Vector3.up;

			this.player0Units.Add(unit);
		}
		foreach (string turretName in VSConst.turrets)
		{
			Unit unit = null;
			// Player turrets take their level and star from the player's base.
			unit = UnitManager.CreateSimpleUnit(true, turretName, VSWorldData.playerFleet.baseInfo.level, VSWorldData.playerFleet.baseInfo.star, factions[0]);

			unit.transform.position = new Vector3(9999, 99999, 0);
			unit.transform.up = Vector3.up;

			this.player0Turrets.Add(unit);
		}


		// 敌人单位
		for (int i = 0; i < 3; ++i)
		{
			// Checks up to three enemy slots and skips empty ones.
			if (curMD.units[i] == null) {
				continue;
			}

			// Duplicate names are created once. Slots named A, A and B give two units.
			if (this.enemy1Units.Find(u => u.unitName == curMD.units[i].name) != null) {
				continue;
			}

			SimpleUnit unit = UnitManager.CreateSimpleUnit(false, curMD.units[i].name, curMD.units[i].level, curMD.units[i].star, factions[1]);

			unit.transform.position = new Vector3(99999, 99999, 0);
			unit.transform.up = Vector3.up;

			this.enemy1Units.Add(unit);
		}

		// The single enemy turret uses the mission base's level and star.
		SimpleUnit enemyTurret = UnitManager.CreateSimpleUnit(false, curMD.turret, curMD.baseInfo.level, curMD.baseInfo.star, factions[1]);

		enemyTurret.transform.position = new Vector3(99999, 99999, 0);
		enemyTurret.transform.up = Vector3.up;

		enemy1Turrets.Add(enemyTurret);

		// 科技更新
		VSGobal.ApplyTech();


		// 上锁对象, 防止切换 Mission 界面触发事件
		VSFleetUIEvent.onUnitChange = null;
		VSFleetUIEvent.onSkillChange = null;
		VSFleetUIEvent.onTurretChange = null;
		VSFleetUIEvent.onSelectSlotChange = null;
		VSFleetUIEvent.onBaseChange = null;

		// Editing starts on the player side, with the unit list visible before the selection UIs
		// initialize.
		VSFleetUIEvent.curIsPlayer0 = true;

		SetUIActive(VSFleetInfo.ItemType.Unit);

		panelFleetInfo.Init();

		uiUnitSelect.Init();
		uiSkillSelect.Init();
		uiTurretSelect.Init();
		uiBaseSelect.Init();


		// View-only mode skips the tutorial dialog.
		if (viewOnly) {
			return;
		}

		// 引导
		VSDialogStage curDS = VSDialog.Find(DCnt.MissionPrepare);
		// The dialog opens only if a stage is registered for the MissionPrepare condition, and it
		// receives the tutorial demo panel.
		if (curDS != null) {
			GameObject panelMsgBox = ModalDialogCtrl.instance.Show("MessageBoxVSDialog");
			panelMsgBox.GetComponent<VSMsgBoxDialog>().Init(curDS, tutorialShowPanel);
		}
	}


	public void SetUIActive(VSFleetInfo.ItemType type)
	{
		// Stores the type globally, then activates the matching list and deactivates the other
		// three.
		VSFleetUIEvent.curItemType = type;

		if (type == VSFleetInfo.ItemType.Unit) {
			uiUnitSelect.gameObject.SetActive(true);
			uiTurretSelect.gameObject.SetActive(false);
			uiSkillSelect.gameObject.SetActive(false);
			uiBaseSelect.gameObject.SetActive(false);
		} else if (type == VSFleetInfo.ItemType.Skill) {
			uiSkillSelect.gameObject.SetActive(true);
			uiUnitSelect.gameObject.SetActive(false);
			uiTurretSelect.gameObject.SetActive(false);
			uiBaseSelect.gameObject.SetActive(false);
		} else if (type == VSFleetInfo.ItemType.Turret) {
			uiTurretSelect.gameObject.SetActive(true);
			uiUnitSelect.gameObject.SetActive(false);
			uiSkillSelect.gameObject.SetActive(false);
			uiBaseSelect.gameObject.SetActive(false);
		} else if (type == VSFleetInfo.ItemType.Base) {
			uiBaseSelect.gameObject.SetActive(true);
			uiTurretSelect.gameObject.SetActive(false);
			uiUnitSelect.gameObject.SetActive(false);
			uiSkillSelect.gameObject.SetActive(false);
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	// 出击
	public void OnClickStart()
	{
		// Fuel is deducted and all world data is saved before the battle scene starts loading.
		VSWorldData.playerInfo.fuel -= VSConst.battleFuelCost;

		VSWorldData.SaveAll();

		VSLoadingPanel.Load("VSBattle");
	}

	public void OnClickReturn()
	{
		VSLoadingPanel.Load("VSWorldMap");
	}

	// 任务信息
	public void OnClickBattleInfo()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);


		// The battle info dialog is given the selected mission index.
		int selIndex = VSConfig.missionSelect;


		GameObject panelMsgBox = ModalDialogCtrl.instance.Show("MessageBoxBattleInfo");
		panelMsgBox.GetComponent<VSMsgBoxBattleInfo>().Init(selIndex);
	}
}
