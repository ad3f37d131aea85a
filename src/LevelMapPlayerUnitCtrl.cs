/*
 * Player version of the map unit controller. A left click picks the sector under the cursor as the
 * target, and the base Update then turns and moves the ship there.
 */
using UnityEngine;

public class LevelMapPlayerUnitCtrl : LevelMapUnitCtrl
{
	void _TouchCtrl()
	{
		// On Click
		if(Input.touchCount == 1)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				SectorPosition worldPos = SectorPosition.Get(Camera.main.ScreenToWorldPoint(Input.mousePosition));
				Move(worldPos);
			}
		}
	}
	void _MouseCtrl()
	{
		// On Click
		if(Input.GetMouseButtonDown(0))
		{
			SectorPosition worldPos = SectorPosition.Get(Camera.main.ScreenToWorldPoint(Input.mousePosition));
			Move(worldPos);
		}
	}
	public override void Update()
	{
		// Input is read before base.Update, so a click takes effect in the same frame.
		_MouseCtrl();
		base.Update();
	}
}
