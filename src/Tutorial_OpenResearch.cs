/*
 * Calls OpenResearch on the world map menu panel each time this object is enabled.
 */
using UnityEngine;

public class Tutorial_OpenResearch : MonoBehaviour
{
	public VSWorldMapMenuPanel panel;

	void OnEnable()
	{
		this.panel.OpenResearch();
	}
}
