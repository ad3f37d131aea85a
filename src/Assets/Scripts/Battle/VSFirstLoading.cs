/*
 * Boot scene controller. Awake initializes time, localization, common state, audio and fonts.
 * Start either shows the story intro and then loads the tutorial battle, or starts loading the
 * main menu with activation held back. Update polls the pending load through preloadMapState and
 * drives the progress text, the bar and the background alpha.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class VSFirstLoading : MonoBehaviour
{
	public Image imageProgressBar;
	public Text textProgress;
	public Image imageBG;

	AsyncOperation m_Async;
	AsyncOperation m_AsyncMap;
	
	void Awake ()
	{
		AlralioNetworkTime.Init ();
		AlralioLocalization.sceneName = SceneManager.GetActiveScene ().name;
		Common.gameState = GameState.FleetPrepare;
		Common.Init ();

		VSAudioPlayer.Init ();

		AlralioFontLocalizeMgr.Init ();
	}

	void Start ()
	{
		if (VSGameSetting.instance.firstPlay) {
			VSAudioPlayer.StopBGM ();

			Dictionary<MB, MBCallback> dict = new Dictionary<MB, MBCallback> ();
			// The tutorial battle load waits until the story box is confirmed.
			dict.Add (MB.Ok, () => {
				StartCoroutine (LoadSceneBattle ());
			});
			GameObject go = ModalDialogCtrl.instance.Show ("MessageBoxStory", dict, true);
			go.GetComponent<VSMsgBoxStory> ().Init ("S0");
		} else {
			VSAudioPlayer.PlayBGM (5, true);
			StartCoroutine (LoadSceneMenu ());
		}
	}

	IEnumerator LoadSceneBattle ()
	{
		VSMissionDefine.missionData.CreateTutorial ();

		VSConfig.isHard = false;
		VSConfig.tutorialBattle = true;
		VSConfig.missionSelect = 0;

		m_Async = SceneManager.LoadSceneAsync ("VSBattle");
		VSLoadingPanel.Show (m_Async);
		yield return m_Async;
	}

	IEnumerator LoadSceneMap ()
	{
		m_AsyncMap = SceneManager.LoadSceneAsync ("VSWorldMap", LoadSceneMode.Additive);
		m_AsyncMap.allowSceneActivation = false;
		preloadMapState = 1;
		yield return m_AsyncMap;
	}

	IEnumerator LoadSceneMenu ()
	{
		m_Async = SceneManager.LoadSceneAsync ("VSMainMenu");
		m_Async.allowSceneActivation = false;
		preloadMapState = 2;
		yield return m_Async;
	}

	// 预加载“关卡地图”
	int preloadMapState = 0;

	// Update is called once per frame
	void Update ()
	{
		if (preloadMapState == 1) {
			// Once the additive map load passes 0.89, VSMainMenu is loaded in single mode.
			if (m_AsyncMap.progress > 0.89f) {
				SceneManager.LoadScene ("VSMainMenu");
			} else {
				float val = m_AsyncMap.progress / 0.89f;
				textProgress.text = (val * 100f).ToString ("f0") + "%";
				imageProgressBar.fillAmount = val;
				imageBG.color = VSUtils.Alpha (imageBG.color, val);
			}
		} else if (preloadMapState == 2) {
			// With activation held back, Unity stops progress at 0.9, so passing 0.89 marks a
			// finished load.
			if (m_Async.progress > 0.89f) {
				// 允许切换场景，切换完成之后，这块不会再执行
				m_Async.allowSceneActivation = true;
			} else {
				// Maps load progress onto the last 30% of the bar: a progress of 0.445 gives 0.5 *
				// 0.3 + 0.7 = 0.85, shown as 85%.
				float val = m_Async.progress / 0.89f * 0.3f + 0.7f;
				if (m_Async.progress > 0.89f) {
					val = 1;
				}
				textProgress.text = (val * 100f).ToString ("f0") + "%";
				imageProgressBar.fillAmount = val;
				imageBG.color = VSUtils.Alpha (imageBG.color, val);
			}
		}
	}

}
