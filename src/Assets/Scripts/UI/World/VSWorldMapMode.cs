/*
 * Shows the localized name of the current difficulty and refreshes it every frame.
 */
using UnityEngine;

public class VSWorldMapMode : MonoBehaviour
{
    public UnityEngine.UI.Text textMode;

    void Update ()
	{
        textMode.text = VSConfig.IsHard() ? AlralioLocalization.GetUI("HardMode") : AlralioLocalization.GetUI("NormalMode");
	}
}
