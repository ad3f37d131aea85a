/*
 * Drives the main menu scene. Awake sets up the shared game services and state. Start reveals the
 * menu, syncs the mute icon, prepares ads and may queue a first-run dialog. Button handlers play a
 * click sound, then either load another scene or open a modal. The shop and daily-sign modals hide
 * mainMenu and show panelState, and _OnCloseMB, registered as their Ok callback, swaps them back.
 * BuildUnit and Update together keep a formation of three or four units flying across the
 * background, and a new formation is built each time the current one arrives.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using Pathfinding;

using System;
using UnityEngine.SceneManagement;

using DG.Tweening;

using UnityEngine.PostProcessing;


public class VSMainMenu : MonoBehaviour
{
	/// <summary>
	/// Static handle set in Awake and cleared in OnDestroy; VSMissionSelectButton uses it to show
	/// loadingShow when a mission is picked.
	/// </summary>
	public static VSMainMenu instance;
	public GameObject mainMenu;
	public GameObject panelState;
	public GameObject loadingShow;

	public Image imageMute;
	public Sprite spriteMuteOff;
	public Sprite spriteMuteOn;

	public GameObject tutorialPanel;
	public RectTransform rtEndlessButton;
	
	
	public void OnClickStartGame()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
		
		VSLoadingPanel.Load("VSWorldMap");
	}

	/// <summary>
	/// While endless mode is locked, an error sound plays and a localized hint pops up at the
	/// button, converted with a null camera so the world position is taken directly as screen
	/// coordinates; otherwise the endless scene loads.
	/// </summary>
	public void OnClickEndless()
	{
		if (!VSConst.IsEndlessModeOpen())
		{
			VSAudioPlayer.PlayOneShot(VSAudio.UIError);
			string s = AlralioLocalization.GetUI("PassEasyModeToUnlock");
			AlralioPopupTextWindow.ShowMsg(s, RectTransformUtility.WorldToScreenPoint(null, rtEndlessButton.position));
			return;
		}
		
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
		

		VSLoadingPanel.Load("VSEndless");
	}
	
	public void OnClickDailySign()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
		Dictionary<MB, MBCallback> dic = new Dictionary<MB, MBCallback>();
		dic.Add(MB.Ok, _OnCloseMB);
		GameObject msg = ModalDialogCtrl.instance.Show("MessageBoxDailySign", dic);
		// Show returns a GameObject, and the panels are swapped only when it is non-null, so a
		// failed show leaves the menu as it was.
		if (msg)
		{
			panelState.SetActive(true);
			mainMenu.SetActive(false);
		}
		
	}

	public void OnClickShop()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
		Dictionary<MB, MBCallback> dic = new Dictionary<MB, MBCallback>();
		dic.Add(MB.Ok, _OnCloseMB);
		GameObject msg = ModalDialogCtrl.instance.Show("MessageBoxShop", dic);
		if (msg)
		{
			panelState.SetActive(true);
			mainMenu.SetActive(false);
		}
	}

	void _OnCloseMB()
	{
		panelState.SetActive(false);
		mainMenu.SetActive(true);
		
	}
	/// <summary>
	/// The sound setting is toggled first and then read back, so the icon follows the state
	/// VSAudioPlayer actually ended in.
	/// </summary>
	public void OnClickMute()
	{
		
		VSAudioPlayer.EnableSound(!VSAudioPlayer.IsEnable());
		if (VSAudioPlayer.IsEnable())
		{
			imageMute.sprite = spriteMuteOff;
		}
		else
		{
			imageMute.sprite = spriteMuteOn;
		}
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
	}

	public void OnClickRestore()
	{
		AlralioAppTool.IAPRestore();
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
	}

	public void OnClickEffectTest()
	{
		// Flips the enabled state of the PostProcessingBehaviour on the tk2d camera.
		var ppb = tk2dCamera.Instance.GetComponent<PostProcessingBehaviour>();
		ppb.enabled = !ppb.enabled;
	}

	/// <summary>
	/// Runs before Start, so network time, Common, audio, shop and font localization are ready
	/// before Start plays music and reads settings; loadingShow stays visible until Start hides it.
	/// </summary>
	void Awake()
	{
		instance = this;

		AlralioNetworkTime.Init();
		AlralioLocalization.sceneName = SceneManager.GetActiveScene().name;
		
		//主程序初始时设置
		Common.gameState = GameState.MainMenu;
		Common.Init();
		
		VSMissionDefine.SetDiffcult();
		loadingShow.SetActive(true);

		VSAudioPlayer.Init();
		
		panelState.SetActive(false);

		VSShop.Init();

		AlralioFontLocalizeMgr.Init();
	}

	/// <summary>
	/// Parallel lists: _unitsDest[i] is the goal of _units[i], so entries are always added and
	/// cleared together.
	/// </summary>
	List<Unit> _units = new List<Unit>();
	List<Vector3> _unitsDest = new List<Vector3>();
	
	/// <summary>
	/// Spawns one formation near the left edge at x -1800, at one of three random heights, and
	/// gives each member a goal at x 1700, y 1700. Each member keeps its own offset, so the
	/// formation keeps its shape. r chooses a three-unit or a four-unit layout, whose extra members
	/// sit 250 units from the leader in randomized directions.
	/// </summary>
	void BuildUnit()
	{
		int[] disty = {-1700,-800,0};
		
		int[] distx = {-1800, 1700};
		int ut1 = UnityEngine.Random.Range(0, VSConst.units0.Length);
		int ut2 = UnityEngine.Random.Range(0, VSConst.units0.Length);
		int l = UnityEngine.Random.Range(0, disty.Length);

		
		// The integer Random.Range excludes its max, so this yields 0 or 1 with equal chance.
		int r = UnityEngine.Random.Range(0, 2) == 0 ? 0 : 1;
		if (r == 0)
		{
			Vector3[] offs =
			{
				Vector3.zero,
				(AlralioMath.AngleToDir(UnityEngine.Random.Range(160, 210)) * 250),
				(AlralioMath.AngleToDir(UnityEngine.Random.Range(-80, -120)) * 250)
			};

			
			for (int i = 0; i < offs.Length; i++)
			{
				SimpleUnit u = UnitManager.CreateSimpleUnit(true, VSConst.units0[ut1], 1, 0, 1);
				
				u.transform.localScale = new Vector3(1.25f, 1.25f, 1f);
				// For example, l = 1 puts the leader at (-1800, -800, 0), heading for (1700, 1700,
				// 1).
				u.transform.position = new Vector3(distx[0], disty[l], 0) + offs[i];
				u.transform.up = Vector3.up;
				u.engine.moveSpeed *= 2.0f;
				u.GetMainFrame().flameCtrl.Start(0);
				u.GetComponent<tk2dSprite>().color = new Color(0.6f, 0.6f, 0.6f, 1f);
				_units.Add(u);
				
				_unitsDest.Add(new Vector3(distx[1], 1700, 1) + offs[i]);
			}
		}
		else
		{
			Vector3[] offs =
			{
				Vector3.zero,
				(AlralioMath.AngleToDir(UnityEngine.Random.Range(40, 80)) * 250),
				(AlralioMath.AngleToDir(UnityEngine.Random.Range(190, 260)) * 250),
				(AlralioMath.AngleToDir(UnityEngine.Random.Range(-40, -80)) * 250)
			};

			
			for (int i = 0; i < offs.Length; i++)
			{
				SimpleUnit u = UnitManager.CreateSimpleUnit(true, VSConst.units0[ut1], 1, 0, 1);
				
				u.transform.localScale = new Vector3(1.25f, 1.25f, 1f);
				u.transform.position = new Vector3(distx[0], disty[l], 0) + offs[i];
				u.transform.up = Vector3.up;
				u.engine.moveSpeed *= 2.0f;
				u.GetMainFrame().flameCtrl.Start(0);
				u.GetComponent<tk2dSprite>().color = new Color(0.6f, 0.6f, 0.6f, 1f);
				_units.Add(u);
				
				_unitsDest.Add(new Vector3(distx[1], 1700, 1) + offs[i]);
			}
		}
	}

	
	void Start()
	{
		VSAudioPlayer.PlayBGM(5);

		mainMenu.SetActive(true);
		loadingShow.SetActive(false);

		BuildUnit();

		if (VSAudioPlayer.IsEnable())
		{
			imageMute.sprite = spriteMuteOff;
		}
		else
		{
			imageMute.sprite = spriteMuteOn;
		}

		//初始化广告
		AlralioAppTool.InitSystemUtils();
		
		AlralioAppTool.AnalyticsInit();
		
		AlralioAppTool.AutoAdsInit(null, null, null, null);

		
		if (!VSWorldData.playerInfo.isVip)
		{
			AlralioAppTool.AutoAdsPrepareInterstitial();
			AlralioAppTool.AutoAdsPrepareRewardedVideo();
		}

		// The first-run dialog is queued only while mission (1, 0) is not passed, after 0.45 s
		// through Invoke by method name, so renaming _ShowMainMenuFirst means changing this string
		// too.
		if(!VSWorldData.missionPass.IsPass(1, 0))
			Invoke("_ShowMainMenuFirst", 0.45f);
		
	}

	void _ShowMainMenuFirst()
	{
		// When no dialog stage matches MainMenuFirst nothing is shown; otherwise the dialog box is
		// initialized with the stage and the tutorial panel.
		VSDialogStage ds = VSDialog.Find(VSDialogCondition.MainMenuFirst);
		if (ds != null)
		{
			GameObject msg = ModalDialogCtrl.instance.Show("MessageBoxVSDialog");
			msg.GetComponent<VSMsgBoxDialog>().Init(ds, tutorialPanel);
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Each frame every unit gets its flame restarted and is ordered again toward its goal. The
	/// group counts as arrived only when every unit's x is within 0.1 of its goal x; y is not
	/// checked. Then all units are destroyed and a new formation is built, which also happens when
	/// the list is empty. Player info and shop state are refreshed every frame.
	/// </summary>
	void Update()
	{
		bool isMove = true;
		for (int i = 0; i < _units.Count; i++)
		{
			_units[i].GetMainFrame().flameCtrl.Start(0);
			_units[i].MoveTo(_unitsDest[i]);
			if (_units[i].transform.position.x < _unitsDest[i].x - 0.1f)
			{
				isMove = false;
			}
		}
		if (isMove)
		{
			for (int i = 0; i < _units.Count; i++)
			{
				DestroyObject(_units[i].gameObject);
			}
			_units.Clear();
			_unitsDest.Clear();
			BuildUnit();
			
		}
		

		VSWorldData.playerInfo.TimeCheck();
		VSWorldData.playerInfo.Refresh();
		VSWorldData.shop.Refresh();
	}
	
	/// <summary>
	/// Adds 100000 to the player's money and saves at once; it shows panelState without hiding
	/// mainMenu.
	/// </summary>
	public void OnClickTestAddMoney()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
		panelState.SetActive(true);
		VSWorldData.playerInfo.money += 100000;
		VSWorldData.playerInfo.Save();
	}
}
