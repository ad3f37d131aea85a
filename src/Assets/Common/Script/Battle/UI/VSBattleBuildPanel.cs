/*
 * Popup that lets the player pick which unit a building produces on one way and adjust or cancel
 * that build. Init hides spare unit buttons and wires the rest, plus the four action buttons, to
 * the building. Show opens the popup for a way and starts a 12-second auto-hide timer, which
 * ResetShowTimer restarts. Each frame Update restyles the unit buttons from the building's state
 * for curWay.
 */
using UnityEngine;
using UnityEngine.UI;
class VSBattleBuildPanel : MonoBehaviour {
    public VSBattleUnitButton[] btnUnit;
    public VSBattleBuildButton btnPointInc;
    public VSBattleBuildButton btnPointDec;
    public VSBattleBuildButton btnCancel;
    public VSBattleBuildButton btnOtherCancel;

    public Sprite spriteFrame;
    public Sprite spriteFrameNoPoint;
    public Sprite spriteFrameInBuilding;

    public float showTimer;

    [HideInInspector]
    public int curWay;

    VSPlayerBuilding building;
    int unitBtnCount;
    /// <summary>
    /// Tracks whether the panel is closed, so Show only starts the slide-in animation when it is
    /// actually hidden.
    /// </summary>
    public bool hide = true;

    public void Show(int way) {
        if (hide) GetComponent<VSBattleBuildPanelResizer>().Show();

        showTimer = 12.0f;
        curWay = way;
        hide = false;
    }

    public void ResetShowTimer() {
        showTimer = 12.0f;
    }

    public void Hide() {
        // Zeroing the timer stops Update from counting down and calling Hide again.
        showTimer = 0;
        GetComponent<VSBattleBuildPanelResizer>().Hide();
        hide = true;
    }

    public void Init(VSPlayerBuilding building) {
        this.building = building;
        this.unitBtnCount = building.unitInfos.Count;

        // Buttons beyond the building's unit count are deactivated. btnUnit needs at least
        // unitInfos.Count entries.
        for (int i = unitBtnCount; i < btnUnit.Length; i++) {
            btnUnit[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < unitBtnCount; i++) {
            btnUnit[i].InitUnitSelect(building, this, i);
        }
        btnPointInc.Init(building, this);
        btnPointDec.Init(building, this);
        btnCancel.Init(building, this);
        btnOtherCancel.Init(building, this);
    }

    void Update() {

        if (showTimer > 0) {
            showTimer -= Time.deltaTime;
            if (showTimer < 0) Hide();
        }
        for (int i = 0; i < unitBtnCount; i++) {
            // The unit currently being built on this way is shown in cyan and cannot be clicked
            // again.
            if (building.curBuild[curWay] == i) {
                btnUnit[i].GetComponent<Button>().interactable = false;
                btnUnit[i].imageMask.color = VSUtils.Alpha(Color.cyan, 0.7f);
                btnUnit[i].GetComponent<Image>().sprite = spriteFrameInBuilding;
                btnUnit[i].SetPointColor(false, Color.yellow);
            }
            else {
                btnUnit[i].GetComponent<Button>().interactable = true;

                btnUnit[i].imageMask.color = VSUtils.Alpha(Color.gray, 0.5f);

                // Other units stay clickable. The frame and point color show whether CanBuild
                // allows them now: cyan if yes, dim red if not.
                if (building.CanBuild(curWay, i)) {
                    btnUnit[i].GetComponent<Image>().sprite = spriteFrame;
                    btnUnit[i].SetPointColor(true, Color.cyan);
                }
                else {
                    btnUnit[i].GetComponent<Image>().sprite = spriteFrameNoPoint;
                    btnUnit[i].SetPointColor(true, Color.red * 0.9f);
                }
            }
        }
    }
}
