/*
 * Runs the random driver roll dialog. Init draws a driver for the source and fills in its name,
 * quality colour, description and icons. It then animates a 0.75 s progress fill, after which
 * _EndShow swaps to the result panel and reveals the give-up and install buttons. Install writes
 * the driver into the given slot at level 1, saves the driver data and closes the modal. Give up
 * may first ask for confirmation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class VSMsgBoxDriverRandom : MonoBehaviour
{
	public GameObject panelInRandom;
	public GameObject panelEndRandom;
	public Image iconDriver;
	public Text textName;
	public Text textDesc;
	public Image imageProgress;
	public Button buttonGivpUp;
	public Button buttonInstall;
	public Image iconQuality;

	VSGenericSource _source;
	VSDriverSlot _driverSlot;
	VSDriver _driver;

	void Awake() {
		buttonGivpUp.onClick.AddListener(OnClickGiveUp);
		buttonInstall.onClick.AddListener(OnClickInstall);
	}

	public void Init(VSGenericSource source, VSDriverSlot driverSlot, Color[] qualityColor) {
		_source = source;
		_driverSlot = driverSlot;

		panelInRandom.SetActive(true);
		panelEndRandom.SetActive(false);
		buttonGivpUp.gameObject.SetActive(false);
		buttonInstall.gameObject.SetActive(false);

		// The rolled driver is kept until the player installs or gives it up.
		_driver = VSDriverDefine.RandomDriver(source);

		// The localization key uses the first two '_' segments, so "A_B_3" looks up "A_B". The
		// name must have at least two segments.
		string[] driver = _driver.name.Split('_');


		textName.text = AlralioLocalization.GetCore("Driver", driver[0] + "_" + driver[1]);
		// qualityColor is indexed by quality, so the array needs an entry for every quality the
		// roll can produce.
		textName.color = qualityColor[_driver.quality];
		textDesc.text = _driver.GetDesc(1);

		string file = "GUI/DriverIcon/q" + _driver.quality;
		iconQuality.sprite = Resources.Load<Sprite>(file);

		file = "GUI/DriverIcon/" + _driver.icon;
		iconDriver.sprite = Resources.Load<Sprite>(file);

		VSAudioPlayer.PlayOneShot(VSAudio.UIDriverBuild);

		// The buttons stay hidden until _EndShow, so no choice can be made while the progress bar
		// fills.
		imageProgress.fillAmount = 0;
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f, 
			"time", 0.75f, 
			"ignoretimescale", true,
			"onupdate", "_OnUpdate", 
			"oncomplete", "_EndShow"
		));
	}

	void OnClickGiveUp() {
		// The first give-up ever shows a one-time confirmation. The flag is set and saved
		// whichever answer is chosen, so the message never repeats. After that, quality 2 and
		// above asks with the HQ message, and lower quality closes at once.
		if (VSGameSetting.instance.driverGiveupMsgShown == false) {
			VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
			Dictionary<MB, MBCallback> dict = new Dictionary<MB, MBCallback>();
			dict.Add(MB.Yes, () => {
				VSAudioPlayer.PlayOneShot(VSAudio.UIDriverGiveUp);
				if (ModalDialogCtrl.instance != null)
					ModalDialogCtrl.instance.Exit(MB.Ok);
			});
			dict.Add(MB.No, () => {
				VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
			});

			GameObject obj = ModalDialogCtrl.instance.Show("MessageBoxYesNo", dict, true);
			if (obj) {
				VSMsgBoxYesNo msgBox = obj.GetComponent<VSMsgBoxYesNo>();
				msgBox.textMsg.text = AlralioLocalization.GetUI("DriverGiveupMsg_First");
				msgBox.textYes.text = AlralioLocalization.GetUI("ButtonGiveup");
				msgBox.textNo.text = AlralioLocalization.GetUI("ButtonCancel");
				msgBox.textYes.GetComponent<AlralioTextLocalize>().enabled = false;
				msgBox.textNo.GetComponent<AlralioTextLocalize>().enabled = false;
			}
			VSGameSetting.instance.driverGiveupMsgShown = true;
			VSGameSetting.Save();
		} else {
			if (_driver.quality >= 2) {
				VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
				Dictionary<MB, MBCallback> dict = new Dictionary<MB, MBCallback>();
				dict.Add(MB.Yes, () => {
					VSAudioPlayer.PlayOneShot(VSAudio.UIDriverGiveUp);
					if (ModalDialogCtrl.instance != null)
						ModalDialogCtrl.instance.Exit(MB.Ok);
				});
				dict.Add(MB.No, () => {
					VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);
				});

				GameObject obj = ModalDialogCtrl.instance.Show("MessageBoxYesNo", dict, true);
				if (obj) {
					VSMsgBoxYesNo msgBox = obj.GetComponent<VSMsgBoxYesNo>();
					msgBox.textMsg.text = AlralioLocalization.GetUI("DriverGiveupMsg_HQ");
					msgBox.textYes.text = AlralioLocalization.GetUI("ButtonGiveup");
					msgBox.textNo.text = AlralioLocalization.GetUI("ButtonCancel");
					msgBox.textYes.GetComponent<AlralioTextLocalize>().enabled = false;
					msgBox.textNo.GetComponent<AlralioTextLocalize>().enabled = false;
				}
			} else {
				VSAudioPlayer.PlayOneShot(VSAudio.UIDriverGiveUp);
				if (ModalDialogCtrl.instance != null)
					ModalDialogCtrl.instance.Exit(MB.Ok);
			}
		}
	}

	void OnClickInstall() {
		_driverSlot.state = VSUnitDriverSlotState.Installed;
		_driverSlot.level = 1;
		_driverSlot.driverName = _driver.name;

		// The slot fields change in memory first. Save then persists them before the modal exits.
		VSWorldData.driver.Save();

		VSAudioPlayer.PlayOneShot(VSAudio.UIDriverInstall);

		if (ModalDialogCtrl.instance != null)
			ModalDialogCtrl.instance.Exit(MB.Ok);
	}

	/// <summary>
	/// Receives the tween value from 0 to 1 as the progress fill.
	/// </summary>
	void _OnUpdate(float value) {
		imageProgress.fillAmount = value;
	}

	void _EndShow() {
		panelInRandom.SetActive(false);
		panelEndRandom.SetActive(true);
		buttonGivpUp.gameObject.SetActive(true);
		buttonInstall.gameObject.SetActive(true);
	}
}
