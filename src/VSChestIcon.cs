/*
 * Turns a tap on a mission's chest icon into the chest dialog: Init stores the mission, and a
 * short, still press opens the dialog, hides the world map objects, and passes the chest panel a
 * callback that marks the chest opened, hides this icon and saves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VSChestIcon : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public VSWorldMapMenuPanel panel;

	private bool clickStart;

	private float clickTimer;

	private int _missionId;

	private bool _isHardMode;

	public void Init(int missionId, bool isHardMode)
	{
		_isHardMode = isHardMode;
		_missionId = missionId;
	}

	public void OnPointerDown(PointerEventData data)
	{
		clickStart = true;
		clickTimer = 0f;
	}

	public void OnPointerUp(PointerEventData data)
	{
		string name = base.transform.parent.name;
		if (clickTimer > 0.5f)
		{
			return;
		}
		// A squared distance above 9 means the pointer moved more than 3 units since the press, so
		// drags do nothing.
		if ((data.position - data.pressPosition).sqrMagnitude > 9f)
		{
			return;
		}
		System.Collections.Generic.Dictionary<MB, MBCallback> callbacks = new System.Collections.Generic.Dictionary<MB, MBCallback>();
		// Pressing Ok brings the map objects back.
		callbacks.Add(MB.Ok, new MBCallback(panel.ShowWorldMapObjects));
		GameObject gameObject = ModalDialogCtrl.instance.Show("MessageBoxChest", callbacks, true);
		panel.HideWorldMapObjects();
		gameObject.GetComponent<VSChestPanel>().InitMission(delegate()
		{
			VSWorldData.missionPass.SetChestOpened(_missionId, -1);
			base.gameObject.SetActive(false);
			VSWorldData.missionPass.Save();
		}, _missionId);
	}
}
