/*
 * Calls the panel's light-click handler when enabled. Its dialog shows only when the tutorial
 * reward setting is "Human_Frigate".
 */
using UnityEngine;

public class Tutorial_ResearchArrowLight : DialogShowContiditon
{
	public VSResearchPanel panel;

	void OnEnable()
	{
		this.panel.OnClickLight();
	}

	public override bool IsShow()
	{
		if (VSConfig.tutorialRewardM1 == "Human_Frigate") {
			return true;
		}

		return false;
	}
}
