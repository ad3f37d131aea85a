/*
 * Main battle HUD, exposed through a static instance that is set in Awake and cleared in
 * OnDestroy. Init wires the player's build panel and the way buttons for both sides. Update
 * refreshes both HP bars and closes the build panel when a touch begins outside the UI.
 */
using UnityEngine;
using UnityEngine.UI;
class VSBattleUI : MonoBehaviour {
    public static VSBattleUI instance;
    void Awake() {
        instance = this;
    }

    void OnDestroy() {
        instance = null;
    }

    public VSBattleEndUI battleEndUI;
    public Image imageMyHpBar;
    public Image imageEnemyHpBar;

    public VSBattleWayButton[] buttonPlayer0Ways;
    public VSBattleWayButton[] buttonEnemy1Ways;
    public VSBattleBuildPanel buildPanlePlayer0;

    VSPlayerBuilding player0Building;

    public void Init(VSPlayerBuilding building, VSPlayerBuilding enemyBuilding) {
        buildPanlePlayer0.Init(building);
        // Both way-button arrays need at least five entries. Enemy way buttons get no panel.
        for (int i = 0; i < 5; i++) {
            buttonPlayer0Ways[i].Init(i, building, buildPanlePlayer0);
            buttonEnemy1Ways[i].Init(i, enemyBuilding, null);
        }

        player0Building = building;
    }

    void Update() {
        Unit unitMy = VSBattleMain.instance.unitBase[0];
        Unit unitEnemy = VSBattleMain.instance.unitBase[1];

        // The Unity object check skips a destroyed base. Fill is curHp / hp; for example, 30 / 120
        // gives 0.25.
        if (unitMy) imageMyHpBar.fillAmount = (float)unitMy.curHp / unitMy.hp;
        if (unitEnemy) imageEnemyHpBar.fillAmount = (float)unitEnemy.curHp / unitEnemy.hp;

        bool hide = false;

        if (Input.touches.Length > 0)
        {
            for (int i = 0; i < Input.touches.Length; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    // Touches that begin over a UI element are ignored, so tapping the panel's own
                    // buttons does not close it.
                    if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId)) continue;
                    hide = true;
                }
            }
        }

        if (hide) buildPanlePlayer0.Hide();
    }

}
