/*
 * Calls the research panel's heavy-click handler each time this object is enabled.
 */
using UnityEngine;

public class Tutorial_LockResearch : MonoBehaviour
{
	public VSResearchPanel panel;

	void OnEnable()
	{
		this.panel.OnClickHeavy();
	}
}
