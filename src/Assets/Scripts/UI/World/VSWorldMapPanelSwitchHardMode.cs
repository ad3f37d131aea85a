/*
 * Plays the mode-switch banner. On enable it starts fully opaque, fades to zero over one second
 * after a half-second delay, and then deactivates itself. In the same step it reapplies
 * difficulty, moves the camera to start, resets player units and reloads the map.
 */
using UnityEngine;

public class VSWorldMapPanelSwitchHardMode : MonoBehaviour
{
	public UnityEngine.UI.Text textTitle;

	private void OnEnable()
	{
		GetComponent<UnityEngine.CanvasGroup>().alpha = 1f;
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			1f,
			"to",
			0f,
			"time",
			1f,
			"delay",
			0.5f,
			"onupdate",
			"_OnUpdate",
			"oncomplete",
			"_OnComplete"
		}));
		VSMissionDefine.SetDiffcult();
		VSWorldMapCamera.instance.MoveToStart();
		VSWorldMapMain.instance.playerUnitHelper.Reset();
		VSWorldMapMain.instance.Reload();
		if (VSConfig.IsHard())
		{
			textTitle.text = AlralioLocalization.GetUI("EnterHardMode");
		}
		else
		{
			textTitle.text = AlralioLocalization.GetUI("EnterNormalMode");
		}
	}

	private void _OnUpdate(float value)
	{
		GetComponent<UnityEngine.CanvasGroup>().alpha = value;
	}

	private void _OnComplete()
	{
		base.gameObject.SetActive(false);
	}
}
