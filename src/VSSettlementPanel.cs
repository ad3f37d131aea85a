using UnityEngine;
using UnityEngine.UI;

using VSSD = VSSettlementData;

/// <summary>
/// Fills a table of settlement records and collects their money. Init shows the mission section
/// when the panel is opened from a mission, keeps the icon for a rebattle, fills the rows, hides
/// the first collect button for VIP players and shows a network message when network time is in
/// error. Both collect buttons check that there is money, then call CollectMoney and refill the
/// rows. The second passes 2, after a rewarded video for non-VIP players.
/// </summary>
public class VSSettlementPanel : MonoBehaviour
{
	public GameObject panelMission;
	public GameObject panelMenu;
	public Transform nodeTable;
	public Button buttonCollect;
	public Button buttonCollect2;

	VSMissionIcon _missionIcon;

	void Awake()
	{
		// Wired in Awake, so each button is bound before Init runs.
		this.buttonCollect.onClick.AddListener(this.OnClickCollect);
		this.buttonCollect2.onClick.AddListener(this.OnClickCollect2);
	}

	public void Init(bool openInMission, VSMissionIcon missionIcon = null)
	{
		if (openInMission)
		{
			this.panelMission.SetActive(true);
			this._missionIcon = missionIcon;
		}
		else
		{
			this.panelMission.SetActive(false);
		}


		this._Set();


		if (!VSWorldData.playerInfo.isVip) {
		} else {
			this.buttonCollect.gameObject.SetActive(false);
		}


		if (AlralioNetworkTime.status == AlralioNetworkTime.Status.Error) {
			AlralioAppTool.systemUtils.ShowMessage(AlralioLocalization.GetUI("NetworkError"));
		}
	}

	void _Set()
	{
		int i = 0;
		for (int j = 0; j < this.nodeTable.childCount; j++)
		{
			// Only children whose names start with "Record" count as rows. Children Header,
			// Record0 and Record1 map to settlements[0] and [1]. Each such row needs a matching
			// settlement entry.
			if (this.nodeTable.GetChild(j).name.StartsWith("Record"))
			{
				Transform node = this.nodeTable.GetChild(j);
				VSSD.Settle record = VSWorldData.settlement.settlements[i];


				// An inactive record shows an empty row with its image hidden.
				if (!VSWorldData.settlement.settlements[i].isOn)
				{
					node.Find("Image").gameObject.SetActive(false);
					node.Find("Name").GetComponent<Text>().text = string.Empty;
					node.Find("Production").GetComponent<Text>().text = string.Empty;
					node.Find("Amount").GetComponent<Text>().text = string.Empty;
				}
				else
				{
					node.Find("Image").gameObject.SetActive(true);
					node.Find("Name").GetComponent<Text>().text = AlralioLocalization.GetScene("M" + record.missionId);
					node.Find("Production").GetComponent<Text>().text = record.moneyAdd + AlralioLocalization.GetUI("Settlement_Production");
					// The amount gets the max label appended when the record reports IsMax.
					node.Find("Amount").GetComponent<Text>().text = record.money + AlralioLocalization.GetUI("Settlement_Amount") + (record.IsMax() ? AlralioLocalization.GetUI("Settlement_AmountMax") : string.Empty);
				}

				i += 1;
			}
		}
	}

	void GetVideoReward()
	{
		// Passes 2, where the plain collect button passes 1.
		VSWorldData.settlement.CollectMoney(2);
		this._Set();
	}


	// Mission 内再战
	public void OnClickRebattle()
	{
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);


		if (ModalDialogCtrl.instance != null) {
			// Closes the current modal before the mission icon opens battle info.
			ModalDialogCtrl.instance.Exit(MB.Ok);
		}

		// This needs an icon that was passed to Init with openInMission true.
		_missionIcon.ShowBattleInfo();
	}

	public void OnClickCollect()
	{
		// With nothing to collect, it plays the error sound and changes nothing.
		if (!VSWorldData.settlement.HasMoneyAmount()) {
			VSAudioPlayer.PlayOneShot(VSAudio.UIError);
			return;
		}



		VSAudioPlayer.PlayOneShot(VSAudio.UIGetItem);


		VSWorldData.settlement.CollectMoney(1);
		this._Set();
	}

	public void OnClickCollect2()
	{
		if (!VSWorldData.settlement.HasMoneyAmount()) {
			VSAudioPlayer.PlayOneShot(VSAudio.UIError);
			return;
		}



		VSAudioPlayer.PlayOneShot(VSAudio.UIGetItem);


		if (!VSWorldData.playerInfo.isVip) {
			// The reward callback is registered before the video is shown. It ignores the reported
			// type and amount and grants the reward through GetVideoReward.
			AlralioAppTool.AutoAdsInit(
				(string type, int amount) => {
					this.GetVideoReward();
				},
				null,
				null,
				null
			);
			AlralioAppTool.AutoAdsShowVideo();
		} else {
			// VIP players get the same reward without a video.
			this.GetVideoReward();
		}


	}
}
