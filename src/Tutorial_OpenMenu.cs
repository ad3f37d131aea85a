/*
 * Calls the world map menu's show handler each time this object is enabled.
 */
using UnityEngine;

public class Tutorial_OpenMenu : MonoBehaviour
{
	public VSWorldMapMenuPanel panel;

	void OnEnable()
	{
		this.panel.OnClickMenuShow();
	}
}
