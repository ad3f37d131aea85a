/*
 * Runs the daily sign-in box from a saved XML document whose root holds one element per signed
 * day, named "D" plus the date, with a viewVideo attribute once the video bonus is taken. Start
 * loads the document, checks whether today is signed, counts consecutive earlier signed days,
 * prunes old entries and saves. The streak picks the reward from VSConst.signMoney. Signing pays
 * it, doubled for VIP, and writes today's element, while the video reward pays it again once per
 * signed day. _Set redraws the labels and buttons every frame.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using Pathfinding;

using System.Xml;
using System;

using DG.Tweening;


public class VSMsgBoxSign : MonoBehaviour
{
	/// <summary>
	/// Static, so it holds the key of the most recently opened box; Start sets it before any sign
	/// or reward call uses it.
	/// </summary>
	private static string today = string.Empty;

	public GameObject imageSigned;
	public Text textSign;
	public Text textDesc;
	public Text textRemark;
	public Button buttonSign;
	public Button buttonVideo;

	private XmlDocument doc;
	
	bool isSigned;
	bool isViewVideo;
	int daySignCount;
	void Load()
	{
		
		doc = VSUtils.LoadFromSave("VSDailySign", "Root");
		
	}
	void Save()
	{
		VSUtils.SaveToSave(doc, "VSDailySign");
	}

	/// <summary>
	/// Looks up the element for the simulated network time shifted by dayOffset days; for example,
	/// -1 checks yesterday's "D"-prefixed key.
	/// </summary>
	bool _IsDaySigned(int dayOffset)
	{
		DateTime now = AlralioNetworkTime.simulateTime;
		string key1 = "D" + now.AddDays(dayOffset).ToString("yyyy-MM-dd");
		if (doc.ChildNodes[0].SelectSingleNode(key1) != null)
		{
			return true;
		}
		
		return false;
	}
	void Start()
	{
		// When network time is not in a good state, the modal is told to exit with Ok, though the
		// rest of Start still runs in this call.
		if (!AlralioNetworkTime.isStateOK)
		{
			if (ModalDialogCtrl.instance != null)
			{
				ModalDialogCtrl.instance.Exit(MB.Ok);
			}
		}
		
		buttonSign.onClick.AddListener(OnClickDailySign);
		buttonVideo.onClick.AddListener(OnClickViewVideo);
		
		Load();

		DateTime t = AlralioNetworkTime.simulateTime;
		

		
		today = "D" + t.ToString("yyyy-MM-dd");
		
		var todayNode = doc.ChildNodes[0].SelectSingleNode(today);
		if (todayNode != null)
		{
			isSigned = true;

			string v = ((XmlElement) todayNode).GetAttribute("viewVideo");
			if (v == "yes")
			{
				isViewVideo = true;
			}
		}

		
		List<XmlElement> removed = new List<XmlElement>();
		
		foreach (XmlNode node in doc.ChildNodes[0])
		{
			XmlElement ele = (XmlElement) node;
			// Substring(1) drops the "D" prefix before parsing; TimeSpan.Days truncates toward
			// zero, so only entries more than 31 whole days away from t are removed.
			int e = System.DateTime.Parse(ele.Name.Substring(1)).Subtract(t).Days;
			
			if (Mathf.Abs(e) > 31)
			{
				removed.Add(ele);
			}
		}

		// The streak counts consecutive signed days backward from yesterday, capped at 7, and
		// today's entry does not count; for example, signing yesterday and the day before but not
		// three days ago gives 2.
		daySignCount = 0;
		for (int i = 1; i <= 7; i++)
		{
			if (_IsDaySigned(-i))
			{
				daySignCount++;
			}
			else
			{
				break;
			}
		}
		
		// Removal waits until enumeration has ended, so the root's child list is not changed while
		// it is being walked.
		foreach (XmlElement node in removed)
		{
			doc.ChildNodes[0].RemoveChild(node);
		}
		
		Save();
		_Set();

		if (!VSWorldData.playerInfo.isVip)
		{
			AlralioAppTool.AutoAdsInit(null, null, null);
		}

	}

	void Update()
	{
		_Set();
	}

	void _Set()
	{
		if (VSWorldData.playerInfo.isVip)
		{
			textRemark.enabled = false;
		}
		else
		{
			textRemark.enabled = true;
		}

		int v = 0;
		// A streak beyond the table uses its last entry; for example, a 5-entry table with a
		// streak of 7 takes index 4.
		if (daySignCount >= VSConst.signMoney.Length)
		{
			v = VSConst.signMoney[VSConst.signMoney.Length - 1];
		}
		else
		{
			v = VSConst.signMoney[daySignCount];
		}
		

		if (daySignCount == 0)
		{
			if (VSWorldData.playerInfo.isVip)
				textDesc.text = AlralioLocalization.FormatUI("SignDesc0_Vip", daySignCount, v, v);
			else
				textDesc.text = AlralioLocalization.FormatUI("SignDesc0", daySignCount, v);
		}
		else
		{
			if (VSWorldData.playerInfo.isVip)
				textDesc.text = AlralioLocalization.FormatUI("SignDesc_Vip", daySignCount, v, v);
			else
				textDesc.text = AlralioLocalization.FormatUI("SignDesc", daySignCount, v);
		}


		if (isSigned)
		{
			imageSigned.SetActive(true);

			textSign.text = AlralioLocalization.GetUI("Signed");
			textSign.color = Color.green * 0.9f;
			buttonSign.interactable = false;

			buttonVideo.interactable = true;
			
			buttonSign.transform.GetChild(0).GetComponent<VSBreathLight>().enabled = false;
			buttonSign.transform.GetChild(0).GetComponent<Image>().color = Color.green;
		}
		else
		{
			textSign.text = AlralioLocalization.GetUI("Sign");
			imageSigned.SetActive(false);
			buttonSign.interactable = true;

			buttonVideo.interactable = false;
		}

		if (isViewVideo)
		{
			buttonVideo.interactable = false;
			buttonVideo.transform.GetChild(0).GetComponent<Image>().color = Color.green;
			buttonVideo.transform.GetChild(1).GetComponent<Image>().color = Color.green * 0.8f;
			buttonVideo.transform.GetChild(2).GetComponent<Text>().color = Color.green * 0.8f;
			buttonVideo.transform.GetChild(3).GetComponent<Text>().text = AlralioLocalization.FormatUI("SignVideo_Gotten", v);
		}
		else
		{
			if (isSigned)
			{
				buttonVideo.transform.GetChild(1).GetComponent<Image>().color = Color.yellow * 0.9f;
				buttonVideo.transform.GetChild(2).GetComponent<Text>().color = Color.yellow * 0.9f;
				buttonVideo.transform.GetChild(3).GetComponent<Text>().text = AlralioLocalization.GetUI("SignVideo");
				buttonVideo.transform.GetChild(0).GetComponent<VSBreathLight>().enabled = true;
			}
			else
			{
				buttonVideo.transform.GetChild(1).GetComponent<Image>().color = Color.yellow * 0.6f;
				buttonVideo.transform.GetChild(2).GetComponent<Text>().color = Color.yellow * 0.6f;
				buttonVideo.transform.GetChild(3).GetComponent<Text>().text = string.Empty;
				
			}
		}
	}

	/// <summary>
	/// VIP players are paid directly. Others register a completion callback through the ads init
	/// and then show the video, and the reward arrives only through that callback.
	/// </summary>
	public void OnClickViewVideo()
	{
		if (VSWorldData.playerInfo.isVip)
		{
			GetVideoReward();
		}
		else
		{
			AlralioAppTool.AutoAdsInit((type, amount) =>
			{
				GetVideoReward();
			}, null, null);
			AlralioAppTool.AutoAdsShowVideo();
		}
	}
	
	public void OnClickDailySign()
	{
		if (isSigned)
		{
			return;
		}
		
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);


		int v = 0;
		
		if (daySignCount >= VSConst.signMoney.Length)
		{
			v = VSConst.signMoney[VSConst.signMoney.Length - 1];
		}
		else
		{
			v = VSConst.signMoney[daySignCount];
		}

		if (VSWorldData.playerInfo.isVip)
		{
			v *= 2;
		}
		
		VSWorldData.playerInfo.AddMoney(v);

		isSigned = true;

		// Today's element starts without a viewVideo attribute; GetVideoReward needs this element
		// to exist before it pays.
		var todayNode = doc.CreateElement(today);
		doc.ChildNodes[0].AppendChild(todayNode);
		Save();
		
		isSigned = true;
	}

	/// <summary>
	/// Pays the same streak amount as signing, without the VIP doubling. Before today is signed no
	/// element exists, so nothing is paid or saved.
	/// </summary>
	public void GetVideoReward()
	{
		if (isViewVideo)
		{
			return;
		}
		
		VSAudioPlayer.PlayOneShot(VSAudio.UIButtonClick);

		int v = 0;
		if (daySignCount >= VSConst.signMoney.Length)
		{
			v = VSConst.signMoney[VSConst.signMoney.Length - 1];
		}
		else
		{
			v = VSConst.signMoney[daySignCount];
		}
		
		var todayNode = doc.ChildNodes[0].SelectSingleNode(today);
		if (todayNode != null)
		{
			VSWorldData.playerInfo.AddMoney(v); 
			isViewVideo = true;
			
			((XmlElement) todayNode).SetAttribute("viewVideo", "yes");
			Save();
		}
	}
}
