/*
 * Holds the base show button and forwards Init so it subscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSBaseShowPanel : MonoBehaviour
{
    public VSBaseShowButton buttonTurretShow;

    private bool isPlayer0;

    public void Init()
    {
        buttonTurretShow.Init();
    }
}
