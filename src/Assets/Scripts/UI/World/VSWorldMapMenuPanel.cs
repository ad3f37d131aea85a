/*
 * Drives the world-map menu: each button handler plays the click sound, collapses the menu through
 * MenuResizer, and then loads another scene, moves the camera, flips hard mode or opens a modal
 * dialog. Dialogs open either from a coroutine after a 0.2 s wait or from an iTween timer in
 * OpenResearch. Once a dialog is shown, the menu panel, mission node, effect node and flyer node
 * are hidden. Each dialog's Ok callback is ShowWorldMapObjects, which turns those same four
 * objects back on, so the hide and show lists must match. Update rewrites the hard-mode button's
 * state and label every frame from the current mode.
 */
using UnityEngine;

public class VSWorldMapMenuPanel : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it holds whichever panel instance woke last.
	/// </summary>
	public static VSWorldMapMenuPanel instance;
	public UnityEngine.UI.Button buttonSwitchHardMode;

	private void Awake()
	{
		instance = this;
	}

	public void Update ()
	{
		// In normal mode, entering hard mode is gated by a star count; in hard mode, switching
		// back is always allowed.
		if (!VSConfig.IsHard())
		{
			int num = VSWorldData.missionPass.GetStarCount(40, -1);
			// A count of zero disables the button and adds a second line with the condition text;
			// any nonzero count, e.g. 1, enables it with the title alone.
			if (num == 0)
			{
				buttonSwitchHardMode.interactable = false;
				// Child index 1 of the button must hold the Text label; the rich-text size tags
				// render the title at 30 and the condition at 24.
				buttonSwitchHardMode.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text = "<size=30>" + AlralioLocalization.GetUI("EnterHardMode") + "</size>\n<size=24>" + AlralioLocalization.GetUI("HardModeCondition") + "</size>";
			}
			else
			{
				buttonSwitchHardMode.interactable = true;
				buttonSwitchHardMode.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text = AlralioLocalization.GetUI("EnterHardMode");
			}
		}
		else
		{
			buttonSwitchHardMode.interactable = true;
			buttonSwitchHardMode.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text = AlralioLocalization.GetUI("EnterNormalMode");
		}
	}

	public void OnClickSwitchHardMode()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1f);
		GetComponent<MenuResizer>().Min();
		// Flips the mode, then ShowSwitchHardMode activates the switch panel; the same call is
		// made in both branches.
		if (VSConfig.IsHard())
		{
			VSConfig.SetHardMode(false);
			VSWorldMapMain.instance.ui.ShowSwitchHardMode();
		}
		else
		{
			VSConfig.SetHardMode(true);
			VSWorldMapMain.instance.ui.ShowSwitchHardMode();
		}
	}

	public void OnClickMenuShow()
	{
		// Toggles the menu size, without the click sound or the collapse used by the other
		// handlers.
		GetComponent<MenuResizer>().Switch();
	}

	public void OnClickTech()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1f);
		GetComponent<MenuResizer>().Min();
		StartCoroutine(_ShowTechMsgBox());
	}

	public void OnClickSettlement()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1f);
		GetComponent<MenuResizer>().Min();
		StartCoroutine(_ShowSettlementMsgBox());
	}

	public void OnClickResearch()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1f);
		GetComponent<MenuResizer>().Min();
		StartCoroutine(_ShowResearchMsgBox());
	}

	/// <summary>
	/// Gives the same result as OnClickResearch, but the 0.2 s delay comes from an iTween value
	/// tween with ignoretimescale. It therefore still completes when Time.timeScale is zero, where
	/// the scaled WaitForSeconds in the coroutines would not.
	/// </summary>
	public void OpenResearch()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1f);
		GetComponent<MenuResizer>().Min();
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			0f,
			"to",
			1f,
			"time",
			0.2f,
			"ignoretimescale",
			true,
			"onupdate",
			"_NoUse",
			"oncomplete",
			"_ShowResearchMsgBox2"
		}));
	}

	/// <summary>
	/// Waits 0.2 s of scaled time after the collapse, then shows the tech tree dialog.
	/// </summary>
	private System.Collections.IEnumerator _ShowTechMsgBox()
	{
		yield return new UnityEngine.WaitForSeconds(0.2f);
		System.Collections.Generic.Dictionary<MB, MBCallback> callbacks = new System.Collections.Generic.Dictionary<MB, MBCallback>();
		callbacks.Add(MB.Ok, new MBCallback(ShowWorldMapObjects));
		UnityEngine.GameObject gameObject = ModalDialogCtrl.instance.Show("MessageBoxTechTree", callbacks, true);
		// The map is hidden only when a dialog was created, because that dialog's Ok callback is
		// what shows it again.
		if (gameObject)
		{
			VSWorldMapMain.instance.ui.panelMenu.SetActive(false);
			VSWorldMapMain.instance.missionNode.SetActive(false);
			EffectManager.m_EffectNodeGO.SetActive(false);
			FlyerManager.m_FlyerNodeGO.SetActive(false);
		}
		yield break;
	}

	private System.Collections.IEnumerator _ShowSettlementMsgBox()
	{
		yield return new UnityEngine.WaitForSeconds(0.2f);
		System.Collections.Generic.Dictionary<MB, MBCallback> callbacks = new System.Collections.Generic.Dictionary<MB, MBCallback>();
		callbacks.Add(MB.Ok, new MBCallback(ShowWorldMapObjects));
		UnityEngine.GameObject gameObject = ModalDialogCtrl.instance.Show("MessageBoxSettlement", callbacks, true);
		if (gameObject)
		{
			gameObject.GetComponent<VSSettlementPanel>().Init(false, null);
			VSWorldMapMain.instance.ui.panelMenu.SetActive(false);
			VSWorldMapMain.instance.missionNode.SetActive(false);
			EffectManager.m_EffectNodeGO.SetActive(false);
			FlyerManager.m_FlyerNodeGO.SetActive(false);
		}
		yield break;
	}

	/// <summary>
	/// Receives the per-frame tween value and ignores it; the tween serves only as a timer that
	/// ends in _ShowResearchMsgBox2.
	/// </summary>
	private void _NoUse(float v)
	{
	}

	/// <summary>
	/// iTween calls this on completion. It repeats the HideWorldMapObjects steps inline and passes
	/// false as Show's third argument, where the coroutine version passes true.
	/// </summary>
	private void _ShowResearchMsgBox2()
	{
		System.Collections.Generic.Dictionary<MB, MBCallback> callbacks = new System.Collections.Generic.Dictionary<MB, MBCallback>();
		callbacks.Add(MB.Ok, new MBCallback(ShowWorldMapObjects));
		UnityEngine.GameObject gameObject = ModalDialogCtrl.instance.Show("MessageBoxResearch", callbacks, false);
		if (gameObject)
		{
			gameObject.GetComponent<VSResearchPanel>().Init();
			VSWorldMapMain.instance.ui.panelMenu.SetActive(false);
			VSWorldMapMain.instance.missionNode.SetActive(false);
			EffectManager.m_EffectNodeGO.SetActive(false);
			FlyerManager.m_FlyerNodeGO.SetActive(false);
		}
	}

	private System.Collections.IEnumerator _ShowResearchMsgBox()
	{
		yield return new UnityEngine.WaitForSeconds(0.2f);
		System.Collections.Generic.Dictionary<MB, MBCallback> callbacks = new System.Collections.Generic.Dictionary<MB, MBCallback>();
		callbacks.Add(MB.Ok, new MBCallback(ShowWorldMapObjects));
		UnityEngine.GameObject gameObject = ModalDialogCtrl.instance.Show("MessageBoxResearch", callbacks, true);
		if (gameObject)
		{
			gameObject.GetComponent<VSResearchPanel>().Init();
			HideWorldMapObjects();
		}
		yield break;
	}

	/// <summary>
	/// Ok callback for every dialog opened by this panel; it undoes HideWorldMapObjects.
	/// </summary>
	public void ShowWorldMapObjects()
	{
		VSWorldMapMain.instance.ui.panelMenu.SetActive(true);
		VSWorldMapMain.instance.missionNode.SetActive(true);
		EffectManager.m_EffectNodeGO.SetActive(true);
		FlyerManager.m_FlyerNodeGO.SetActive(true);
	}

	public void HideWorldMapObjects()
	{
		VSWorldMapMain.instance.ui.panelMenu.SetActive(false);
		VSWorldMapMain.instance.missionNode.SetActive(false);
		EffectManager.m_EffectNodeGO.SetActive(false);
		FlyerManager.m_FlyerNodeGO.SetActive(false);
	}

	public void OnClickFleet()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1f);
		GetComponent<MenuResizer>().Min();
		// The view-only flag is set before Load switches to the fleet scene.
		VSConfig.missionPrepareViewOnly = true;
		VSLoadingPanel.Load("VSFleet");
	}

	public void OnClickShop()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1f);
		GetComponent<MenuResizer>().Min();
		StartCoroutine(_ShowShopMsgBox());
	}

	private System.Collections.IEnumerator _ShowShopMsgBox()
	{
		yield return new UnityEngine.WaitForSeconds(0.2f);
		System.Collections.Generic.Dictionary<MB, MBCallback> callbacks = new System.Collections.Generic.Dictionary<MB, MBCallback>();
		callbacks.Add(MB.Ok, new MBCallback(ShowWorldMapObjects));
		UnityEngine.GameObject gameObject = ModalDialogCtrl.instance.Show("MessageBoxShop", callbacks, true);
		if (gameObject)
		{
			HideWorldMapObjects();
		}
		yield break;
	}

	public void OnClickQuit()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1f);
		GetComponent<MenuResizer>().Min();
		VSLoadingPanel.Load("VSMainMenu");
	}

	public void OnClickMoveTop()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1f);
		// 1 moves the camera up and -1 moves it down; camera moves leave the menu size unchanged.
		VSWorldMapCamera.instance.ButtonCtrlMove(1);
	}

	public void OnClickMoveDown()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick, 1f);
		VSWorldMapCamera.instance.ButtonCtrlMove(-1);
	}
}
