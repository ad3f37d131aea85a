/*
 * Shows fuel as current/max every frame; the recovery countdown is blank once fuel reaches the
 * maximum, and the fill image follows the recovery rate.
 */
using UnityEngine;

public class VSWorldMapStatePanel : MonoBehaviour
{
	public UnityEngine.UI.Text textFuel;

	public UnityEngine.UI.Text textFuelRecover;

	public UnityEngine.UI.Image imageFuelRecoverProcess;

	private void Update ()
	{
		textFuel.text = VSWorldData.playerInfo.fuel + "/" + VSWorldData.playerInfo.maxFuel;
		if (VSWorldData.playerInfo.fuel >= VSWorldData.playerInfo.maxFuel)
		{
			textFuelRecover.text = string.Empty;
		}
		else
		{
			textFuelRecover.text = AlralioLocalization.FormatUI<string>("FuelRecover", VSWorldData.playerInfo.GetFuelAddLeftTime());
		}
		imageFuelRecoverProcess.fillAmount = VSWorldData.playerInfo.GetFuelAddLeftRate();
	}
}
