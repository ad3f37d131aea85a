/*
 * Shows its dialog only when the tutorial reward setting is "Human_Guard". It calls the panel's
 * heavy-click handler when enabled.
 */
using UnityEngine;

public class Tutorial_ResearchArrowHeavy : DialogShowContiditon
{
	public VSResearchPanel panel;

	public override bool IsShow()
	{
		if (VSConfig.tutorialRewardM1 == "Human_Guard") {
			return true;
		}

		return false;
	}

	void OnEnable()
	{
		this.panel.OnClickHeavy();
	}
}
