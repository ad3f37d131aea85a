/*
 * Handles one of four build actions on a VSPlayerBuilding, selected by buttonType. Each action
 * applies to the panel's current way. A click runs the action and then hides the panel. Every
 * frame the button's interactable state is refreshed from the matching Can* check. Init, called by
 * VSBattleBuildPanel.Init, must run before the first Update or click, since building and panel are
 * unset until then.
 */
using UnityEngine;
using UnityEngine.UI;

class VSBattleBuildButton : MonoBehaviour {
    public enum Type {
        PointInc,
        PointDec,
        Cancel,
        CancelOther
    }

    public Type buttonType;


    VSPlayerBuilding building;
    VSBattleBuildPanel panel;

    public void Init(VSPlayerBuilding building, VSBattleBuildPanel panel) {
        this.building = building;
        this.panel = panel;
    }

    void Start() {
        // Registers the click listener in code, so the prefab needs no onClick wiring.
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void OnClick() {
        if (buttonType == Type.PointInc) {
            building.PointInc(panel.curWay);
        }
        else if (buttonType == Type.PointDec) {
            building.PointDec(panel.curWay);
        }
        else if (buttonType == Type.Cancel) {
            building.BuildCancel(panel.curWay);
        }
        else if (buttonType == Type.CancelOther) {
            building.OtherBuildCancel(panel.curWay);
        }
        // Hides the panel after any action, including when no action matched buttonType.
        panel.Hide();
    }

    void Update() {

        if (buttonType == Type.PointInc) {
            GetComponent<Button>().interactable = building.CanPointInc(panel.curWay);
        }
        else if (buttonType == Type.PointDec) {
            GetComponent<Button>().interactable = building.CanPointDec(panel.curWay);
        }
        else if (buttonType == Type.Cancel) {
            GetComponent<Button>().interactable = building.CanBuildCancel(panel.curWay);
        }
        else if (buttonType == Type.CancelOther) {
            GetComponent<Button>().interactable = building.CanOtherBuildCancel(panel.curWay);
        }
    }

}
