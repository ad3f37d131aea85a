/*
 * A button that shows, in a fixed-width popup at its own position, the localized description of
 * the last unit passed to Show. Show must run before a click for the text to be set.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSUnitDescIcon : MonoBehaviour
{
    private string infoStr;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void Show(Unit unit)
    {
        infoStr = AlralioLocalization.GetCore("UnitDesc", unit.unitName);
    }

    public void OnClick()
    {
        AlralioPopupFixWidthWindow.ShowMsg(infoStr, transform.position);
    }
}
