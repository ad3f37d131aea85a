/*
 * Fills the driver upgrade dialog for a source. It sets a localized title by type, then shows one
 * VSDriverItem per slot from the stored or newly created drivers info. Remaining children become
 * disabled items, and the two shell halves slide in from offsets over 0.6 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSMsgBoxDriverUp : MonoBehaviour
{
	public Transform panelDrivers;
	public Color[] qualityColor;
	public GameObject shellRight;
	public GameObject shellLeft;

	public Text textSourceName;
	public Text textBlueprintCount;

	VSGenericSource _source;

	public void Init(VSGenericSource source) {
		_source = source;

		// A Base source matches no branch and keeps the previous title.
		if (source.type == GenericType.Unit) {
			textSourceName.text = AlralioLocalization.GetCore("UnitAgent", source.genericName);
		} else if (source.type == GenericType.BaseSkill) {
			textSourceName.text = AlralioLocalization.GetCore("Skill", source.genericName);
		} else if (source.type == GenericType.Turret) {
			textSourceName.text = AlralioLocalization.GetCore("Unit", source.genericName);
		}

		VSDriversInfo driversInfo = VSWorldData.driver.GetOrNew(source.genericName, source.type == GenericType.Unit);

        int icnt = 0;
        // The slot count must not exceed panelDrivers' child count, or GetChild fails.
        foreach (VSDriverSlot slot in driversInfo.drivers) {
			panelDrivers.GetChild(icnt).gameObject.SetActive(true);
			panelDrivers.GetChild(icnt).GetComponent<VSDriverItem>().Init(source, slot, qualityColor, icnt);
            icnt++;
        }

		while(icnt < panelDrivers.childCount) {
            panelDrivers.GetChild(icnt).GetComponent<VSDriverItem>().InitDisable();
            panelDrivers.GetChild(icnt).gameObject.SetActive(true);
            icnt++;
        }

		VSAudioPlayer.PlayOneShot(VSAudio.UILoading);

		iTween.MoveFrom(shellLeft, iTween.Hash(
			"position", new Vector3(-86, 2, 0),
			"time", 0.6f, 
			"ignoretimescale", true,
			"islocal", true,
			"easetype", iTween.EaseType.easeInExpo
		));
		iTween.MoveFrom(shellRight, iTween.Hash(
			"position", new Vector3(78, 1, 0),
			"time", 0.6f, 
			"ignoretimescale", true,
			"islocal", true,
			"easetype", iTween.EaseType.easeInExpo
		));
	}

	/// <summary>
	/// Reads the blueprint count every frame, so changes made elsewhere show at once.
	/// </summary>
	void Update() {
		int blueprintCount = VSWorldData.reserach[_source.genericName];
		textBlueprintCount.text = blueprintCount.ToString();
	}
}
