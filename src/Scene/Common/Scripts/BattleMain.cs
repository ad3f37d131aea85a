/*
 * Runs one battle scene. Awake sets this as the shared instance and creates the player unit with
 * its controller and UI, and Start picks the level logic. Each unpaused frame then asks that logic
 * for a win or a loss. The first win or loss starts a coroutine that lets the logic react, waits
 * three seconds, updates map data and loads the LevelMap scene. The class also tracks battle
 * rewards and fades a timed message text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattleMain : MonoBehaviour {
    public PlayerUnit playerUnit;
    public BattleMsgShow msgShow;
    public List<ItemData> ItemsCollected = new List<ItemData>();
    public BattlePlayerCtrl playerCtrl;
    public LevelLogic levelLogic;
    public BattleUI ui;

    static BattleMain m_Instance;
    public static BattleMain instance
    {
        get { return m_Instance; }
    }

    public Text msgText;
    float m_MsgTimer;
    bool m_BattleEnd = false;
    /// <summary>
    /// Shows a localized message for three seconds; Update fades its alpha over the last second and
    /// then clears the text.
    /// </summary>
    public void ShowMsg(string msgKey, float r = 1, float g = 1, float b = 1)
    {
        msgText.text = Lang.Get("BattleMsg", msgKey);
        m_MsgTimer = 3;
        msgText.color = new Color(r, g, b, 1);
    }

    AsyncOperation m_Async;

    public bool showWaveMsg = true;

    private void Awake()
    {
        m_Instance = this;
        Common.Init();
        Common.gameState = GameState.Sector;
        Camera.main.orthographicSize = 540.0f;
        playerUnit = UnitManager.CreatePlayerUnit(PlayerData.playerInfo.currentUnitId);
        playerCtrl = playerUnit.gameObject.AddComponent<BattlePlayerCtrl>();
        ui = gameObject.AddComponent<BattleUI>();
    }

    private void Start()
    {
        BattleReward.Begin();

        // Only level map units get level-specific logic; any other unit type, or no unit at all,
        // gets the pirate logic.
        if ( GobalVar.battleMapUnit != null && GobalVar.battleMapUnit.type == MapUnitsData.Type.Level)
        {
            levelLogic = LevelLogic.Create(GobalVar.battleMapUnit.levelId);
        }else
        {
            levelLogic = new LevelLogic_Pirate();
        }
        levelLogic.OnStart(playerUnit);
    }

    void Update()
    {
        if (Common.pause)
        {
            return;
        }

        // m_BattleEnd makes sure the end coroutine starts only once; a win is checked before a
        // loss, and logic updates stop after either.
        if (m_BattleEnd == false)
        {
            if (levelLogic.IsWin())
            {
                m_BattleEnd = true;
                StartCoroutine(DelayQuitWin());
            }
            else if (levelLogic.IsLose())
            {
                m_BattleEnd = true;
                StartCoroutine(DelayQuitLose());
            }
            else
            {
                levelLogic.OnUpdate();
            }
        }

        BattleReward.OnUpdate(ui.dropInfoText);

        if (m_MsgTimer > 0)
        {
            m_MsgTimer -= Time.deltaTime;
            if (m_MsgTimer < 1)
            {
                // Alpha follows the remaining time, so it drops from 1 to 0 over the final second.
                msgText.color = new Color(msgText.color.r, msgText.color.g, msgText.color.b, m_MsgTimer);
            }
        }else
        {
            msgText.text = string.Empty;
        }

    }

    private IEnumerator LoadScene(string levelName)
    {
        m_Async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(levelName);
        yield return m_Async;
    }

    void QuitLose()
    {
        // A loss sends the player to the centre of the sector of the planet at index 1.
        PlayerData.mapUnits.player.position = PlayerData.planets[1].sector.center;
        BattleReward.Clear();
        StartCoroutine(LoadScene("LevelMap"));
    }

    void QuitWin()
    {
        //win
        PlayerData.mapUnits.player.position = SectorPosition.Get(GobalVar.battleMapUnit.position).center;
        // A won level produces the next level from this unit, while other map units are removed
        // from the map.
        if (GobalVar.battleMapUnit.type == MapUnitsData.Type.Level)
        {
            PlayerData.mapUnits.GenerateNextLevel(GobalVar.battleMapUnit);
        }else
        {
            PlayerData.mapUnits.Remove(GobalVar.battleMapUnit);
        }
        BattleReward.End(levelLogic);
        playerUnit.GetComponent<PlayerUnit>().Save();    //save data
        StartCoroutine(LoadScene("LevelMap"));
    }

    IEnumerator DelayQuitLose()
    {
        levelLogic.OnLose();
        yield return new WaitForSeconds(3);
        QuitLose();
    }

    IEnumerator DelayQuitWin()
    {
        levelLogic.OnWin();
        yield return new WaitForSeconds(3);
        QuitWin();
    }

    void OnGUI()
    {
    }
}
