/*
 * Holds the world-map panels and hides the loading and mode-switch panels at start. On a mode
 * switch it activates the switch panel, after first showing the hard-mode story once with BGM
 * paused.
 */
using UnityEngine;

public class VSWorldMapUI : MonoBehaviour
{
	public UnityEngine.GameObject panelMenu;
	public UnityEngine.GameObject panelLoading;
	public UnityEngine.GameObject panelSwitchHardMode;
	public UnityEngine.GameObject panelMask;
	public VSSettlementButton buttonSettlement;

	private void Start()
	{
		panelLoading.SetActive(false);
		panelSwitchHardMode.SetActive(false);
	}

	public void ShowSwitchHardMode()
	{
		// The story is marked as played before the dialog opens, so it appears only on the first
		// entry into hard mode; its Ok callback resumes the BGM.
		if (VSConfig.isHard && !VSWorldData.dialogPlay.IsStoryPlayed("HardModeEnter"))
		{
			System.Collections.Generic.Dictionary<MB, MBCallback> callbacks = new System.Collections.Generic.Dictionary<MB, MBCallback>();
			callbacks.Add(MB.Ok, new MBCallback(delegate()
			{
				VSAudioPlayer.UnpauseBGM();
			}));
			VSWorldData.dialogPlay.AddStoryPlay("HardModeEnter");
			UnityEngine.GameObject gameObject = ModalDialogCtrl.instance.Show("MessageBoxStory", callbacks, true);
			gameObject.GetComponent<VSMsgBoxStory>().Init("HardModeEnter");
			VSAudioPlayer.PauseBGM();
		}
		panelSwitchHardMode.SetActive(true);
	}
}
