/*
 * Sends the fleet to the sector under the cursor on each right-click; Init must supply the
 * FleetCtrl before the first click.
 */
using UnityEngine;

public class VSWorldMapFleetUICtrl : MonoBehaviour
{
	private FleetCtrl m_FleetCtrl;

	private void Update()
	{
		if (Input.GetMouseButtonDown(1))
		{
			SectorPosition sectorPosition = SectorPosition.Get((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition));
			this.m_FleetCtrl.MoveTo(sectorPosition);
		}
	}

	public void Init(FleetCtrl ctrl)
	{
		this.m_FleetCtrl = ctrl;
	}
}
