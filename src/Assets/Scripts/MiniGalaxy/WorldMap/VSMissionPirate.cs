/*
 * Shows this pirate only when its variant matches the map's and its prerequisite mission has
 * stars; then, outside hard mode, it opens the pirate-appearance dialog, which all instances show
 * at most once.
 */
using UnityEngine;

public class VSMissionPirate : MonoBehaviour {
	
	public int conditionMission = 0;
	public int showSub = 0;   //0通用,1a系列,2b系列
	
	public void Reload()
	{
		if (VSWorldMapMain.RandomMissionShowSub != showSub)
		{
			this.gameObject.SetActive(false);
			return;
		}
		
		// Zero or less means there is no prerequisite mission.
		if (conditionMission > 0)
		{
			if (VSWorldData.missionPass.GetStarCount(conditionMission, -1) == 0)
			{
				this.gameObject.SetActive(false);
				return;
			}
			else
			gameObject.SetActive(true);
		}
		else
			gameObject.SetActive(true);
		
		// showMB is static, so all pirates share one flag; it stays false if no dialog was found
		// or one is already open, letting a later Reload retry.
		if (!showMB && !VSConfig.isHard)
		{
			var results = VSDialog.Find(VSDialogCondition.WorldMapPirateAppear, -1);
			if (results != null && ModalDialogCtrl.instance.IsInShown("MessageBoxVSDialog") == false)
			{
				var msgBox = ModalDialogCtrl.instance.Show("MessageBoxVSDialog");
				msgBox.GetComponent<VSMsgBoxDialog>().Init(results, null);
				showMB = true;
			}
		}
	}
	
	void Start () {
		this.Reload();
	}
	
	private static bool showMB = false;
}
