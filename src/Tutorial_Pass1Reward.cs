/*
 * Gives 7000 money once, guarded by a saved first-reward flag, when this object is enabled.
 */
using UnityEngine;

public class Tutorial_Pass1Reward : MonoBehaviour
{
	const int reward = 7000;

	void OnEnable()
	{
		if (!VSGameSetting.instance.getFirstReward) {
			VSGameSetting.instance.getFirstReward = true;
			VSWorldData.playerInfo.AddMoney(reward);
			VSGameSetting.Save();
		}
	}
}
