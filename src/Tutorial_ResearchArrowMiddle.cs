/*
 * Calls the panel's middle-click handler when enabled. Its dialog shows only when the tutorial
 * reward setting is "Human_Cruiser".
 */
using UnityEngine;

public class Tutorial_ResearchArrowMiddle : DialogShowContiditon
{
	public VSResearchPanel panel;

	void OnEnable()
	{
		this.panel.OnClickMiddle();
	}

	public override bool IsShow()
	{
		if (VSConfig.tutorialRewardM1 == "Human_Cruiser") {
			return true;
		}

		return false;
	}
}
