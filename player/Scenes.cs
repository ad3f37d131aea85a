// The host's scene table: a scene is not written here, so loading one creates the objects that the code shows the
// scene holds, one object for each list of components: its controller, and the EventSystem, the camera, the ModalDialogCtrl
// (with the Image it dims the screen with), the VSLoadingPanel, the popup text window and the error log that each VS scene has. The objects
// that the code finds by name (GameObject.Find paths) are made too; those stand as missing art, giving the components and
// children asked of them. As in a scene, such a scene's objects are all made before any wakes, and the fields of the scene's
// scripts of a type that those found objects carry are wired to them (an array field to all of them below the script, or
// else in the scene).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public static class Scenes
{
	// the message boxes' holder, with the Image it dims the screen with
	static readonly Type[] Dialog = { typeof(Image), typeof(ModalDialogCtrl) };
	static readonly Type[][] VSScene = { new[] { typeof(EventSystem) }, new[] { typeof(Camera), typeof(PostProcessingBehaviour), typeof(tk2dCamera) }, Dialog, new[] { typeof(VSLoadingPanel) },
		new[] { typeof(Text), typeof(AlralioTextList), typeof(AlralioErrorMsg) }, new[] { typeof(AlralioErrorLogButton) } };

	static readonly Dictionary<string, Type[]> Table = new Dictionary<string, Type[]>
	{
		{ "VSFirstLoading", new[] { typeof(VSFirstLoading) } },
		{ "VSMainMenu", new[] { typeof(VSMainMenu) } },
		{ "VSWorldMap", new[] { typeof(VSWorldMapMain) } },
		{ "VSFleet", new[] { typeof(VSFleetMain) } },
		{ "VSBattle", new[] { typeof(VS2BattleMain) } },
		{ "VSEndless", new[] { typeof(VSEndless) } },
		{ "VSMissionPrepareMain", new[] { typeof(VSMissionPrepareMain) } },
		{ "VSBattleMain", new[] { typeof(VSBattleMain) } },
	};
	// the scene's other scripts, an object each
	static readonly Dictionary<string, Type[][]> More = new Dictionary<string, Type[][]>
	{
		{ "VSWorldMap", new[] { new[] { typeof(MenuResizer), typeof(VSWorldMapMenuPanel) }, new[] { typeof(VSWorldMapMode) }, new[] { typeof(VSMoneyPanel) } } },
		{ "VSEndless", new[] { new[] { typeof(VSEndlessStartButton) }, new[] { typeof(VSEndlessPlanetState) }, new[] { typeof(SpriteRenderer), typeof(VSEndlessNebula) },
			new[] { typeof(VSEndlessAsteroidManager) } } },
		{ "VSBattle", new[] { new[] { typeof(Button), typeof(VS2BattleShowHpBarButton) }, new[] { typeof(Button), typeof(VS2BattleTestWin) }, new[] { typeof(Button), typeof(VS2BattleTestSpeed) } } },
		{ "Lab", new[] { Dialog } },
		{ "UnitEditor", new[] { new[] { typeof(Dropdown), typeof(UnitEditorWarehousePartTypeDropdown) } } },
		{ "Battle", new[] { Dialog } },
		{ "Sector", new[] { Dialog } },
	};
	// The scripts that a scene's objects carry beside the one that the code wires them by.
	static readonly Dictionary<Type, Type[]> Beside = new Dictionary<Type, Type[]>
	{
		{ typeof(VSFleetItemPanel), new[] { typeof(VSGenericSource), typeof(VSGenericInfo_MainPanel) } },
		{ typeof(VSFleetInUseSlot), new[] { typeof(VSGenericSource), typeof(VSGenericInfo_MainPanel) } },
	};
	static readonly Dictionary<string, Type[]> Other = new Dictionary<string, Type[]>
	{
		{ "ErrorLog", new[] { typeof(AlralioErrorLogShow) } },
		{ "MainMenu", new[] { typeof(Menu) } },
		{ "LevelMenu", new[] { typeof(LevelMenuMain) } },
		{ "Lab", new[] { typeof(LabMain) } },
		{ "UnitEditor", new[] { typeof(UnitEditorMain), typeof(UnitEditorUI) } },
		{ "FleetEditor", new[] { typeof(FleetEditorMain), typeof(FleetEditorUI) } },
		{ "Shop", new[] { typeof(ShopMain) } },
		{ "Win", new[] { typeof(WinMain), typeof(WinItemRewardView) } },
		{ "LevelMap", new[] { typeof(LevelMapMain) } },
		{ "Battle", new[] { typeof(BattleMain) } },
		{ "WorldMap", new[] { typeof(WorldMapMain) } },
		{ "Sector", new[] { typeof(SectorMain) } },
	};
	// The older screens' objects that their code finds by name (a/b is b under a): stand-ins with whatever component
	// or child the code asks them for, as the missing art does; -X is an object X holding the script X switched off.
	const string PartInfo = "PartInfo/PartName PartInfo/PartLevel PartInfo/PartQuality PartInfo/PartType PartInfo/PartSubType PartInfo/PartPowerCost PartInfo/PartDamaged PartInfo/PartInfo PartInfo/StarPanel/Star1 PartInfo/StarPanel/Star2 PartInfo/StarPanel/Star3 PartInfo/StarPanel/Star4 PartInfo/StarPanel/Star5 ";
	static readonly Dictionary<string, string> Objects = new Dictionary<string, string>
	{
		{ "MainMenu", "Loading/LoadingImage" },
		{ "LevelMenu", "" },
		{ "Lab", PartInfo + "WarehouseView/Viewport/Content PartsView/Viewport/Content PartBench RotateLeft RotateLeft2 RotateRight RotateRight2 Remove Repair LevelUp StarUp MsgTextCannotAssemble MsgText LabelBill LabelMoney LabelLevelUp LabelStarUp LabelRepair LabelUnitName LabelRotate UnitInfo UnitHp UnitDefence UnitMoveSpeed UnitAcceleration UnitType UnitPower UnitFlux UnitShieldHp UnitShieldDefence UnitShieldRps LabelWarehouse LabelEquip PartBenchText -PlayerUnit" },
		{ "UnitEditor", "MyUnit" },
		{ "FleetEditor", "UI UnitHouseView" },
		{ "Shop", PartInfo + "ItemView/Viewport/Content WarehouseView/Viewport/Content LabelTimeRefresh LabelMoneyCost LabelWelcome LabelMsgText ButtonBuy/Text ButtonSell/Text ButtonQuit/Text LabelWarehouse LabelShop LabelBill LabelMoney" },
		{ "Win", PartInfo + "ItemView/Viewport/Content ItemRewardView/Viewport/Content LabelPart LabelBill LabelMoney LabelMoneyReward LabelBillReward LabelUnitUnlocked LabelPartReward LabelBattleWin LabelCollection LabelReward ButtonQuit/Text ButtonNextLevel/Text" },
		{ "LevelMap", "UI/Loading" },
		{ "Battle", "BattleUI/LeftInputZoom -PlayerUnit -BattlePlayerCtrl" },
		{ "WorldMap", "" },
		{ "Sector", "" },
	};

	// Found by name: "Root/Child/..." with the script that the last one carries, if any.
	static readonly Dictionary<string, (string path, Type script)[]> Found = new Dictionary<string, (string, Type)[]>
	{
		{ "VSBattle", new (string, Type)[] { ("PanelTutorial/Hits_UnitBuild", null), ("PanelTutorial/Hits_Skill", null),
			("BattleWinUI", typeof(VS2BattleWinUI)), ("BattleWinUI/Panel/QuestPanel/WinText1/Star1", null),
			("BattleWinUI/Panel/QuestPanel/WinText2/Star2", null), ("BattleWinUI/Panel/QuestPanel/WinText3/Star3", null),
			("BattleWinUI/Panel/RewardPanel/VideoMoney", null), ("BattleWinUI/Panel/RewardPanel/VideoMoneyIcon", null),
			("BattleWinUI/Panel/RewardPanel/BattelGet", null), ("BattleWinUI/Panel/RewardPanel/PassMoney", null),
			("BattleWinUI/Panel/RewardPanel/PassMoneyIcon", null), ("BattleLoseUI", typeof(VS2BattleLoseUI)),
			("BattleLoseUI/Panel/MoneyGet", null), ("MessageBoxVSQuest/Title", null), ("MessageBoxVSQuest/Panel/WinText1", null),
			("MessageBoxVSQuest/Panel/WinText2", null), ("MessageBoxVSQuest/Panel/WinText3", null), ("MessageBoxVSQuest/Panel/LoseText2", null),
			("Channel0", typeof(VS2ChannelCapture)), ("Channel1", typeof(VS2ChannelCapture)), ("Channel2", typeof(VS2ChannelCapture)),
			("Channel0", typeof(VS2ChannelIndictor)), ("Channel1", typeof(VS2ChannelIndictor)), ("Channel2", typeof(VS2ChannelIndictor)),
			("ChannelArea0", typeof(VS2ChannelArea)), ("ChannelArea1", typeof(VS2ChannelArea)), ("ChannelArea2", typeof(VS2ChannelArea)),
			("UnitButton0", typeof(VS2BattleUnitButton)), ("UnitButton1", typeof(VS2BattleUnitButton)), ("UnitButton2", typeof(VS2BattleUnitButton)) }
			.Concat(from b in Enumerable.Range(0, 3) from p in Enumerable.Range(0, 4) select ("UnitButton" + b + "/Point" + p, typeof(Image))).ToArray() },
	};

	static bool s_Wired;   // a scene with found objects is made whole before it wakes, so that its fields are wired first

	static readonly Dictionary<string, Action<GameObject>> Parts = new Dictionary<string, Action<GameObject>>
	{
		{ "VSWorldMap", WorldMap },
		{ "VSMissionPrepareMain", MissionPrepare },
		{ "VSBattleMain", OlderBattle },
		{ "VSFleet", Fleet },
	};

	public static void Load(string name)
	{
		s_Wired = Found.ContainsKey(name);
		var made = new List<GameObject>();
		var parts = new List<Component>();
		if (Table.TryGetValue(name, out var controller))
		{
			foreach (var obj in VSScene) { made.Add(Create(obj)); parts.AddRange(made[made.Count - 1].GetComponents<MonoBehaviour>()); }
			made.Add(PopupTextWindow());
		}
		else if (!Other.TryGetValue(name, out controller)) { Debug.LogError("Scene '" + name + "' is not in the player's scene table"); return; }
		if (Objects.TryGetValue(name, out var objects)) OlderScreens(objects);
		if (Found.TryGetValue(name, out var found))
			foreach (var (path, script) in found)
			{
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				var root = made.FirstOrDefault(g => g.name == rootName);
				if (root == null)
				{
					made.Add(root = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(rootName)));
					root.name = rootName;
					root.SetActive(false);
				}
				var leaf = slash > 0 ? root.transform.Find(path.Substring(slash + 1)).gameObject : root;
				if (script != null) parts.Add(leaf.AddComponent(script));
			}
		GameObject main;
		if (Parts.TryGetValue(name, out var build))
		{	// objects that the controller finds or is wired to, made before it wakes, after the data and the fonts that the
			// build's first scene loads (a scene started first comes after it)
			Common.Init();
			AlralioFontLocalizeMgr.Init();
			main = new GameObject(controller[controller.Length - 1].Name);
			main.SetActive(false);
			foreach (var t in controller) main.AddComponent(t);
			build(main);
		}
		else main = Create(controller);
		foreach (var mb in main.GetComponentsInChildren<MonoBehaviour>(true).Concat(parts.OfType<MonoBehaviour>()).ToArray())
			foreach (var f in mb.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				var type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				var others = parts.Where(type.IsInstanceOfType).ToArray();
				var below = others.Where(c => c.transform.IsChildOf(mb.transform) && c.transform != mb.transform).ToArray();
				if (below.Length == 0 && type.Assembly != mb.GetType().Assembly) others = below;   // engine parts only from below
				if (others.Length == 0) continue;
				if (f.FieldType.IsArray)
				{
					var array = Array.CreateInstance(type, below.Length > 0 ? below.Length : others.Length);
					Array.Copy(below.Length > 0 ? below : others, array, array.Length);
					f.SetValue(mb, array);
				}
				else if (f.GetValue(mb) is Component blank && blank.transform.parent == mb.transform && type.Assembly == mb.GetType().Assembly)
				{
					UnityEngine.Object.DestroyImmediate(blank.gameObject);
					f.SetValue(mb, others[0]);
				}
			}
		made.Add(main);
		if (More.TryGetValue(name, out var more)) foreach (var obj in more) made.Add(Create(obj));
		foreach (var go in made) go.SetActive(true);
		foreach (var pair in Beside)
			foreach (Component c in UnityEngine.Object.FindObjectsOfType(pair.Key))
				foreach (var t in pair.Value) c.gameObject.AddComponent(t);
		if (name == "VSWorldMap") Tutorials();
		if (name == "VSWorldMap")   // the hard mode button's label is its second child
			for (int i = 0; i < 2; i++) new GameObject("Text", typeof(Text)).transform.SetParent(VSWorldMapMenuPanel.instance.buttonSwitchHardMode.transform, false);
		if (name == "Lab") LabMain.instance.StartCoroutine(LabUnit());
		if (name == "UnitEditor")   // the warehouse's part type list runs its script when picked
		{
			var types = UnityEngine.Object.FindObjectOfType<UnitEditorWarehousePartTypeDropdown>();
			types.GetComponent<Dropdown>().onValueChanged.AddListener(types.OnValueChanged);
		}
	}

	// The world map: its camera's script, the mission icons under "Missions" (chapters 1..40, home, the hard mode and
	// endless flags, the pirates of alternate visits; the icons are missing art), the state panel, the popup window, the
	// battle info box's three enemy units, the hard mode panel and the player's ship that VSWorldMapMain is wired to.
	static void WorldMap(GameObject main)
	{
		Camera.main.gameObject.AddComponent<VSWorldMapCamera>();
		var missions = new GameObject("Missions").transform;
		int sub = 0;
		foreach (var n in new[] { "Home", "HardModeFlag", "EndlessFlag" }.Concat(Enumerable.Range(1, 40).Select(i => i.ToString())).Append("Pirate").Append("Pirate"))
		{
			var node = new GameObject(n, typeof(CircleCollider2D));
			if (n == "Pirate") node.AddComponent<VSMissionPirate>().showSub = sub++;   // one for each of alternate visits
			node.transform.SetParent(missions);
			var icon = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("VSWorldMap/MissionIcon"), node.transform);
			icon.name = "MissionIcon";
			var missionIcon = icon.AddComponent<VSMissionIcon>();
			missionIcon.starOn = new Sprite { name = "starOn" };   // the star sprites that the icon is wired to (missing art)
			missionIcon.starOff = new Sprite { name = "starOff" };
		}
		Create(new[] { typeof(VSWorldMapStatePanel) });
		Create(new[] { typeof(VSMainMenu).Assembly.GetType("AlralioPopupFixWindow") }).transform.SetParent(GameObject.Find("Canvas").transform);
		var info = Resources.Load<GameObject>("GUI/MessageBox/MessageBoxBattleInfo").GetComponent<VSMsgBoxBattleInfo>();
		info.unitIcons = Enumerable.Range(0, 3).Select(i => info.transform.Find("Panel/Panel/PanelFleet/Unit" + i).GetComponent<VSCommonUnitIcon>()).ToArray();
		var wm = main.GetComponent<VSWorldMapMain>();
		wm.ui.panelSwitchHardMode.SetActive(false);
		foreach (var t in new[] { typeof(CanvasGroup), typeof(VSWorldMapPanelSwitchHardMode) }) wm.ui.panelSwitchHardMode.AddComponent(t);
		UnityEngine.Object.DestroyImmediate(wm.playerUnitHelper.gameObject);   // the ship is a unit's prefab
		var ship = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("SimpleUnit/Human_Fighter"), main.transform);
		ship.name = "Human_Fighter";
		wm.playerUnitHelper = ship.AddComponent<VSWorldMapPlayerUnitHelper>();
	}

	// The older mission preparation: the fleet panel's unit slots, three of the player's and three of the mission's enemies
	// (with the CanvasGroup that a drag switches), the five stars of their items, the unit info's four points and five
	// stars, the popup window of the description icons, and the battle info box's enemy units.
	static void MissionPrepare(GameObject main)
	{
		var prepare = main.GetComponent<VSMissionPrepareMain>();
		foreach (var slot in Row<VSUnitSlot>(prepare.panelFleetInfo, "slotUnits0", 3, typeof(CanvasGroup)).Concat(Row<VSUnitSlot>(prepare.panelFleetInfo, "slotUnits1", 3, typeof(CanvasGroup))))
			Row<Image>(slot.slotItem, "imageStars", 5);
		Row<Image>(prepare.uiUnitSelect.panelUnitInfo, "imagePoints", 4);
		Row<Image>(prepare.uiUnitSelect.panelUnitInfo, "imageStars", 5);
		Create(new[] { typeof(VSMainMenu).Assembly.GetType("AlralioPopupFixWidthWindow") }).transform.SetParent(GameObject.Find("Canvas").transform);
		var info = Resources.Load<GameObject>("GUI/MessageBox/MessageBoxBattleInfo").GetComponent<VSMsgBoxBattleInfo>();
		info.unitIcons = Enumerable.Range(0, 3).Select(i => info.transform.Find("Panel/Panel/PanelFleet/Unit" + i).GetComponent<VSCommonUnitIcon>()).ToArray();
	}

	// The older VS battle: the build panel's unit buttons, one for each unit in use, with four points (the most a unit costs);
	// the kinds of its four buttons; the five way buttons of each side, the player's pressed to pick the way to build on.
	static void OlderBattle(GameObject main)
	{
		var ui = main.GetComponent<VSBattleMain>().ui;
		var panel = ui.buildPanlePlayer0;
		foreach (var button in Row<VSBattleUnitButton>(panel, "btnUnit", 3, typeof(Image), typeof(Button))) Row<Image>(button, "imagePoints", 4);
		panel.btnPointDec.buttonType = VSBattleBuildButton.Type.PointDec;
		panel.btnCancel.buttonType = VSBattleBuildButton.Type.Cancel;
		panel.btnOtherCancel.buttonType = VSBattleBuildButton.Type.CancelOther;
		Row<VSBattleWayButton>(ui, "buttonPlayer0Ways", 5, typeof(Button));
		Row<VSBattleWayButton>(ui, "buttonEnemy1Ways", 5);
	}

	// an array field of a scene's script filled with that many children, each carrying the element type after the others given
	static T[] Row<T>(Component owner, string field, int count, params Type[] others) where T : Component
	{
		var array = new T[count];
		for (int i = 0; i < count; i++)
		{
			var go = new GameObject(field + "_" + i);
			go.transform.SetParent(owner.transform, false);
			foreach (var t in others) go.AddComponent(t);
			array[i] = go.AddComponent<T>();
		}
		owner.GetType().GetField(field).SetValue(owner, array);
		return array;
	}

	// The fleet: the level-up buttons of the in-use slots of units and of the base, and the shown unit's driver button.
	static void Fleet(GameObject main)
	{
		var slots = main.GetComponent<VSFleetMain>().panelInUse;
		foreach (var slot in new[] { slots.slotUnit1, slots.slotUnit2, slots.slotUnit3, slots.slotBase })
		{
			var button = new GameObject("LevelUp");
			button.transform.SetParent(slot.transform, false);
			button.AddComponent<VSFleetItemLevelUpButton>().isBase = slot == slots.slotBase;
		}
		var driverUp = new GameObject("DriverUp");
		driverUp.transform.SetParent(main.GetComponent<VSFleetMain>().panelItem.transform, false);
		driverUp.AddComponent<VSFleetItemDriverUpButton>();
	}

	// The world map's guided tutorials that its dialogs name (uiShow), switched off under its tutorialShowPanel, and the
	// research box that the research arrows are wired to, in the scene under the ModalDialogCtrl.
	static void Tutorials()
	{
		var research = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GUI/MessageBox/MessageBoxResearch"), ModalDialogCtrl.instance.transform);
		research.name = "MessageBoxResearch";
		research.SetActive(false);
		foreach (var t in new[] { typeof(Tutorial_Pass1Reward), typeof(Tutorial_OpenMenu), typeof(Tutorial_OpenResearch),
			typeof(Tutorial_ResearchArrowLight), typeof(Tutorial_ResearchArrowMiddle), typeof(Tutorial_ResearchArrowHeavy) })
		{
			var go = new GameObject(t.Name);
			go.SetActive(false);
			go.transform.SetParent(VSWorldMapMain.instance.tutorialShowPanel.transform, false);
			var tutorial = go.AddComponent(t);
			var panel = t.GetField("panel");
			if (panel?.FieldType != typeof(VSResearchPanel)) continue;
			UnityEngine.Object.DestroyImmediate(((Component)panel.GetValue(tutorial)).gameObject);
			panel.SetValue(tutorial, research.GetComponent<VSResearchPanel>());
		}
	}

	// The Lab's unit, the player's current one, loaded as the battle loads it once the Lab's scripts have started: they
	// find it by its scene name "PlayerUnit", which CustomUnit.Init changes.
	static IEnumerator LabUnit()
	{
		yield return null;
		((CustomUnit)LabMain.instance.unit).Init(PlayerData.playerInfo.currentUnitId, Common.playerFaction);
	}

	// on a canvas, its text sized by a ContentSizeFitter
	static GameObject PopupTextWindow()
	{
		var window = new GameObject("PopupTextWindow", typeof(AlralioPopupTextWindow));
		var canvas = new GameObject("Canvas");
		canvas.SetActive(!s_Wired);
		window.transform.SetParent(canvas.transform, false);
		window.GetComponent<AlralioPopupTextWindow>().textMsg.gameObject.AddComponent<ContentSizeFitter>();
		return canvas;
	}

	// The older screens have a camera and an EventSystem, read their data with the readers that the code has for them and make their new game
	// (OlderNewGame); nothing in the code calls these, so the scene does it first, as a loader object of theirs would have.
	static void OlderScreens(string objects)
	{
		Create(new[] { typeof(Camera) }).SetActive(true);
		Create(new[] { typeof(EventSystem) }).SetActive(true);
		Config.Load(); Lang.Init(); PartDefine.Init(); PrefabUnitDefine.Init(); BuffDefine.Init(); LevelDefine.Init(); Level.Load(); Player.Load();
		Common.Init(); OlderNewGame.Start();
		foreach (var path in objects.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			if (path[0] == '-') { ((Behaviour)new GameObject(path.Substring(1)).AddComponent(typeof(Menu).Assembly.GetType(path.Substring(1)))).enabled = false; continue; }
			int slash = path.IndexOf('/');
			string root = slash < 0 ? path : path.Substring(0, slash);
			var go = GameObject.Find("/" + root);
			if (go == null) { go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scene/" + root)); go.name = root; }
			if (slash > 0) go.transform.Find(path.Substring(slash + 1));
		}
	}

	static GameObject Create(Type[] components)
	{
		var go = new GameObject(components[components.Length - 1].Name);
		go.SetActive(!s_Wired);
		foreach (var t in components) go.AddComponent(t);
		return go;
	}
}
